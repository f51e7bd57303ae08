// stand-in of UnityEngine.Object: names, the fake null of destroyed objects, Instantiate, Destroy
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string sName = "";

		public string name
		{
			get { Component c = this as Component; return (object)c != null && (object)c.go != null ? c.go.name : sName; }
			set { Component c = this as Component; if ((object)c != null && (object)c.go != null) c.go.name = value; else sName = value; }
		}

		static bool Dead(Object o) { return (object)o == null || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool da = Dead(a), db = Dead(b);
			return da || db ? da && db : (object)a == (object)b;
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !Dead(o); }

		public override bool Equals(object o)
		{
			Object other = o as Object;
			if ((object)other == null && o != null) return false;
			return this == other;
		}
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		//-- instantiate ---------------------------
		public static Object Instantiate(Object original) { return Clone(original, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, true, position, rotation); }

		static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if (Dead(original)) throw new ArgumentException("The thing you want to instantiate is null.");
			GameObject src = original as GameObject;
			if ((object)src == null && original is Component) src = ((Component)original).go;
			if ((object)src == null)
			{
				//an asset (material, scriptable object...): a copy of its fields
				Object copy = (Object)original.MemberwiseClone();
				copy.name = original.name + "(Clone)";
				for (Type t = copy.GetType(); t != typeof(Object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(copy, CopyValue(f.GetValue(original), null, true, 0));
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> comps = new List<Component>();
			GameObject root = CopyTree(src, null, map, comps);
			foreach (Component c in comps)
			{
				Component d = (Component)map[c];
				if (c is Transform) continue;
				CopyFields(c, d, !(c is MonoBehaviour) || c.GetType().Assembly == typeof(Object).Assembly, map, 0);
				if (c is Behaviour) ((Behaviour)d).bEnabled = ((Behaviour)c).bEnabled;
			}
			root.name = src.name + "(Clone)";
			Transform rt = root.transform;
			rt.lp = place ? position : src.transform.position;
			rt.lr = place ? rotation : src.transform.rotation;
			UnityHost.Register(root);
			return original is GameObject ? root : (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map, List<Component> comps)
		{
			GameObject g = new GameObject(src.name, false);
			g.tag = src.tag;
			g.layer = src.layer;
			g.activeSelf = src.activeSelf;
			Transform st = src.transform, t = g.transform;
			t.lp = st.lp; t.lr = st.lr; t.ls = st.ls;
			if ((object)parent != null) t.SetParentRaw(parent);
			map[src] = g;
			foreach (Component c in src.components)
			{
				comps.Add(c);
				if (c is Transform) { map[c] = t; continue; }
				Component d = (Component)Activator.CreateInstance(c.GetType(), true);
				g.Attach(d);
				map[c] = d;
			}
			foreach (Transform ch in st.children.ToArray())
				CopyTree(ch.go, t, map, comps);
			return g;
		}

		//game scripts copy their serialized fields (public, not static/readonly/[NonSerialized]); engine parts all fields
		static void CopyFields(object src, object dst, bool all, Dictionary<object, object> map, int depth)
		{
			for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (all || (f.IsPublic && !f.IsInitOnly && !f.IsNotSerialized && Serializable(f.FieldType)))
						f.SetValue(dst, CopyValue(f.GetValue(src), map, all, depth));
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
			return PlainSerializable(t);
		}

		static bool PlainSerializable(Type t)
		{
			return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)
				&& (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		static object CopyValue(object v, Dictionary<object, object> map, bool all, int depth)
		{
			if (v == null) return null;
			if (v is Object)
			{
				object m;
				return map != null && map.TryGetValue(v, out m) ? m : v;
			}
			Type t = v.GetType();
			if (t.IsValueType || v is string) return v;
			Array a = v as Array;
			if (a != null)
			{
				Array c = (Array)a.Clone();
				if (a.Rank == 1 && !t.GetElementType().IsPrimitive)
					for (int i = 0; i < a.Length; i++) c.SetValue(CopyValue(a.GetValue(i), map, all, depth + 1), i);
				return c;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList c = (IList)Activator.CreateInstance(t);
				foreach (object x in (IList)v) c.Add(CopyValue(x, map, all, depth + 1));
				return c;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>)) return Activator.CreateInstance(t, v);
			if (!all && depth < 8 && PlainSerializable(t))
			{
				object c = Resources.New(t);
				CopyFields(v, c, false, map, depth + 1);
				return c;
			}
			return v;
		}

		//-- destroy -------------------------------
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (Dead(obj)) return;
			UnityHost.pendingDestroys.Add(new KeyValuePair<Object, double>(obj, Time.now + t));
		}
		public static void DestroyImmediate(Object obj) { UnityHost.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target as GameObject;
			if ((object)g == null && target is Component) g = ((Component)target).go;
			if (Dead(g)) return;
			Transform t = g.transform;
			while ((object)t.parentT != null) t = t.parentT;
			t.go.keep = true;
		}
	}
}
