using UnityEngine;

// A touch area on the GUI: Gui hands it the finger going down, moving and lifting; it keeps a marker where the
// finger is as RayCamera sees it and tells its form ("GuiSelectDown", "GuiSelectDrag", "GuiSelectUp").
public class Touch : MonoBehaviour
{
	const float TOUCH_DEPTH = 10.0f;

	public Camera RayCamera;

	private Transform mTouchPoint;

	public Transform GetTouchTransform()
	{
		return mTouchPoint;
	}

	public void TouchDown(Vector2 inScreenPos)
	{
		MoveTouchPoint(inScreenPos);
		Gui.GetForm(transform).SendMessage("GuiSelectDown");
	}

	public void TouchDrag(Vector2 inScreenPos)
	{
		MoveTouchPoint(inScreenPos);
		Gui.GetForm(transform).SendMessage("GuiSelectDrag");
	}

	public void TouchUp(Vector2 inScreenPos)
	{
		MoveTouchPoint(inScreenPos);
		Gui.GetForm(transform).SendMessage("GuiSelectUp");
	}

	void MoveTouchPoint(Vector2 inScreenPos)
	{
		if (mTouchPoint == null)
		{
			mTouchPoint = new GameObject("TouchPoint").transform;
			mTouchPoint.parent = transform;
		}

		mTouchPoint.position = RayCamera.ScreenToWorldPoint(new Vector3(inScreenPos.x, inScreenPos.y, TOUCH_DEPTH));
	}
}
