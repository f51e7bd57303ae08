// stand-in of UnityEngine.GameObject: components, active state, tags, Find, SendMessage
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Objects built in the scene register with UnityHost, and activation changes, added behaviours
	/// and messages are passed to UnityHost, which runs the behaviours in place of the engine.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool activeSelf = true, scene, keep;
		Transform theTransform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			theTransform = new Transform();
			Attach(theTransform);
			if (inScene) UnityHost.Register(this);
		}

		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
		}

		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return theTransform; } }

		//unity 3 "active": this object's own flag; behaviours follow the whole hierarchy's state
		public bool active
		{
			get { return activeSelf; }
			set
			{
				if (activeSelf == value) return;
				activeSelf = value;
				UnityHost.RefreshTree(this);
			}
		}

		internal bool activeInHierarchy
		{
			get
			{
				for (Transform t = theTransform; (object)t != null; t = t.parentT)
					if (!t.go.activeSelf) return false;
				return true;
			}
		}

		public void SetActiveRecursively(bool state)
		{
			SetAll(this, state);
			UnityHost.RefreshTree(this);
		}

		static void SetAll(GameObject g, bool state)
		{
			g.activeSelf = state;
			foreach (Transform t in g.theTransform.children) SetAll(t.go, state);
		}

		//-- components ----------------------------
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (!r.m_Type0.IsAbstract && (object)GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			Component c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			if (scene && c is MonoBehaviour)
			{
				UnityHost.behaviours.Add((MonoBehaviour)c);
				UnityHost.Refresh((MonoBehaviour)c);
			}
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
		public Component GetComponentInChildren(Type type)
		{
			Component c = GetComponent(type);
			if ((object)c != null) return c;
			foreach (Transform t in theTransform.children)
			{
				c = t.go.GetComponentInChildren(type);
				if ((object)c != null) return c;
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>()
		{
			List<T> found = new List<T>();
			Collect(this, found);
			return found.ToArray();
		}

		static void Collect<T>(GameObject g, List<T> found)
		{
			foreach (Component c in g.components)
				if (!c.destroyed && c is T) found.Add((T)(object)c);
			foreach (Transform t in g.theTransform.children) Collect(t.go, found);
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		//-- messages ------------------------------
		public void SendMessage(string methodName) { Send(methodName, false, null); }
		public void SendMessage(string methodName, object value) { Send(methodName, true, value); }

		void Send(string methodName, bool hasArg, object value)
		{
			foreach (Component c in components.ToArray())
				if (!c.destroyed && c is MonoBehaviour)
					UnityHost.Call((MonoBehaviour)c, methodName, hasArg, value);
		}

		//-- finding -------------------------------
		public static GameObject Find(string name)
		{
			bool rooted = name.StartsWith("/");
			string[] seg = (rooted ? name.Substring(1) : name).Split('/');
			foreach (GameObject g in UnityHost.objects)
				if (!g.destroyed && g.activeInHierarchy && PathMatch(g.theTransform, seg, rooted)) return g;
			return null;
		}

		static bool PathMatch(Transform t, string[] seg, bool rooted)
		{
			for (int i = seg.Length - 1; i >= 0; i--)
			{
				if ((object)t == null || t.go.name != seg[i]) return false;
				t = t.parentT;
			}
			return !rooted || (object)t == null;
		}

		/// <summary>
		/// A tag that no active object has gives null here, whereas Unity throws when the tag is
		/// not defined in the project.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject g in UnityHost.objects)
				if (!g.destroyed && g.tag == tag && g.activeInHierarchy) return g;
			return null;
		}
	}
}
