/*
 * Resolves a finished exploration when this form opens and pays it out when it closes. The
 * per-resource tables here are indexed as in FormExplorePicker.RESOURCE_TYPES and give both forms
 * their chance, danger and yield values. OnEnable rolls success, unit losses and yield, merges the
 * outcome into Game.mRewards and spawns one icon per pending reward. GuiClose returns the task's
 * units to the paid army, removes the exploration, completes the gui task, processes rewards and
 * saves.
 */
using UnityEngine;
using System.Collections.Generic;

public class FormExploreResults : MonoBehaviour
{
	public static float[] CHANCE_BASE = new float [] {75.0f, 70.0f, 65.0f, 60.0f };
	public static float[] CHANCE_STEP = new float [] { 7.5f, 7.5f, 7.5f, 7.5f };
	public static float[] DANGER_BASE = new float [] { 35.0f, 40.0f, 45.0f, 50.0f };
	public static float[] DANGER_STEP = new float [] { 5.0f, 5.0f, 5.0f, 5.0f };
	/// <summary>
	/// Unity's integer Random.Range excludes the upper bound, so Gold yields 1000 to 2999.
	/// </summary>
	public static int [] YIELD_LO = new int [] { 60, 24, 1000, 130 };
	public static int [] YIELD_HI = new int [] { 90, 48, 3000, 160 };
	public static float MIN_DANGER = 15.0f;
	
	public TextMesh TextDescription;
	public Transform ResultsRoot;
	
	private List<GameObject> mResultIcons = new List<GameObject>();
	
	void Start()
	{
		Gui.Forms[(int)Gui.eForms.ExploreResults] = transform;
		Gui.SetVisible(transform, false);
	}
	void OnDestroy()
	{
		Gui.Forms[(int)Gui.eForms.ExploreResults] = null;
	}
	void OnEnable()
	{
		TaskNode exploreTask = TaskManager.GetGuiTask(eEntity.Gui_ExploreResults);
		if (exploreTask != null)
		{
			// The gui task's first subtask is taken as the exploration task, whose own subtasks
			// are the unit groups chosen in the picker.
			TaskNode task = exploreTask.mSubtasks[0];
			int nResType = 0;
			// Entities not listed fall back to index 0.
			switch (task.eEntity)
			{
			case eEntity.Res_Gold:
				nResType = 2;
				break;
			case eEntity.Res_Aether:
				nResType = 3;
				break;
			case eEntity.Res_XP:
				nResType = 1;
				break;
			case eEntity.Res_Population:
				nResType = 0;
				break;
			}
			List<eEntity> squad = new List<eEntity>();
			// Expands each group into one entry per unit, so danger depends on the total head
			// count; a group of 2 and a group of 1 count as 3.
			for (int i = 0; i < task.mSubtasks.Count; i++)
			{
				for (int j = 0; j < task.mSubtasks[i].nQuantity; j++)
				{
					squad.Add(task.mSubtasks[i].eEntity);
				}
			}
			int nTimeModifier = task.nWhenValue;
			// Uses the same formulas as the picker's preview, with the hour count saved in
			// nWhenValue.
			float fDanger = Mathf.Clamp(DANGER_BASE[nResType] - (DANGER_STEP[nResType] * (squad.Count - 1)), MIN_DANGER, 100.0f);
			float fChance = Mathf.Clamp(CHANCE_BASE[nResType] + CHANCE_STEP[nResType] * (nTimeModifier - FormExplorePicker.HOURS_MIN), 0.0f, 100.0f);
		
			List<eEntity> survivors = new List<eEntity>();
			for (int i = 0; i < squad.Count; i++)
			{
				// Each unit is lost when the danger value exceeds a roll from 0 to 100; the list holds the
				// lost units (ExplorationEvent's lostUnits).
				if (fDanger > Random.Range(0.0f, 100.0f))
					survivors.Add(squad[i]);
			}
			eEntity type = task.eEntity;
			bool bResult = fChance > UnityEngine.Random.Range(0.0f, 100.0f);
			bool bAllSurvive = survivors.Count == squad.Count;
			int nYield = UnityEngine.Random.Range(YIELD_LO[nResType], YIELD_HI[nResType]);
			ExplorationEvent ee = new ExplorationEvent(type, bResult, survivors.ToArray(), bAllSurvive, nYield);
			
			//add results to rewards
			for (int i = 0; i < ee.tasks.Length; i++)
			{
				bool bHave = false;
				for (int j = 0; j < Game.mRewards.Count; j++)
				{
					if (Game.mRewards[j].eEntity == ee.tasks[i].eEntity)
					{
						Game.mRewards[j].nQuantity++;
						bHave = true;
						break;
					}
				}
				if (!bHave)
					Game.mRewards.Add(ee.tasks[i]);
			}
			
			//dialog
			TextDescription.text = PxUtil.WordWrapByCharacters(ee.finalDescription, 48);
			
			//setup
			for (int i = 0; i < Game.mRewards.Count; i++)
			{
				// All pending rewards are laid out in one row centred on ResultsRoot, 2 units
				// apart, not only this exploration's.
				Vector3 vPos = (ResultsRoot.position + Vector3.right * i * 2.0f + Vector3.left * (Game.mRewards.Count - 1) * 1.0f);
				GameObject go = FormRewards.SetupResultIcon(Game.mRewards[i], vPos, ResultsRoot); 
				mResultIcons.Add(go);
			}
		}
	}
	void OnDisable()
	{
		for (int i = 0; i < mResultIcons.Count; i++)
		{
			Destroy(mResultIcons[i]);
		}
		mResultIcons.Clear();
	}
	void GuiClose()
	{
		//remove the task
		TaskNode exploreTask = TaskManager.GetGuiTask(eEntity.Gui_ExploreResults);
		// With no task the form still hides, completes the gui task, processes rewards and saves.
		if (exploreTask != null && exploreTask.mSubtasks != null)
		{	
			TaskNode task = exploreTask.mSubtasks[0];

			//Add a completed action
			Game.AddAction(task.eVerb, task.eEntity);
			
			for (int i = 0; i < task.mUnits.Count; i++)
			{
				Game.mPaidArmy.Add(task.mUnits[i]);
			}
			Game.mExplorations.Remove(task);
		}
		
		Gui.SetVisible(transform, false);
		TaskManager.CompleteGuiTask(eEntity.Gui_ExploreResults);
		
		//remove light icon from content depot if appropriate
		if (Game.mExplorations.Count == 0)
		{
			// The shared Explore icon is removed only after the last exploration is gone.
			for (int i = 0; i < Game.mIcons.Count; i++)
			{
				if (Game.mIcons[i].eVerb == eVerb.Explore)
				{
					Game.mIcons.RemoveAt(i);
					break;
				}
			}
		}
		
		//Award Rewards
		TaskManager.ProcessRewards();

		//save
		SaveManager.Save(SaveManager.eSaveType.SaveLocalAndServer);
	}
}
