/*
 * Saves a task tree and single typed values into a save string, then loads them back from the same
 * string passed by ref. The first test checks that each task field survives the round trip,
 * including nested subtask and completion lists, a duplicated unit list and a string holding a
 * newline. The second test shows that loading reads one line at a time.
 */
using System.Collections.Generic;
using Xunit;

// the save line format of tasks and values, which needs no scene
public class SaveFormatTests
{
	[Fact]
	public void TaskWithSubtasksSavesAndLoadsBack()
	{
		TaskNode task = new TaskNode(eVerb.Quest, eEntity.Res_Gold, 5);
		// The embedded newline must come back intact even though the format is split into lines.
		task.sString = "two\nlines";
		task.nProgress = 3;
		task.nTime = 90;
		task.eWhenType = eEntity.Res_Population;
		task.eWhenOp = TaskNode.eWhenCompare.GreaterOrEqual;
		task.nWhenValue = 10;
		// The repeated entry checks that duplicates and their order are kept, since the list is
		// compared element by element.
		task.mUnits = new List<eEntity> { eEntity.Unit_Longrifles, eEntity.Unit_Longrifles, eEntity.Unit_SteamTank };
		task.mSubtasks = new List<TaskNode> { new TaskNode(eVerb.Create, eEntity.Bld_MillI, 1), new TaskNode(eVerb.Collect, eEntity.Res_Gold, 50) };
		task.sComplete = new List<TaskNode> { new TaskNode(eVerb.Reward, eEntity.Res_Gold, 100) };

		string line = " ";
		task.Save(ref line);
		TaskNode back = new TaskNode();
		back.Load(ref line);

		Assert.Equal(eVerb.Quest, back.eVerb);
		Assert.Equal(eEntity.Res_Gold, back.eEntity);
		Assert.Equal("two\nlines", back.sString);
		Assert.Equal(5, back.nQuantity);
		Assert.Equal(3, back.nProgress);
		Assert.Equal(90, back.nTime);
		Assert.Equal(eEntity.Res_Population, back.eWhenType);
		Assert.Equal(TaskNode.eWhenCompare.GreaterOrEqual, back.eWhenOp);
		Assert.Equal(10, back.nWhenValue);
		Assert.Equal(task.mUnits, back.mUnits);
		Assert.Equal(2, back.mSubtasks.Count);
		Assert.Equal(eEntity.Bld_MillI, back.mSubtasks[0].eEntity);
		Assert.Equal(50, back.mSubtasks[1].nQuantity);
		Assert.Equal(eVerb.Reward, back.sComplete[0].eVerb);
		Assert.Equal(100, back.sComplete[0].nQuantity);
	}

	[Fact]
	public void SaveValuesAreReadFromTheirOwnLine()
	{
		string save = " ";
		SaveManager.SaveString(ref save, "entity", "game");
		SaveManager.SaveIntArray(ref save, "list", new int[] { 4, 0, 12 });
		SaveManager.SaveFloat(ref save, "timer", 1.5f);
		SaveManager.SaveNewline(ref save);
		SaveManager.SaveInt(ref save, "gold", 7);

		Assert.Equal("game", SaveManager.LoadString(ref save, "entity", ""));
		Assert.Equal(new int[] { 4, 0, 12 }, SaveManager.LoadIntArray(ref save, "list", null));
		// 1.5 is exactly representable as a float, so exact equality holds.
		Assert.Equal(1.5f, SaveManager.LoadFloat(ref save, "timer", 0));
		// a key on the next line is not seen until the line is consumed
		Assert.Equal(-1, SaveManager.LoadInt(ref save, "gold", -1));
		// Consuming the line makes the gold key, written after the newline, readable.
		SaveManager.LoadNewline(ref save);
		Assert.Equal(7, SaveManager.LoadInt(ref save, "gold", -1));
	}
}
