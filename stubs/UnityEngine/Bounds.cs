// stand-in of UnityEngine.Bounds
namespace UnityEngine
{
	public struct Bounds
	{
		Vector3 vCenter, vExtents;

		public Bounds(Vector3 center, Vector3 size) { vCenter = center; vExtents = size * 0.5f; }

		public Vector3 center { get { return vCenter; } set { vCenter = value; } }
		public Vector3 size { get { return vExtents * 2f; } set { vExtents = value * 0.5f; } }
		public Vector3 extents { get { return vExtents; } set { vExtents = value; } }
		public Vector3 min { get { return vCenter - vExtents; } set { SetMinMax(value, max); } }
		public Vector3 max { get { return vCenter + vExtents; } set { SetMinMax(min, value); } }

		public void SetMinMax(Vector3 lo, Vector3 hi) { vExtents = (hi - lo) * 0.5f; vCenter = lo + vExtents; }
		public void Encapsulate(Vector3 p) { SetMinMax(Vector3.Min(min, p), Vector3.Max(max, p)); }
		public void Encapsulate(Bounds b) { Encapsulate(b.min); Encapsulate(b.max); }
		public bool Contains(Vector3 p)
		{
			Vector3 lo = min, hi = max;
			return p.x >= lo.x && p.x <= hi.x && p.y >= lo.y && p.y <= hi.y && p.z >= lo.z && p.z <= hi.z;
		}

		public override string ToString() { return "Center: " + vCenter + ", Extents: " + vExtents; }
	}
}
