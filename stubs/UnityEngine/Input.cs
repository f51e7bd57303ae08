// stand-in of UnityEngine.Input, Touch, TouchPhase, KeyCode and iPhoneKeyboard
namespace UnityEngine
{
	/// <summary>
	/// UnityHost queues touches for at most two fingers, and only the first finger's touch gets a
	/// deltaTime; iPhoneKeyboard shows no keyboard and only reads and writes
	/// UnityHost.KeyboardText.
	/// </summary>
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public enum KeyCode
	{
		None = 0, Escape = 27, Space = 32, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51,
		C = 99, D = 100, E = 101, F = 102, RightArrow = 275, LeftArrow = 276
	}

	public struct Touch
	{
		public Vector2 position { get; internal set; }
		public float deltaTime { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	//the host queues touches of a first and a second finger (UnityHost.Touch); each frame shows the oldest of each
	public sealed class Input
	{
		public static int touchCount { get { return (UnityHost.theTouches.Count > 0 ? 1 : 0) + (UnityHost.theTouches2.Count > 0 ? 1 : 0); } }

		public static Touch[] touches { get { Touch[] a = new Touch[touchCount]; for (int i = 0; i < a.Length; i++) a[i] = GetTouch(i); return a; } }

		public static Touch GetTouch(int index)
		{
			if (index >= touchCount) throw new System.IndexOutOfRangeException("Index out of bounds.");
			if (index == 1 || UnityHost.theTouches.Count == 0) return UnityHost.theTouches2.Peek();
			Touch t = UnityHost.theTouches.Peek();
			t.deltaTime = Time.deltaTime;
			return t;
		}

		//a touch also moves the mouse, as on the device
		public static Vector3 mousePosition { get { return UnityHost.theTouches.Count > 0 ? (Vector3)UnityHost.theTouches.Peek().position : UnityHost.MousePosition; } }

		public static bool GetKeyDown(KeyCode key) { return UnityHost.mKeysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return UnityHost.mKeysUp.Contains(key); }
	}

	public enum iPhoneKeyboardType { Default = 0, ASCIICapable = 1, NumbersAndPunctuation = 2, URL = 3, NumberPad = 4, PhonePad = 5, NamePhonePad = 6, EmailAddress = 7 }

	//the text typed is UnityHost.KeyboardText
	public sealed class iPhoneKeyboard
	{
		public bool active { get; set; }
		public bool done { get { return !active; } }
		public string text { get { return UnityHost.KeyboardText; } set { UnityHost.KeyboardText = value; } }

		public static iPhoneKeyboard Open(string text, iPhoneKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure)
		{
			if (UnityHost.KeyboardText == null) UnityHost.KeyboardText = text;
			iPhoneKeyboard k = new iPhoneKeyboard();
			k.active = true;
			return k;
		}
	}
}
