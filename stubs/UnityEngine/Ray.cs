// stand-in of UnityEngine.Ray and RaycastHit
namespace UnityEngine
{
	public struct Ray
	{
		Vector3 vOrigin, vDirection;

		public Ray(Vector3 origin, Vector3 direction) { vOrigin = origin; vDirection = direction.normalized; }

		public Vector3 origin { get { return vOrigin; } }
		public Vector3 direction { get { return vDirection; } }
		public Vector3 GetPoint(float distance) { return vOrigin + vDirection * distance; }
		public override string ToString() { return "Origin: " + vOrigin + ", Dir: " + vDirection; }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.GetComponent<Rigidbody>() : null; } }
	}
}
