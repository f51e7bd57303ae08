using UnityEngine;

// A GUI control: Gui tells it when the finger goes down on it and lifts, and it sends its messages to its form.
public class UIButton : MonoBehaviour
{
	public enum eState
	{
		Normal,
		Disabled,
		Grey,
		Accept,
	}

	public eState state = eState.Normal;
	public string sMessage = string.Empty;		//the form's handler, sent on release over the button
	public string sMessageDown = string.Empty;	//press feedback, e.g. "GuiBttnDwn"
	public string sMessageExit = string.Empty;	//release off the button, e.g. "GuiBttnExit"

	public void SetState(eState inState)
	{
		state = inState;

		if (renderer)
		{
			switch (state)
			{
				case eState.Disabled:
				case eState.Grey:
					renderer.material.color = new Color(0.5f, 0.5f, 0.5f);
					break;
				case eState.Accept:
					renderer.material.color = Color.green;
					break;
				default:
					renderer.material.color = Color.white;
					break;
			}
		}
	}

	//disabled and greyed buttons send nothing
	bool GetIsActive()
	{
		return state != eState.Disabled && state != eState.Grey;
	}

	void Send(string inMessage)
	{
		if (GetIsActive() && inMessage != null && inMessage.Length > 0)
		{
			Gui.GetForm(transform).SendMessage(inMessage);
		}
	}

	public void Press()
	{
		Send(sMessageDown);
	}

	public void Exit()
	{
		Send(sMessageExit);
	}

	public void OnMouseUp()
	{
		Send(sMessage);
	}
}
