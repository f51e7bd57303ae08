/*
 * Shows a waiting box whose text is read from the static sMessage each time the form opens.
 */
using UnityEngine;

public class FormThinking : MonoBehaviour
{
	public TextMesh		Message;
	public static string sMessage;

	void Start()
	{
		Gui.Forms[(int)eGui.Thinking] = transform;
		Gui.SetVisible(transform, false);
	}
	
	void OnDestroy()
	{
		Gui.Forms[(int)eGui.Thinking] = null;
	}
	
	void OnEnable()
	{
		Gui.Forms[(int)eGui.Thinking] = transform;
		Message.text = sMessage;
	}
}
