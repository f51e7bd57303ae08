// host-facing hooks of the engine stand-in, device side: input, screen, network, random, Java answers, GUI clicks, audio
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class UnityHost
	{
		public static int ScreenWidth = 480, ScreenHeight = 320;
		public static NetworkReachability Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string DeviceId = "device-0001";

		// --- input ---
		internal static readonly Queue<Touch> theTouches = new Queue<Touch>(), theTouches2 = new Queue<Touch>();
		internal static Vector2 vLastTouch;
		internal static readonly List<KeyCode> mKeysDown = new List<KeyCode>(), mKeysUp = new List<KeyCode>();

		public static Vector3 MousePosition;
		public static string KeyboardText;

		//queues a touch of the first finger (finger 1: the second one, for a pinch); each frame shows the oldest
		//queued touch of each finger, then drops it
		public static void Touch(Vector2 screenPos, TouchPhase phase, int finger = 0)
		{
			Touch t = new Touch();
			t.position = screenPos;
			t.phase = phase;
			(finger == 0 ? theTouches : theTouches2).Enqueue(t);
		}

		//GetKeyDown is true on the next frame, GetKeyUp on the frame after
		public static void KeyDown(KeyCode k) { mKeysDown.Add(k); }

		public static void Seed(int seed) { Random.theRng = new System.Random(seed); }

		// --- java bridge ---
		public static Dictionary<string, Func<object[], object>> JavaAnswers = new Dictionary<string, Func<object[], object>>();

		//the Java side's UnityPlayer.UnitySendMessage: the named object's scripts get the message with its text
		public static void UnitySendMessage(string gameObject, string methodName, string message)
		{
			GameObject go = GameObject.Find(gameObject);
			if (go == null) Debug.Log("SendMessage: object " + gameObject + " not found!");
			else go.SendMessage(methodName, message);
		}

		// --- gui ---
		internal static readonly List<string> mGuiClicks = new List<string>();
		internal static readonly List<string> mGuiDrawing = new List<string>();
		public static List<string> GuiLabels = new List<string>();

		//GUI.Button / GUILayout.Button with this text returns true once on the next OnGUI
		public static void ClickGuiButton(string label) { mGuiClicks.Add(label); }

		internal static bool GuiButton(string text)
		{
			mGuiDrawing.Add(text);
			return mGuiClicks.Remove(text);
		}

		// --- what was played ---
		public static List<string> Played = new List<string>();

		static partial void OnFrameEnd()
		{
			if (theTouches.Count > 0)
			{
				vLastTouch = theTouches.Dequeue().position;
				MousePosition = vLastTouch;
			}
			if (theTouches2.Count > 0) theTouches2.Dequeue();
			mKeysUp.Clear();
			mKeysUp.AddRange(mKeysDown);
			mKeysDown.Clear();
			mGuiClicks.Clear();
			GuiLabels.Clear();
			GuiLabels.AddRange(mGuiDrawing);
			mGuiDrawing.Clear();
		}

		static partial void OnReset()
		{
			ResetDevice();
		}

		//clears the device state; called by UnityHost.Reset
		internal static void ResetDevice()
		{
			PlayerPrefs.Forget();
			JavaAnswers.Clear();
			Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			MousePosition = Vector3.zero;
			theTouches.Clear();
			theTouches2.Clear();
			mKeysDown.Clear();
			mKeysUp.Clear();
			mGuiClicks.Clear();
			mGuiDrawing.Clear();
			GuiLabels.Clear();
			Played.Clear();
			KeyboardText = null;
		}
	}
}
