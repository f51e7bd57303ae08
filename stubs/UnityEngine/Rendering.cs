// stand-in of UnityEngine's renderers, materials, shaders, textures, meshes and text meshes
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> mFound = new Dictionary<string, Shader>();

		//a named placeholder, the same object for the same name
		public static Shader Find(string name)
		{
			Shader s;
			if (!mFound.TryGetValue(name, out s) || s == null)
			{
				s = new Shader();
				s.name = name;
				mFound[name] = s;
			}
			return s;
		}
	}

	public class Material : Object
	{
		internal object theOwner;
		readonly Dictionary<string, object> mValues = new Dictionary<string, object>();

		internal Material() { shader = Shader.Find("Diffuse"); }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			renderQueue = source.renderQueue;
			foreach (KeyValuePair<string, object> kv in source.mValues) mValues[kv.Key] = kv.Value;
		}

		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 2000;
		public Color color { get { return Get("_Color", Color.white); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return Get<Texture>("_MainTex", null); } set { SetTexture("_MainTex", value); } }

		T Get<T>(string key, T def) { object o; return mValues.TryGetValue(key, out o) ? (T)o : def; }
		public void SetColor(string propertyName, Color c) { mValues[propertyName] = c; }
		public void SetFloat(string propertyName, float f) { mValues[propertyName] = f; }
		public void SetTexture(string propertyName, Texture t) { mValues[propertyName] = t; }
		public void SetTextureOffset(string propertyName, Vector2 v) { mValues[propertyName + "_Offset"] = v; }
	}

	public class Renderer : Component
	{
		Material mMaterial;

		public bool enabled { get; set; } = true;

		//the renderer's own copy, made on first use (a copied renderer makes its own again), as unity
		public Material material
		{
			get
			{
				if (mMaterial == null || mMaterial.theOwner != (object)this)
				{
					mMaterial = mMaterial != null ? new Material(mMaterial) : new Material();
					mMaterial.name = (mMaterial.name ?? "Default") + " (Instance)";
					mMaterial.theOwner = this;
				}
				return mMaterial;
			}
			set { mMaterial = value; if (value != null) value.theOwner = this; }
		}

		public Material[] materials { get { return new Material[] { material }; } set { material = value != null && value.Length > 0 ? value[0] : null; } }

		//world box of the mesh (or text, or a unit quad) under the transform
		public Bounds bounds
		{
			get
			{
				Bounds local = new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f));
				MeshFilter mf = GetComponent<MeshFilter>();
				TextMesh tm = GetComponent<TextMesh>();
				if (mf != null && mf.sharedMesh != null && mf.sharedMesh.vertices.Length > 0) local = mf.sharedMesh.bounds;
				else if (tm != null) local = tm.LocalBounds();
				Matrix4x4 m = transform.localToWorldMatrix;
				Vector3 lo = local.min, hi = local.max;
				Bounds b = new Bounds(m.MultiplyPoint3x4(lo), Vector3.zero);
				for (int i = 1; i < 8; i++)
					b.Encapsulate(m.MultiplyPoint3x4(new Vector3((i & 1) == 0 ? lo.x : hi.x, (i & 2) == 0 ? lo.y : hi.y, (i & 4) == 0 ? lo.z : hi.z)));
				return b;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		internal Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		public void Compress(bool highQuality) { }

		//shelf packing; the atlas takes the size used, the rects are in uv units
		public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize, bool makeNoLongerReadable)
		{
			Rect[] rects = new Rect[textures.Length];
			int x = 0, y = 0, nRow = 0, nW = 0;
			for (int i = 0; i < textures.Length; i++)
			{
				int w = textures[i] != null ? textures[i].width : 0, h = textures[i] != null ? textures[i].height : 0;
				if (x > 0 && x + w > maximumAtlasSize) { x = 0; y += nRow + padding; nRow = 0; }
				rects[i] = new Rect(x, y, w, h);
				x += w + padding;
				nW = Mathf.Max(nW, x - padding);
				nRow = Mathf.Max(nRow, h);
			}
			int nH = y + nRow;
			width = NextPow2(nW);
			height = NextPow2(nH);
			float fScale = Mathf.Min(1f, (float)maximumAtlasSize / Mathf.Max(width, height));
			width = Mathf.Min(width, maximumAtlasSize);
			height = Mathf.Min(height, maximumAtlasSize);
			for (int i = 0; i < rects.Length; i++)
				rects[i] = new Rect(rects[i].x * fScale / width, rects[i].y * fScale / height, rects[i].width * fScale / width, rects[i].height * fScale / height);
			return rects;
		}

		static int NextPow2(int n) { int p = 1; while (p < n) p <<= 1; return p; }
	}

	public class Mesh : Object
	{
		internal object theOwner;

		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public int[] triangles { get; set; } = new int[0];
		public Bounds bounds { get; set; }
		//the triangles are one submesh
		public int subMeshCount { get { return 1; } }

		internal Mesh Copy()
		{
			Mesh m = new Mesh();
			m.name = name;
			m.vertices = (Vector3[])vertices.Clone();
			m.uv = (Vector2[])uv.Clone();
			m.triangles = (int[])triangles.Clone();
			m.bounds = bounds;
			return m;
		}

		public void Clear() { vertices = new Vector3[0]; uv = new Vector2[0]; triangles = new int[0]; bounds = new Bounds(); }
		public void Optimize() { }

		public void RecalculateBounds()
		{
			Bounds b = new Bounds(vertices.Length > 0 ? vertices[0] : Vector3.zero, Vector3.zero);
			foreach (Vector3 v in vertices) b.Encapsulate(v);
			bounds = b;
		}

		//appends the meshes (moved by their matrices) into this one
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
		{
			List<Vector3> mV = new List<Vector3>();
			List<Vector2> mUV = new List<Vector2>();
			List<int> mT = new List<int>();
			foreach (CombineInstance ci in combine)
			{
				if (ci.mesh == null) continue;
				int nBase = mV.Count;
				foreach (Vector3 v in ci.mesh.vertices) mV.Add(useMatrices ? ci.transform.MultiplyPoint3x4(v) : v);
				mUV.AddRange(ci.mesh.uv);
				foreach (int t in ci.mesh.triangles) mT.Add(nBase + t);
			}
			vertices = mV.ToArray();
			uv = mUV.ToArray();
			triangles = mT.ToArray();
			RecalculateBounds();
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public int subMeshIndex { get; set; }
		public Matrix4x4 transform { get; set; }
	}

	public class MeshFilter : Component
	{
		Mesh mMesh;

		public Mesh sharedMesh { get { return mMesh; } set { mMesh = value; } }

		//the filter's own copy, made on first use, as unity
		public Mesh mesh
		{
			get
			{
				if (mMesh == null || mMesh.theOwner != (object)this)
				{
					mMesh = mMesh != null ? mMesh.Copy() : new Mesh();
					mMesh.theOwner = this;
				}
				return mMesh;
			}
			set { mMesh = value; if (value != null) value.theOwner = this; }
		}
	}

	public enum TextAlignment { Left = 0, Center = 1, Right = 2 }

	public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public TextAlignment alignment { get; set; }
		public TextAnchor anchor { get; set; }
		public float characterSize { get; set; } = 1f;

		//a nominal size: each character 0.5 x 1 units times characterSize, placed by the anchor
		internal Bounds LocalBounds()
		{
			string[] lines = (text ?? "").Split('\n');
			int nLongest = 0;
			foreach (string s in lines) nLongest = Mathf.Max(nLongest, s.Length);
			float w = nLongest * 0.5f * characterSize, h = lines.Length * characterSize;
			int a = (int)anchor;
			float cx = a % 3 == 0 ? w / 2f : a % 3 == 1 ? 0f : -w / 2f;
			float cy = a / 3 == 0 ? -h / 2f : a / 3 == 1 ? 0f : h / 2f;
			return new Bounds(new Vector3(cx, cy, 0f), new Vector3(w, h, 0f));
		}
	}
}
