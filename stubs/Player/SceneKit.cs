// stand-in of the Unity editor's scene setup: the small builders each scene of the player is made with
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class SceneKit
{
	//the layer of GUI controls; only the GUI camera draws it
	public const int GuiLayer = 8;
	public const int GuiMask = 1 << GuiLayer;

	//an object under a parent (null: a scene root) at a local position; a child takes its parent's layer
	public static GameObject Obj(string name, Transform parent = null, float x = 0f, float y = 0f, float z = 0f)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent;
			go.layer = parent.gameObject.layer;
		}
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	//adds a component and sets its fields: Add<FormLoader>(go, f => f.TimeDelay = 1f)
	public static T Add<T>(GameObject go, Action<T> set = null) where T : Component
	{
		T c = go.AddComponent<T>();
		if (set != null)
		{
			set(c);
		}
		return c;
	}

	//an object with one component: Add<Gui>("Gui").Prompt = ...
	public static T Add<T>(string name, Transform parent = null, float x = 0f, float y = 0f, float z = 0f) where T : Component
	{
		return Add<T>(Obj(name, parent, x, y, z));
	}

	//a camera object; GUI cameras are orthographic and draw only the GUI layer
	public static Camera Cam(string name, bool gui, float x = 0f, float y = 0f, float z = -20f)
	{
		GameObject go = Obj(name, null, x, y, z);
		Camera c = go.AddComponent<Camera>();
		if (gui)
		{
			c.orthographic = true;
			c.orthographicSize = 5f;	//10 units high, 15 wide at 480x320
			c.cullingMask = GuiMask;
			c.depth = 1f;
		}
		else
		{
			go.tag = "MainCamera";
			c.cullingMask = ~GuiMask;
		}
		return c;
	}

	//a GUI control under a form: a box collider on the GUI layer, a UIButton sending sMessage to the form,
	//a mesh (for BttnUV and SetState colours) and a TextMesh with its label
	public static UIButton Button(Transform form, string name, string message, float x, float y, string label = null, float w = 2f, float h = 0.8f)
	{
		GameObject go = Obj(name, form, x, y, 0f);
		go.layer = GuiLayer;
		go.AddComponent<MeshFilter>();
		go.AddComponent<MeshRenderer>();
		BoxCollider bc = go.AddComponent<BoxCollider>();
		bc.size = new Vector3(w, h, 0.2f);
		go.AddComponent<TextMesh>().text = label ?? name;
		UIButton b = go.AddComponent<UIButton>();
		b.sMessage = message ?? string.Empty;
		return b;
	}

	//a button with the press/release feedback most forms use
	public static UIButton Button(Transform form, string name, string message, string down, string exit, float x, float y, string label = null)
	{
		UIButton b = Button(form, name, message, x, y, label);
		b.sMessageDown = down;
		b.sMessageExit = exit;
		return b;
	}

	//a text child (with its renderer, as a TextMesh has in unity)
	public static TextMesh Text(Transform parent, string name, string text = "", float x = 0f, float y = 0f)
	{
		GameObject go = Obj(name, parent, x, y, 0f);
		go.AddComponent<MeshRenderer>();
		TextMesh tm = go.AddComponent<TextMesh>();
		tm.text = text;
		return tm;
	}

	//a blank child with the component a field needs; an existing child of that name is reused
	public static Component Part(Transform parent, string name, Type type)
	{
		Transform t = parent.FindChild(name);
		GameObject go = t != null ? t.gameObject : Obj(name, parent);
		if (type == typeof(Transform) || type == typeof(GameObject) || type == typeof(Component))
		{
			return go.transform;
		}
		if (type == typeof(Renderer))
		{
			type = typeof(MeshRenderer);
		}
		else if (type == typeof(Collider))
		{
			type = typeof(BoxCollider);
		}
		if (type == typeof(TextMesh) && go.GetComponent<Renderer>() == null)
		{
			go.AddComponent<MeshRenderer>();
		}
		if (type == typeof(MeshRenderer) && go.GetComponent<MeshFilter>() == null)
		{
			go.AddComponent<MeshFilter>();
		}
		Component c = go.GetComponent(type);
		return c != null ? c : go.AddComponent(type);
	}

	public static T Part<T>(Transform parent, string name) where T : Component
	{
		return (T)Part(parent, name, typeof(T));
	}

	//what unity's inspector gives a component's still-unset public fields: strings "", arrays and lists
	//empty, engine references (Transform, GameObject, TextMesh, Renderer, Camera, ...) a blank child named
	//after the field. Fields of the game's own component types stay for the scene to set.
	public static void Fill(Component c)
	{
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			object v = f.GetValue(c);
			UnityEngine.Object o = v as UnityEngine.Object;
			if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || (v != null && (object)o == null) || o)
			{
				continue;
			}
			Type t = f.FieldType;
			if (t == typeof(string))
			{
				f.SetValue(c, string.Empty);
			}
			else if (t.IsArray && t.GetArrayRank() == 1)
			{
				f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
			}
			else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				f.SetValue(c, Activator.CreateInstance(t));
			}
			else if (t == typeof(GameObject))
			{
				f.SetValue(c, Part(c.transform, f.Name, typeof(Transform)).gameObject);
			}
			else if (typeof(Component).IsAssignableFrom(t) && t.Assembly == typeof(Component).Assembly)
			{
				f.SetValue(c, Part(c.transform, f.Name, t));
			}
		}
	}

	//an object with a game component whose unset fields are filled
	public static T Filled<T>(GameObject go, Action<T> set = null) where T : Component
	{
		T c = go.AddComponent<T>();
		if (set != null)
		{
			set(c);
		}
		Fill(c);
		return c;
	}

	//a scene's prompt (Gui.Forms[32]): the message "lbText" and the controls "Bttn1", "Bttn2" that Gui answers
	public static Transform Prompt(string name, float z, float w = 2f, float h = 0.8f)
	{
		Transform t = Obj(name, null, 0f, 0f, z).transform;
		Text(t, "lbText", "", 0f, 0.5f);
		Button(t, "Bttn1", "GuiPromptButton1", -0.8f, -0.9f, "OK", w, h);
		Button(t, "Bttn2", "GuiPromptButton2", 0.8f, -0.9f, "Cancel", w, h);
		return t;
	}

	//the thinking form (Gui.Forms[33]) with its message
	public static FormThinking Thinking(string name, float z)
	{
		GameObject go = Obj(name, null, 0f, 0f, z);
		FormThinking f = go.AddComponent<FormThinking>();
		f.Message = Text(go.transform, "Message");
		return f;
	}

	//"SoundManager": the Sound component with one clip per eSoundID, named after it
	public static Sound SoundManager()
	{
		Sound s = Add<Sound>("SoundManager");
		s.Clips = new AudioClip[(int)Sound.eSoundID.eSoundID_Count];
		for (int i = 1; i < s.Clips.Length; i++)
		{
			s.Clips[i] = new AudioClip();
			s.Clips[i].name = ((Sound.eSoundID)i).ToString();
		}
		return s;
	}
}
