// stand-in of UnityEngine.Physics, Collider, BoxCollider and Rigidbody
using System.Collections.Generic;
using System;

namespace UnityEngine
{
	public sealed class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		//nearest hit among the enabled colliders of active objects whose layer is in the mask
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			bool bHit = false;
			foreach (GameObject go in UnityHost.AllGameObjects())
			{
				if (!go.activeInHierarchy || ((1 << go.layer) & layerMask) == 0) continue;
				Collider c = go.GetComponent<Collider>();
				RaycastHit h;
				if (c != null && c.Raycast(ray, out h, distance))
				{
					hitInfo = h;
					distance = h.distance;
					bHit = true;
				}
			}
			return bHit;
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			if (!enabled || !gameObject.activeInHierarchy) return false;
			return Hit(ray, ref hitInfo, distance);
		}

		internal virtual bool Hit(Ray ray, ref RaycastHit hitInfo, float distance) { return false; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				Matrix4x4 m = transform.localToWorldMatrix;
				Bounds b = new Bounds(m.MultiplyPoint3x4(center), Vector3.zero);
				for (int i = 0; i < 8; i++)
					b.Encapsulate(m.MultiplyPoint3x4(center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
				return b;
			}
		}

		//slab test in the object's local space; a ray starting inside the box does not hit it, as unity
		internal override bool Hit(Ray ray, ref RaycastHit hitInfo, float distance)
		{
			Matrix4x4 inv = transform.localToWorldMatrix.inverse;
			Vector3 o = inv.MultiplyPoint3x4(ray.origin), d = inv.MultiplyVector(ray.direction);
			Vector3 lo = center - size * 0.5f, hi = center + size * 0.5f;
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			int nAxis = -1;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-12f)
				{
					if (o[i] < lo[i] || o[i] > hi[i]) return false;
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				if (t1 > tMin) { tMin = t1; nAxis = i; }
				if (t2 < tMax) tMax = t2;
				if (tMin > tMax) return false;
			}
			if (nAxis < 0 || tMin < 0f || tMin > distance) return false;
			Vector3 n = Vector3.zero;
			n[nAxis] = d[nAxis] > 0f ? -1f : 1f;
			hitInfo.point = ray.GetPoint(tMin);
			hitInfo.distance = tMin;
			hitInfo.normal = inv.transpose.MultiplyVector(n).normalized;
			hitInfo.collider = this;
			return true;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public bool useGravity { get; set; } = true;

		//one physics step: gravity, then the move, stopped by the first other collider in the way
		internal static void Simulate(float dt)
		{
			foreach (GameObject go in new List<GameObject>(UnityHost.AllGameObjects()))
			{
				Rigidbody rb = go.activeInHierarchy ? go.GetComponent<Rigidbody>() : null;
				if (rb == null) continue;
				if (rb.useGravity) rb.velocity += new Vector3(0f, -9.81f * dt, 0f);
				Vector3 vStep = rb.velocity * dt;
				if (vStep == Vector3.zero) continue;
				Collider own = go.GetComponent<Collider>();
				bool bOwn = own != null && own.enabled;
				if (bOwn) own.enabled = false;
				RaycastHit hit = new RaycastHit();
				bool bHit = rb.useGravity && Physics.Raycast(new Ray(go.transform.position, vStep), out hit, vStep.magnitude);
				if (bOwn) own.enabled = true;
				if (bHit)
				{
					go.transform.position = hit.point;
					rb.velocity = Vector3.zero;
				}
				else go.transform.position += vStep;
			}
		}
	}
}
