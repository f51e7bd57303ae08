// stand-in of UnityEngine.Camera and UnityEngine.Screen
using System;

namespace UnityEngine
{
	/// <summary>
	/// Screen size comes from UnityHost rather than a display, and the camera projects with its own
	/// fields as if its viewport were always the whole screen.
	/// </summary>
	public sealed class Screen
	{
		public static int width { get { return UnityHost.ScreenWidth; } }
		public static int height { get { return UnityHost.ScreenHeight; } }
	}

	public sealed class Camera : Behaviour
	{
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public float GetScreenWidth() { return Screen.width; }
		public float GetScreenHeight() { return Screen.height; }

		//the first enabled camera tagged MainCamera
		public static Camera main
		{
			get
			{
				foreach (GameObject go in UnityHost.AllGameObjects())
				{
					if (!go.activeInHierarchy || go.tag != "MainCamera") continue;
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}

		//half extents of the view at distance z in front of the camera
		Vector2 HalfView(float z)
		{
			float h = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;
			return new Vector2(h * aspect, h);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector2 half = HalfView(p.z);
			Vector3 local = new Vector3((p.x / Screen.width * 2f - 1f) * half.x, (p.y / Screen.height * 2f - 1f) * half.y, p.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			Vector2 half = HalfView(local.z);
			return new Vector3((local.x / half.x + 1f) * 0.5f * Screen.width, (local.y / half.y + 1f) * 0.5f * Screen.height, local.z);
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
			return new Ray(near, orthographic ? transform.forward : near - transform.position);
		}
	}
}
