// stand-in of UnityEngine.Transform: the hierarchy and local/world position, rotation and scale
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal List<Transform> children = new List<Transform>();
		internal Vector3 lp = Vector3.zero, ls = Vector3.one;
		internal Quaternion lr = Quaternion.identity;

		internal Transform() { }

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return (object)parentT == null ? lp : parentT.TransformPoint(lp); }
			set { lp = (object)parentT == null ? value : parentT.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return (object)parentT == null ? lr : parentT.rotation * lr; }
			set { lr = (object)parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return (object)parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 m = Matrix4x4.TRS(lp, lr, ls);
				return (object)parentT == null ? m : parentT.localToWorldMatrix * m;
			}
		}

		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			p = lp + lr * Vector3.Scale(ls, p);
			return (object)parentT == null ? p : parentT.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if ((object)parentT != null) p = parentT.InverseTransformPoint(p);
			p = Quaternion.Inverse(lr) * (p - lp);
			return new Vector3(Div(p.x, ls.x), Div(p.y, ls.y), Div(p.z, ls.z));
		}

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		//unity's "parent =" keeps the world position, rotation and scale
		public Transform parent
		{
			get { return parentT; }
			set
			{
				Transform p = value ? value : null;
				for (Transform a = p; (object)a != null; a = a.parentT)
					if ((object)a == this) { Debug.LogError("Cannot make " + name + " a child of itself"); return; }
				Vector3 wp = position, wl = lossyScale;
				Quaternion wr = rotation;
				SetParentRaw(p);
				position = wp;
				rotation = wr;
				if ((object)p != null)
				{
					Vector3 s = p.lossyScale;
					wl = new Vector3(Div(wl.x, s.x), Div(wl.y, s.y), Div(wl.z, s.z));
				}
				ls = wl;
				UnityHost.RefreshTree(go);
			}
		}

		internal void SetParentRaw(Transform p)
		{
			if ((object)parentT != null) parentT.children.Remove(this);
			parentT = p;
			if ((object)p != null) p.children.Add(this);
		}

		//-- children ------------------------------
		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			// Throws a plain System.Exception here, where Unity throws UnityException with this
			// message.
			if (index < 0 || index >= children.Count) throw new System.Exception("Transform child out of bounds");
			return children[index];
		}

		//"a/b" paths, each step among direct children (inactive ones too)
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string s in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children)
					if (c.go.name == s) { next = c; break; }
				if ((object)next == null) return null;
				t = next;
			}
			return t;
		}

		public Transform FindChild(string name) { return Find(name); }

		/// <summary>
		/// Walks a copy of the children taken at the call, so reparenting inside the loop does not
		/// change it; Unity's enumerator reads the live child list by index.
		/// </summary>
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}
}
