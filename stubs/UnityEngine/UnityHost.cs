// stand-in of the Unity player's loop (host side, core part): frames, scenes, messages, destroys, logs
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static partial class UnityHost
	{
		public static string ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static string PlayerPrefsFile = "playerprefs.txt";
		public static Action<string> LogSink = Console.WriteLine;
		public static List<string> Logged = new List<string>();
		//exceptions thrown by the scripts' messages, invokes and coroutines (logged, and the frame goes on)
		public static List<Exception> Exceptions = new List<Exception>();

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<KeyValuePair<Object, double>> pendingDestroys = new List<KeyValuePair<Object, double>>();
		internal static bool inFrame, loading;
		internal static string pendingLevel;
		static bool deferring;
		static List<string> sceneNames = new List<string>();
		static List<Action> sceneBuilders = new List<Action>();

		static partial void OnFrameEnd();
		static partial void OnReset();

		//every logged line: kept in Logged and passed to LogSink
		internal static void Log(string line)
		{
			Logged.Add(line);
			if (LogSink != null) LogSink(line);
		}

		internal static void Report(Exception e)
		{
			Exceptions.Add(e);
			string s = e.StackTrace ?? "";
			int cut = s.IndexOf("   at System.Reflection.");
			Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + (cut > 0 ? s.Substring(0, cut) : s));
		}

		//-- scenes --------------------------------
		public static void RegisterScene(string name, Action build)
		{
			int i = sceneNames.IndexOf(name);
			if (i >= 0) sceneBuilders[i] = build;
			else { sceneNames.Add(name); sceneBuilders.Add(build); }
		}

		internal static void LoadNow(string name)
		{
			int index = sceneNames.IndexOf(name);
			if (index < 0)
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			List<GameObject> gone = new List<GameObject>(), kept = new List<GameObject>();
			foreach (GameObject g in objects)
				if (!g.destroyed && (object)g.transform.parentT == null) (g.keep ? kept : gone).Add(g);
			DestroyTrees(gone);
			Compact();
			Application.loadedLevel = index;
			Application.loadedLevelName = name;
			//as in unity, every object of the scene exists before the first Awake
			loading = true;
			try
			{
				deferring = true;
				try { sceneBuilders[index](); }
				finally { deferring = false; }
				foreach (GameObject g in objects.ToArray())
					foreach (Component c in g.components.ToArray())
						if (c is MonoBehaviour) Refresh((MonoBehaviour)c);
				foreach (GameObject g in kept)
					if (!g.destroyed) SendTree(g, "OnLevelWasLoaded", index);
				RunDestroys();
			}
			finally { loading = false; }
		}

		static void SendTree(GameObject g, string message, object arg)
		{
			if (!g.activeInHierarchy) return;
			foreach (Component c in g.components.ToArray())
				if (!c.destroyed && c is MonoBehaviour) Call((MonoBehaviour)c, message, true, arg);
			foreach (Transform t in g.transform.children.ToArray()) SendTree(t.go, message, arg);
		}

		//-- frames --------------------------------
		public static void Step(float dt)
		{
			inFrame = true;
			try
			{
				Time.Advance(dt);
				foreach (MonoBehaviour mb in behaviours.ToArray())
					if (mb.running && !mb.started && !mb.destroyed)
					{
						mb.started = true;
						IEnumerator e = Call(mb, "Start") as IEnumerator;
						if (e != null) mb.StartCoroutine(e);
					}
				// FixedUpdate runs exactly once per Step whatever dt is, and Rigidbody.Simulate
				// covers the whole dt; Unity runs FixedUpdate zero or more times per frame in
				// fixedDeltaTime steps.
				Phase(0);
				Rigidbody.Simulate(dt);
				Phase(1);
				RunInvokes();
				Coroutine.RunAll();
				Phase(2);
				// OnGUI gets a single call per frame here, while Unity calls it several times per
				// frame, once for each GUI event such as layout and repaint.
				Phase(3);
				RunDestroys();
			}
			finally { inFrame = false; }
			if (pendingLevel != null)
			{
				string s = pendingLevel;
				pendingLevel = null;
				LoadNow(s);
			}
			OnFrameEnd();
		}

		public static void Run(float seconds, float dt = 0.02f)
		{
			int n = Math.Max(1, (int)Math.Ceiling(seconds / dt - 1e-4));
			for (int i = 0; i < n; i++) Step(dt);
		}

		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.destroyed && mb.go.activeInHierarchy) Call(mb, "OnApplicationPause", true, paused);
		}

		public static IEnumerable<GameObject> AllGameObjects()
		{
			return objects.FindAll(g => !g.destroyed);
		}

		public static void Reset()
		{
			inFrame = loading = deferring = false;
			pendingLevel = null;
			List<GameObject> roots = objects.FindAll(g => !g.destroyed && (object)g.transform.parentT == null);
			DestroyTrees(roots);
			foreach (GameObject g in objects) g.destroyed = true;
			objects.Clear();
			behaviours.Clear();
			invokes.Clear();
			Coroutine.all.Clear();
			pendingDestroys.Clear();
			Resources.cache.Clear();
			Time.Reset();
			Application.loadedLevel = 0;
			Application.loadedLevelName = "";
			OnReset();
			Logged.Clear();
			Exceptions.Clear();
		}

		//-- lifecycle -----------------------------
		//a new scene object (and its tree): registered, then Awake/OnEnable at once for the active ones
		internal static void Register(GameObject root)
		{
			AddTree(root);
			RefreshTree(root);
		}

		static void AddTree(GameObject g)
		{
			if (!g.scene)
			{
				g.scene = true;
				objects.Add(g);
				foreach (Component c in g.components)
					if (c is MonoBehaviour) behaviours.Add((MonoBehaviour)c);
			}
			foreach (Transform t in g.transform.children) AddTree(t.go);
		}

		internal static void RefreshTree(GameObject g)
		{
			if (!g.scene || deferring || g.destroyed) return;
			foreach (Component c in g.components.ToArray())
				if (c is MonoBehaviour) Refresh((MonoBehaviour)c);
			foreach (Transform t in g.transform.children.ToArray()) RefreshTree(t.go);
		}

		//Awake once the object is first active; OnEnable/OnDisable as the behaviour starts or stops running
		internal static void Refresh(MonoBehaviour mb)
		{
			if (mb.destroyed || !mb.go.scene || deferring) return;
			bool on = mb.go.activeInHierarchy;
			if (on && !mb.awoken)
			{
				mb.awoken = true;
				Call(mb, "Awake");
				if (mb.destroyed) return;
				on = mb.go.activeInHierarchy;
			}
			bool run = on && mb.bEnabled;
			if (run && !mb.running) { mb.running = true; Call(mb, "OnEnable"); }
			else if (!run && mb.running) { mb.running = false; Call(mb, "OnDisable"); }
			if (!on && mb.awoken) Coroutine.Stop(mb, null);
		}

		//-- messages by reflection, any access level ----
		static Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
		static Dictionary<Type, MethodInfo[]> phaseMethods = new Dictionary<Type, MethodInfo[]>();
		static readonly string[] phaseNames = { "FixedUpdate", "Update", "LateUpdate", "OnGUI" };

		static MethodInfo FindMethod(Type type, string name, bool hasArg)
		{
			MethodInfo m;
			if (methods.TryGetValue((type, name, hasArg), out m)) return m;
			MethodInfo zero = null, one = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (mi.Name != name || mi.IsGenericMethodDefinition) continue;
					int n = mi.GetParameters().Length;
					if (n == 0 && zero == null) zero = mi;
					else if (n == 1 && one == null) one = mi;
				}
			m = hasArg ? one ?? zero : zero ?? one;
			methods[(type, name, hasArg)] = m;
			return m;
		}

		//a missing method is ignored; the argument goes to a method that takes one
		internal static object Call(MonoBehaviour mb, string name, bool hasArg = false, object arg = null)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, hasArg);
			return m == null ? null : Invoke(mb, m, hasArg, arg);
		}

		static object Invoke(MonoBehaviour mb, MethodInfo m, bool hasArg, object arg)
		{
			try
			{
				object[] args = null;
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 1)
				{
					Type pt = ps[0].ParameterType;
					object a = hasArg ? arg : null;
					if (a != null && !pt.IsInstanceOfType(a) && a is IConvertible)
						a = pt.IsEnum ? Enum.ToObject(pt, a) : Convert.ChangeType(a, pt, System.Globalization.CultureInfo.InvariantCulture);
					if (a == null && pt.IsValueType) a = Activator.CreateInstance(pt);
					args = new object[] { a };
				}
				return m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
			catch (Exception e)
			{
				Report(e);
				return null;
			}
		}

		static void Phase(int phase)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (!mb.running || !mb.started || mb.destroyed) continue;
				MethodInfo[] ms;
				Type t = mb.GetType();
				if (!phaseMethods.TryGetValue(t, out ms))
				{
					ms = new MethodInfo[phaseNames.Length];
					for (int i = 0; i < ms.Length; i++) ms[i] = FindMethod(t, phaseNames[i], false);
					phaseMethods[t] = ms;
				}
				if (ms[phase] != null) Invoke(mb, ms[phase], false, null);
			}
		}

		//-- invokes -------------------------------
		class Invocation
		{
			public MonoBehaviour mb;
			public string name;
			public double due;
			public float rate;
			public bool dead;
		}

		static List<Invocation> invokes = new List<Invocation>();

		internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate)
		{
			invokes.Add(new Invocation { mb = mb, name = name, due = Time.now + time, rate = rate });
		}

		internal static void CancelInvokes(MonoBehaviour mb, string name)
		{
			foreach (Invocation i in invokes)
				if ((object)i.mb == mb && (name == null || i.name == name)) i.dead = true;
			invokes.RemoveAll(i => i.dead);
		}

		static void RunInvokes()
		{
			foreach (Invocation i in invokes.ToArray())
			{
				if (i.dead) continue;
				if (i.mb.destroyed) { i.dead = true; continue; }
				if (Time.now + 1e-6 < i.due) continue;
				if (i.rate < 0f) i.dead = true;
				else i.due += i.rate;
				Call(i.mb, i.name);
			}
			invokes.RemoveAll(i => i.dead);
		}

		//-- destroying ----------------------------
		static void RunDestroys()
		{
			for (int pass = 0; pass < 10 && pendingDestroys.Count > 0; pass++)
			{
				List<Object> due = new List<Object>();
				pendingDestroys.RemoveAll(p =>
				{
					if (p.Value > Time.now + 1e-6) return false;
					due.Add(p.Key);
					return true;
				});
				if (due.Count == 0) break;
				foreach (Object o in due) DestroyNow(o);
			}
			Compact();
		}

		static void Compact()
		{
			objects.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(mb => mb.destroyed);
		}

		internal static void DestroyNow(Object o)
		{
			if (!o) return;
			if (o is GameObject)
			{
				DestroyTrees(new List<GameObject> { (GameObject)o });
				return;
			}
			if (o is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + o.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
				return;
			}
			Component c = o as Component;
			if ((object)c != null)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null)
				{
					if (mb.running) { mb.running = false; Call(mb, "OnDisable"); }
					if (mb.awoken) Call(mb, "OnDestroy");
				}
				c.go.components.Remove(c);
			}
			o.destroyed = true;
		}

		//OnDisable of the running behaviours, OnDestroy of the awoken ones, then the objects are gone
		static void DestroyTrees(List<GameObject> roots)
		{
			List<GameObject> all = new List<GameObject>();
			foreach (GameObject r in roots) Collect(r, all);
			List<MonoBehaviour> mbs = new List<MonoBehaviour>();
			foreach (GameObject g in all)
				foreach (Component c in g.components)
					if (c is MonoBehaviour) mbs.Add((MonoBehaviour)c);
			foreach (MonoBehaviour mb in mbs)
				if (mb.running && !mb.destroyed) { mb.running = false; Call(mb, "OnDisable"); }
			foreach (MonoBehaviour mb in mbs)
				if (mb.awoken && !mb.destroyed) Call(mb, "OnDestroy");
			foreach (GameObject g in all)
			{
				g.destroyed = true;
				foreach (Component c in g.components) c.destroyed = true;
			}
			foreach (GameObject r in roots)
			{
				Transform p = r.transform.parentT;
				if ((object)p != null) p.children.Remove(r.transform);
			}
		}

		static void Collect(GameObject g, List<GameObject> all)
		{
			if (g.destroyed) return;
			all.Add(g);
			foreach (Transform t in g.transform.children) Collect(t.go, all);
		}
	}
}
