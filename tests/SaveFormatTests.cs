using System;
using System.Collections.Generic;
using Xunit;

// the task-script reader and the save line format, which need no scene
public class SaveFormatTests
{
	[Fact]
	public void TaskScriptLinesBecomeTasks()
	{
		string script = "verb=\"create\" entity=\"Mill 1\" quantity=\"2\" at=\"3,4\" string=\"Build a \\\"mill\\\"\\nnow\"\r\n\n"
			+ "verb=\"collect\" entity=\"Gold\" when=\"Gold\" whenOp=\">=\" whenValue=\"300\" time=\"60\"\n";
		List<TaskNode> tasks = TaskManager.LoadTasks(script);

		Assert.Equal(2, tasks.Count);
		Assert.Equal(eVerb.Create, tasks[0].eVerb);
		Assert.Equal(eEntity.Bld_MillI, tasks[0].eEntity);
		Assert.Equal(2, tasks[0].nQuantity);
		Assert.Equal(new UnityEngine.Vector2(3, 4), tasks[0].mAt);
		Assert.Equal("Build a \"mill\"\nnow", tasks[0].sString);
		Assert.Equal(eEntity.Res_Gold, tasks[1].eWhenType);
		Assert.Equal(TaskNode.eWhenCompare.GreaterOrEqual, tasks[1].eWhenOp);
		Assert.Equal(300, tasks[1].nWhenValue);
		Assert.Equal(60, tasks[1].nTime);
	}

	[Fact]
	public void TaskScriptWithBadValues()
	{
		// an unknown verb is warned about and left as None; a non-numeric number stops the reader
		List<TaskNode> tasks = TaskManager.LoadTasks("verb=\"fly\" entity=\"Gold\"");
		Assert.Equal(eVerb.None, tasks[0].eVerb);
		Assert.Equal(eEntity.Res_Gold, tasks[0].eEntity);
		Assert.Throws<FormatException>(() => TaskManager.LoadTasks("verb=\"create\" quantity=\"two\""));
	}

	[Fact]
	public void TaskWithSubtasksSavesAndLoadsBack()
	{
		TaskNode task = new TaskNode(eVerb.Quest, eEntity.Res_Gold, 5);
		task.sString = "two\nlines";
		task.nProgress = 3;
		task.nTime = 90;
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
		Assert.Equal(1.5f, SaveManager.LoadFloat(ref save, "timer", 0));
		// a key on the next line is not seen until the line is consumed
		Assert.Equal(-1, SaveManager.LoadInt(ref save, "gold", -1));
		SaveManager.LoadNewline(ref save);
		Assert.Equal(7, SaveManager.LoadInt(ref save, "gold", -1));
	}
}
