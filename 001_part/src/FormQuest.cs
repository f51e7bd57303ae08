/*
 * Displays the subtasks of the selected quest as stacked rows inside a frame that grows and
 * shrinks with the row count. OnEnable fills one row per subtask and hides the rest.
 * UpdateFormScaleAndPositions then recenters the rows, frame, title and buttons around
 * QuestCenter. Continue hides the form and completes the Gui_Quest task.
 */
using UnityEngine;

public class FormQuest : MonoBehaviour
{
    /// <summary>
    /// Vertical spacing between rows; the frame formula assumes at most three rows.
    /// </summary>
    public const float STATUS_DIST_Y		= 2.0479f;
	public const float CLOSE_OFFSET_Y		= 1.4f;
	public const float TITLE_OFFSET_Y		= -1.95f;
	public const float CONTINUE_OFFSET_Y	= -1.715295f;
	public const float FRAME_BASE_SCALE_Y	= 8.32f;

    /// <summary>
    /// Index of the quest to show; an index past the end falls back to the first quest.
    /// </summary>
    public static int nQuestIndex;

    public Transform QuestCenter;
    public Transform[]  TaskRoots;
    public Transform PcFrame;

    public Transform BnClose;
    public Transform BnContinue;

    public Transform Title;

    int nNumVisible = 1;

	void Start()
	{
		Gui.Forms[(int)eGui.Quest] = transform;
		Gui.SetVisible(transform, false);
	}

	void OnDestroy()
	{
		Gui.Forms[(int)eGui.Quest] = null;
	}

	void OnEnable()
	{
        if (Game.mQuests.Count > 0)
        {
            int nIndex = nQuestIndex < Game.mQuests.Count ? nQuestIndex : 0;

            TaskNode inTask = Game.mQuests[ nIndex ];
            if ( inTask != null )
            {
                nNumVisible = inTask.mSubtasks.Count;

                for (int i = 0; i < TaskRoots.Length; i++)
                {
                    if (i < nNumVisible)
                    {
                        SetupTaskItem(TaskRoots[i], inTask.mSubtasks[i]);
                    }
                    else
                    {
                        Gui.SetVisible(TaskRoots[i], false);
                    }
                }

                UpdateFormScaleAndPositions ();
            }
        }
	}

    /// <summary>
    /// Number keys 1 to 3 force that many rows to be visible and lay the form out again.
    /// </summary>
    void Update()
    {
        if ( Input.GetKeyDown(KeyCode.Alpha1) )
        {
            nNumVisible = 1;
            for (int i = 0; i < TaskRoots.Length; i++)
            {
                Gui.SetVisible(TaskRoots[i], (i < nNumVisible));
            }

            UpdateFormScaleAndPositions ();
        }

        if ( Input.GetKeyDown(KeyCode.Alpha2) )
        {
            nNumVisible = 2;
            for (int i = 0; i < TaskRoots.Length; i++)
            {
                Gui.SetVisible(TaskRoots[i], (i < nNumVisible));
            }

            UpdateFormScaleAndPositions ();
        }

        if ( Input.GetKeyDown(KeyCode.Alpha3) )
        {
            nNumVisible = 3;
            for (int i = 0; i < TaskRoots.Length; i++)
            {
                Gui.SetVisible(TaskRoots[i], (i < nNumVisible));
            }
            
            UpdateFormScaleAndPositions ();
        }
    }

    void UpdateFormScaleAndPositions ()
    {
        // top down pos
        for (int i = 0; i < TaskRoots.Length ; ++i)
        {
            // Rows are centered on QuestCenter. With three rows the first sits 2.0479 above
            // center, the second on center and the third 2.0479 below; a single row sits on
            // center.
            TaskRoots[i].position = QuestCenter.position + Vector3.up * (((nNumVisible-1) * STATUS_DIST_Y * 0.5f) - STATUS_DIST_Y * i);
        }

        // The frame height drops by one row spacing for each missing row: 8.32 for three rows and
        // 4.2242 for one.
        PcFrame.localScale = new Vector3(PcFrame.localScale.x, FRAME_BASE_SCALE_Y - STATUS_DIST_Y * (3- nNumVisible), PcFrame.localScale.z);
        BnClose.position = new Vector3(BnClose.position.x, QuestCenter.position.y + (((nNumVisible-1) * STATUS_DIST_Y * 0.5f) + CLOSE_OFFSET_Y), BnClose.position.z);
        // The continue button sits a fixed offset below the last visible row.
        BnContinue.position = QuestCenter.position + Vector3.up * (((nNumVisible-1) * STATUS_DIST_Y * 0.5f) - STATUS_DIST_Y * (nNumVisible - 1) + CONTINUE_OFFSET_Y);
		Title.position = new Vector3(Title.position.x, QuestCenter.position.y + (((nNumVisible-1) * STATUS_DIST_Y * 0.5f) + TITLE_OFFSET_Y), Title.position.z);
    }

    void SetupTaskItem (Transform inRoot, TaskNode inTask)
    {
        if (inTask.sPic != eTextureList.Unassigned)
        {
            RunTimeAtlas.SetTexture(inRoot.FindChild("pcPic"), inTask.sPic);
        }
        if (inTask.sString != null)
        {
            inRoot.FindChild("lbMessage").GetComponent<TextMesh>().text = inTask.sString;
        }
        // Shows progress as done over required, for example "2 / 5".
        inRoot.FindChild("lbProgress").GetComponent<TextMesh>().text = inTask.nProgress.ToString() + " / " + inTask.nQuantity.ToString();
    }

    void GuiContinue()
	{
		Gui.SetVisible(transform, false);
		TaskManager.CompleteGuiTask(eEntity.Gui_Quest);
	}
}
