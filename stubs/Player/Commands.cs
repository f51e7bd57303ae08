// stand-in of the device's screen and keys: the typed commands that drive the player, usable by tests too
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public static class Commands
{
	public static float fStep = 0.02f;	//seconds per frame
	public static bool bQuit;

	public const string Help = "commands: tap <path or form/label> | drag <path or x,y> <x,y> | drag pinch <path or x,y> <px> <px> | key <KeyCode> | type <text> | wait <seconds> | show | gui <label> | java <object> <method> [text] | pause | resume | offline | online | quit";

	static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

	//runs one command line and returns its answer (the game's own logs go to UnityHost.LogSink)
	public static string Do(string inLine)
	{
		string sLine = (inLine ?? string.Empty).Trim();
		int nSpace = sLine.IndexOf(' ');
		string sCmd = (nSpace < 0 ? sLine : sLine.Substring(0, nSpace)).ToLowerInvariant();
		string sArg = nSpace < 0 ? string.Empty : sLine.Substring(nSpace + 1).Trim();

		switch (sCmd)
		{
			case "":
			case "#":
				return string.Empty;
			case "tap":
				return Tap(sArg);
			case "drag":
				return Drag(sArg);
			case "key":
				KeyCode eKey;
				if (!Enum.TryParse(sArg, true, out eKey))
				{
					return "no key " + sArg;
				}
				UnityHost.KeyDown(eKey);
				Frames(2);
				return "key " + eKey;
			case "type":
				UnityHost.KeyboardText = sArg;
				Frames(1);
				return "keyboard text: " + sArg;
			case "wait":
				float fSeconds;
				if (!float.TryParse(sArg, NumberStyles.Float, Inv, out fSeconds) || fSeconds < 0f)
				{
					return "wait <seconds>";
				}
				UnityHost.Run(fSeconds, fStep);
				return "waited " + sArg + " s, now in " + Application.loadedLevelName;
			case "show":
				return Show();
			case "gui":
				UnityHost.ClickGuiButton(sArg);
				Frames(1);
				return "clicked " + sArg;
			case "java":
				string[] sParts = sArg.Split(new char[] { ' ' }, 3);
				if (sParts.Length < 2)
				{
					return "java <object> <method> [text]";
				}
				//the billing side answers unpaid: no typed reply may mark a purchase paid
				if (sParts[1] == "CheckPurchaseListen")
				{
					return "java: billing answers unpaid";
				}
				UnityHost.UnitySendMessage(sParts[0], sParts[1], sParts.Length > 2 ? sParts[2] : string.Empty);
				Frames(1);
				return "java sent " + sParts[1] + " to " + sParts[0];
			case "pause":
				UnityHost.Pause(true);
				return "paused";
			case "resume":
				UnityHost.Pause(false);
				Frames(1);
				return "resumed";
			case "offline":
				UnityHost.Reachability = NetworkReachability.NotReachable;
				return "offline";
			case "online":
				UnityHost.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
				return "online";
			case "quit":
			case "exit":
				bQuit = true;
				return "bye";
			default:
				if (sCmd.StartsWith("#"))
				{
					return string.Empty;
				}
				return Help;
		}
	}

	static void Frames(int n)
	{
		for (int i = 0; i < n; i++)
		{
			UnityHost.Step(fStep);
		}
	}

	//-- finding objects and their screen points ----
	//"FormMain/New": the last name, under the names before it (active objects first, then inactive ones)
	public static GameObject Find(string inPath, out bool bActive)
	{
		GameObject theGO = GameObject.Find(inPath);
		bActive = theGO != null;
		if (theGO)
		{
			return theGO;
		}
		string[] sNames = inPath.Trim('/').Split('/');
		foreach (GameObject go in UnityHost.AllGameObjects())
		{
			Transform t = go.transform;
			int i = sNames.Length - 1;
			while (i >= 0 && t != null && t.name == sNames[i])
			{
				t = t.parent;
				i--;
			}
			if (i < 0)
			{
				return go;
			}
		}
		//else the last name is a label as the player reads it (the first line of a text): "FormContextual/Move" is the
		//control labelled Move in that form, the text's own control or the one beside it (a popup icon's)
		foreach (GameObject go in UnityHost.AllGameObjects())
		{
			TextMesh theText = go.GetComponent<TextMesh>();
			if (theText != null && theText.text != null && theText.text.Split('\n')[0] == sNames[sNames.Length - 1] && ActiveInHierarchy(go)
				&& ("/" + Path(go.transform)).Contains("/" + sNames[0] + "/"))
			{
				UIButton theButton = go.GetComponent<UIButton>() ?? go.transform.parent.GetComponentInChildren<UIButton>();
				if (theButton != null)
				{
					bActive = true;
					return theButton.gameObject;
				}
			}
		}
		return null;
	}

	static bool ActiveInHierarchy(GameObject inGO)
	{
		for (Transform t = inGO.transform; t != null; t = t.parent)
		{
			if (!t.gameObject.active)
			{
				return false;
			}
		}
		return true;
	}

	//the camera that draws the object's layer (the GUI camera for controls, the world camera for the rest)
	public static Camera CameraFor(GameObject inGO)
	{
		Camera theBest = null;
		foreach (GameObject go in UnityHost.AllGameObjects())
		{
			Camera c = go.GetComponent<Camera>();
			if (c != null && c.enabled && ActiveInHierarchy(go) && (c.cullingMask & (1 << inGO.layer)) != 0 && (theBest == null || c.depth > theBest.depth))
			{
				theBest = c;
			}
		}
		return theBest;
	}

	//the screen point of an object: its collider's centre (else its position) seen by its camera
	public static bool ScreenPoint(GameObject inGO, out Vector2 vPoint, out string sWhy)
	{
		vPoint = Vector2.zero;
		Camera theCam = CameraFor(inGO);
		if (theCam == null)
		{
			sWhy = "no camera draws layer " + inGO.layer;
			return false;
		}
		Vector3 vWorld = inGO.collider != null ? inGO.collider.bounds.center : inGO.transform.position;
		Vector3 v = theCam.WorldToScreenPoint(vWorld);
		vPoint = new Vector2(v.x, v.y);
		if (v.z <= 0f || v.x < 0f || v.y < 0f || v.x > Screen.width || v.y > Screen.height)
		{
			sWhy = "off screen at " + Pt(vPoint) + " (camera " + theCam.name + ")";
			return false;
		}
		sWhy = null;
		return true;
	}

	static string Pt(Vector2 v)
	{
		return v.x.ToString("0", Inv) + "," + v.y.ToString("0", Inv);
	}

	//"x,y" or an object path
	static bool Point(string inArg, out Vector2 vPoint, out string sWhy)
	{
		string[] sXY = inArg.Split(',');
		float x, y;
		if (sXY.Length == 2 && float.TryParse(sXY[0], NumberStyles.Float, Inv, out x) && float.TryParse(sXY[1], NumberStyles.Float, Inv, out y))
		{
			vPoint = new Vector2(x, y);
			sWhy = null;
			return true;
		}
		bool bActive;
		GameObject theGO = Find(inArg, out bActive);
		vPoint = Vector2.zero;
		if (theGO == null)
		{
			sWhy = "no object " + inArg;
			return false;
		}
		if (!bActive)
		{
			sWhy = inArg + " is not active";
			return false;
		}
		return ScreenPoint(theGO, out vPoint, out sWhy);
	}

	//-- touches -------------------------------
	static string Tap(string inArg)
	{
		Vector2 v;
		string sWhy;
		if (!Point(inArg, out v, out sWhy))
		{
			return "can't tap: " + sWhy;
		}
		UnityHost.Touch(v, TouchPhase.Began);
		Frames(1);
		UnityHost.Touch(v, TouchPhase.Ended);
		Frames(1);
		return "tapped " + inArg + " at " + Pt(v) + ", now in " + Application.loadedLevelName;
	}

	static string Drag(string inArg)
	{
		string[] sArgs = inArg.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		Vector2 vFrom, vTo;
		string sWhy;
		if (sArgs.Length == 4 && sArgs[0] == "pinch")
		{
			return Pinch(sArgs);
		}
		if (sArgs.Length != 2)
		{
			return "drag <path or x,y> <x,y>";
		}
		if (!Point(sArgs[0], out vFrom, out sWhy) || !Point(sArgs[1], out vTo, out sWhy))
		{
			return "can't drag: " + sWhy;
		}
		const int nMoves = 10;
		UnityHost.Touch(vFrom, TouchPhase.Began);
		Frames(1);
		for (int i = 1; i <= nMoves; i++)
		{
			UnityHost.Touch(Vector2.Lerp(vFrom, vTo, (float)i / nMoves), TouchPhase.Moved);
			Frames(1);
		}
		UnityHost.Touch(vTo, TouchPhase.Ended);
		Frames(1);
		return "dragged " + Pt(vFrom) + " to " + Pt(vTo);
	}

	//"pinch <point> <from> <to>": two fingers on a line through the point, their distance in pixels going from one
	//value to the other (the second finger lands a frame after the first, as fingers do)
	static string Pinch(string[] sArgs)
	{
		Vector2 v;
		string sWhy;
		float fFrom, fTo;
		if (!Point(sArgs[1], out v, out sWhy) || !float.TryParse(sArgs[2], NumberStyles.Float, Inv, out fFrom) || !float.TryParse(sArgs[3], NumberStyles.Float, Inv, out fTo))
		{
			return "can't pinch: " + (sWhy ?? "drag pinch <path or x,y> <from px> <to px>");
		}
		const int nMoves = 10;
		Vector2 vHalf = new Vector2(fFrom / 2f, 0f);
		UnityHost.Touch(v - vHalf, TouchPhase.Began);
		Frames(1);
		UnityHost.Touch(v - vHalf, TouchPhase.Stationary);
		UnityHost.Touch(v + vHalf, TouchPhase.Began, 1);
		Frames(1);
		for (int i = 1; i <= nMoves; i++)
		{
			vHalf = new Vector2(Mathf.Lerp(fFrom, fTo, (float)i / nMoves) / 2f, 0f);
			UnityHost.Touch(v - vHalf, TouchPhase.Moved);
			UnityHost.Touch(v + vHalf, TouchPhase.Moved, 1);
			Frames(1);
		}
		UnityHost.Touch(v - vHalf, TouchPhase.Ended);
		UnityHost.Touch(v + vHalf, TouchPhase.Ended, 1);
		Frames(1);
		return "pinched " + Pt(v) + " from " + sArgs[2] + " to " + sArgs[3] + " px";
	}

	//-- show ----------------------------------
	//the visible forms (Gui.Forms slots whose object is active): their texts and their controls with states
	public static string Show()
	{
		StringBuilder sb = new StringBuilder();
		sb.Append("scene ").Append(Application.loadedLevelName).Append(", t=").Append(Time.time.ToString("0.00", Inv)).Append(" s");
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			sb.Append(", offline");
		}
		sb.Append('\n');
		List<Transform> mShown = new List<Transform>();
		for (int i = 0; i < Gui.Forms.Length; i++)
		{
			Transform t = Gui.Forms[i];
			if (t == null || !ActiveInHierarchy(t.gameObject) || mShown.Contains(t))
			{
				continue;
			}
			mShown.Add(t);
			sb.Append("[").Append(i).Append(" ").Append((Gui.eForms)i).Append("] ").Append(Path(t)).Append('\n');
			ShowTree(t, t, sb);
		}
		if (UnityHost.GuiLabels.Count > 0)
		{
			sb.Append("OnGUI: ").Append(string.Join(" | ", UnityHost.GuiLabels)).Append('\n');
		}
		return sb.ToString().TrimEnd('\n');
	}

	static void ShowTree(Transform inRoot, Transform t, StringBuilder sb)
	{
		foreach (Transform c in t)
		{
			if (!c.gameObject.active)
			{
				continue;
			}
			UIButton theButton = c.GetComponent<UIButton>();
			TextMesh theText = c.GetComponent<TextMesh>();
			string sName = Path(c).Substring(Path(inRoot).Length + 1);
			if (theButton != null)
			{
				sb.Append("  button ").Append(sName).Append(" (").Append(theButton.state).Append(")");
				if (theText != null && theText.text != c.name)
				{
					sb.Append(" \"").Append(theText.text).Append("\"");
				}
				sb.Append('\n');
			}
			else if (theText != null && !string.IsNullOrEmpty(theText.text))
			{
				sb.Append("  ").Append(sName).Append(": \"").Append(theText.text.Replace("\n", "\\n")).Append("\"\n");
			}
			ShowTree(inRoot, c, sb);
		}
	}

	public static string Path(Transform t)
	{
		return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
	}
}
