using UnityEngine;
using System.Collections.Generic;

// What Gui needs in a scene:
// - "Gui": this component; Prompt = the scene's prompt object; GuiCamera = the camera that draws the controls.
// - Controls: colliders on a layer the GUI camera draws (cullingMask), each with a UIButton (sMessage = the
//   form's handler) or a Touch; a control's form is the nearest parent registered in Forms, else its parent.
// - Prompt (Forms[32]): a plain object with a TextMesh child "lbText" (the message) and children "Bttn1" and
//   "Bttn2", each a control whose UIButton sends "GuiPromptButton1"/"GuiPromptButton2" (they come to Gui),
//   with a TextMesh on it or on a child for its label.
// - FormHud.WorldCollider: a GUI collider behind the HUD's controls; a touch on it goes to the world.
public class Gui : MonoBehaviour
{
	public delegate void TaskEvent(TaskNode inTaskNode);
	public delegate void StringEvent(string inString);

	//the slots of Forms, the same numbers as eGui and eForm
	public enum eForms
	{
		Hud,
		HudBuild,
		Army,
		Market,
		Exchange,
		Icons,
		NPC,
		Quest,
		Rewards,
		BattlePicker,
		Mercenary,
		EnemyBattle,
		ExplorePicker,
		ExploreStatus,
		ExploreResults,
		BattleBoost,
		Conquest,
		Contextual,
		Highlight,
		CombatTutorial,
		MainMenu,
		TutCombat2,
		IngameOptions,
		MainMenuOptions,
		MainMenuBack,
		About,
		CityName,
		CityPicker,
		Unused28, //no form registers slot 28: the HUD's map is the conquest map (eForm.Map)
		Faction,
		Tapjoy,
		Unused, //no form registers slot 31
		Prompt,
		Thinking,
		Max,
		BuildingTownHall = ExplorePicker,
		Generic = Contextual,
	}

	public enum eFormMasterIndex
	{
		eFORM_ADD_OBJECT = (int)eForms.HudBuild,
		eFORM_FRUIT_INDEX = (int)eForms.Contextual,
	}

	public const int ROOT_STATBARS = (int)eForms.Hud;
	public const int MAINMENU_ROOT = (int)eForms.MainMenu;
	public const int MAINMENU_OPTIONS = (int)eForms.MainMenuOptions;
	public const int MAINMENU_OPTIONS_ROOT = (int)eForms.MainMenuBack;
	public const int MAINMENU_ABOUT = (int)eForms.About;
	public const int MAINMENU_TAPJOY = (int)eForms.Tapjoy;
	public const int MAINMENU_PROMPT = (int)eForms.Prompt;
	public const int ROOT_PROMPT_IAP = (int)eForms.Prompt;

	public static Transform[] Forms = new Transform[(int)eForms.Max];
	public static Transform FocusControl;
	public static List<GameObject> theGOCheckArray = new List<GameObject>();

	//forms that leave the task queue and battle input running: the screens themselves and the tutorial highlight
	private static eForms[] mNonModal = { eForms.Hud, eForms.Icons, eForms.EnemyBattle, eForms.Highlight, eForms.MainMenu,
		eForms.MainMenuOptions, eForms.MainMenuBack, eForms.About, eForms.Tapjoy };

	public Camera GuiCamera;
	public Transform Prompt;

	private static Gui mInstance;
	private static bool bWorldCollidible = false;
	private static Transform mPressed;
	private static StringEvent mPromptEvent;
	private static string sPromptButton1;
	private static string sPromptButton2;

	private int nLastFrame = -1;
	private bool bLastResult = false;

	void Awake()
	{
		mInstance = this;
		FocusControl = null;
		mPressed = null;
		bWorldCollidible = false;
		theGOCheckArray.Clear();

		Forms[MAINMENU_PROMPT] = Prompt;
		SetVisible(Prompt, false);
	}

	void OnDestroy()
	{
		Forms[MAINMENU_PROMPT] = null;
		if (mInstance == this)
		{
			mInstance = null;
		}
	}

	//-----------------------------------
	public static void SetVisible(Transform inTransform, bool inVisible)
	{
		if (inTransform != null)
		{
			inTransform.gameObject.SetActiveRecursively(inVisible);
		}
	}

	public static bool GetVisible(Transform inTransform)
	{
		return inTransform != null && inTransform.gameObject.active;
	}

	//shows or hides the meshes only; the objects keep running
	public static void SetMeshVisible(Transform inTransform, bool inVisible)
	{
		if (inTransform == null)
		{
			return;
		}

		if (inTransform.renderer)
		{
			inTransform.renderer.enabled = inVisible;
		}

		for (int i = 0; i < inTransform.childCount; i++)
		{
			SetMeshVisible(inTransform.GetChild(i), inVisible);
		}
	}

	public static bool GetIsModalFormVisible()
	{
		for (int i = 0; i < Forms.Length; i++)
		{
			if (GetVisible(Forms[i]) && System.Array.IndexOf(mNonModal, (eForms)i) < 0)
			{
				return true;
			}
		}

		return false;
	}

	//true when the last touch went down on FormHud's world collider rather than on a form
	public static bool GetIsWorldCollidible()
	{
		return bWorldCollidible;
	}

	//the form a control's messages go to; the prompt's go to Gui
	public static Transform GetForm(Transform inControl)
	{
		for (Transform t = inControl; t != null; t = t.parent)
		{
			for (int i = 0; i < Forms.Length; i++)
			{
				if (Forms[i] == t)
				{
					return (i == MAINMENU_PROMPT && mInstance) ? mInstance.transform : t;
				}
			}
		}

		return inControl.parent ? inControl.parent : inControl;
	}

	//-----------------------------------
	public static void ShowThinking(string inMessage)
	{
		Transform theForm = Forms[(int)eForms.Thinking];

		//hidden first so its OnEnable shows the new message
		SetVisible(theForm, false);
		FormThinking.sMessage = inMessage;
		SetVisible(theForm, true);
	}

	public static void ShowPromptOK(string inMessage, string inButton)
	{
		ShowPrompt(inMessage, inButton, null, null);
	}

	public static void ShowPromptOK(string inMessage, string inButton, StringEvent inEvent)
	{
		ShowPrompt(inMessage, inButton, null, inEvent);
	}

	public static void ShowPromptYesNo(string inMessage, string inYes, string inNo, StringEvent inEvent)
	{
		ShowPrompt(inMessage, inYes, inNo, inEvent);
	}

	static void ShowPrompt(string inMessage, string inButton1, string inButton2, StringEvent inEvent)
	{
		Transform thePrompt = Forms[MAINMENU_PROMPT];
		if (thePrompt == null)
		{
			return;
		}

		mPromptEvent = inEvent;
		sPromptButton1 = inButton1;
		sPromptButton2 = inButton2;

		SetVisible(thePrompt, true);
		thePrompt.FindChild("lbText").GetComponent<TextMesh>().text = inMessage;
		SetPromptButton(thePrompt.FindChild("Bttn1"), inButton1);
		SetPromptButton(thePrompt.FindChild("Bttn2"), inButton2);
	}

	static void SetPromptButton(Transform inButton, string inText)
	{
		SetVisible(inButton, inText != null);
		if (inText != null)
		{
			inButton.GetComponentInChildren<TextMesh>().text = inText;
		}
	}

	void GuiPromptButton1()
	{
		PromptDone(sPromptButton1);
	}

	void GuiPromptButton2()
	{
		PromptDone(sPromptButton2);
	}

	static void PromptDone(string inChoice)
	{
		//cleared before the call, so the callback may show another prompt
		StringEvent theEvent = mPromptEvent;
		mPromptEvent = null;
		SetVisible(Forms[MAINMENU_PROMPT], false);

		if (theEvent != null)
		{
			theEvent(inChoice);
		}
	}

	public static void ShowHighlightForm(int inTutIndex, string inText, bool inShowOK)
	{
		Transform theForm = Forms[(int)eForms.Highlight];

		SetVisible(theForm, false);
		FormHighlight.nTutIndex = inTutIndex;
		FormHighlight.sText = inText;
		FormHighlight.bShowOK = inShowOK;
		SetVisible(theForm, true);
	}

	public static void ShowContextualPopup(Vector2 inScreenPos, TaskNode[] inTasks, TaskEvent[] inEvents, string inSubtitle)
	{
		ShowContextualPopup(inScreenPos, inTasks, inEvents, inSubtitle, string.Empty, 0);
	}

	public static void ShowContextualPopup(Vector2 inScreenPos, TaskNode[] inTasks, TaskEvent[] inEvents, string inSubtitle, string inTitle, int inSeconds)
	{
		Transform theForm = Forms[(int)eForms.Contextual];

		//hidden first: its OnDisable clears the icons and TaskNodes
		SetVisible(theForm, false);
		FormContextual.vScreenPos = inScreenPos;
		FormContextual.sSubtitle = inSubtitle;
		FormContextual.sBigTitle = inTitle;
		FormContextual.nSeconds = inSeconds;
		FormContextual.TaskNodes.Clear();
		FormContextual.TaskNodes.AddRange(inTasks);
		FormContextual.TaskEvents.Clear();
		FormContextual.TaskEvents.AddRange(inEvents);
		SetVisible(theForm, true);
	}

	//-----------------------------------
	// Called each frame by the scene's manager. Returns true when a GUI control holds the touch.
	public bool DoGUITouchUpdate()
	{
		//once a frame, however many ask
		if (nLastFrame == Time.frameCount)
		{
			return bLastResult;
		}
		nLastFrame = Time.frameCount;
		bLastResult = false;

		if (Input.touchCount == 0)
		{
			return false;
		}

		UnityEngine.Touch theTouch = Input.touches[0];
		Transform theHit = GetControlAt(theTouch.position);

		if (theTouch.phase == TouchPhase.Began)
		{
			FocusControl = theHit;
			mPressed = null;
			bWorldCollidible = (theHit != null && theHit == FormHud.mWorldCollider);

			if (theHit == null || bWorldCollidible)
			{
				return false;
			}

			mPressed = theHit;

			UIButton theButton = theHit.GetComponent<UIButton>();
			if (theButton)
			{
				theGOCheckArray.Add(theHit.gameObject);
				theButton.Press();
			}

			Touch theArea = theHit.GetComponent<Touch>();
			if (theArea)
			{
				theArea.TouchDown(theTouch.position);
			}
		}
		else if (mPressed == null)
		{
			return false;
		}
		else if (theTouch.phase == TouchPhase.Ended || theTouch.phase == TouchPhase.Canceled)
		{
			Transform thePressed = mPressed;
			mPressed = null;
			theGOCheckArray.Remove(thePressed.gameObject);

			UIButton theButton = thePressed.GetComponent<UIButton>();
			if (theButton)
			{
				if (theTouch.phase == TouchPhase.Ended && theHit == thePressed)
				{
					theButton.OnMouseUp();
				}
				else
				{
					theButton.Exit();
				}
			}

			Touch theArea = thePressed.GetComponent<Touch>();
			if (theArea)
			{
				theArea.TouchUp(theTouch.position);
			}
		}
		else if (theTouch.phase == TouchPhase.Moved)
		{
			Touch theArea = mPressed.GetComponent<Touch>();
			if (theArea)
			{
				theArea.TouchDrag(theTouch.position);
			}
		}

		bLastResult = true;
		return true;
	}

	//the nearest GUI collider under a screen point
	Transform GetControlAt(Vector2 inScreenPos)
	{
		RaycastHit rhHit;
		if (GuiCamera && Physics.Raycast(GuiCamera.ScreenPointToRay(inScreenPos), out rhHit, Mathf.Infinity, GuiCamera.cullingMask))
		{
			return rhHit.collider.transform;
		}

		return null;
	}
}
