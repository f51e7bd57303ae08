using UnityEngine;

// A quad cut in nine: the corners keep their size, the edges and the middle stretch to the given size.
[RequireComponent(typeof(MeshFilter))]
public class NineSliceButton : MonoBehaviour
{
	public Vector2 size;

	const float BORDER = 0.5f;	//world size of a corner
	const float UV_BORDER = 0.25f;	//texture share of a corner

	//the whole quad is size, the corners inside it
	public void GenerateNewMesh()
	{
		Vector2 vOuter = size * 0.5f;
		Vector2 vInner = new Vector2(Mathf.Max(vOuter.x - BORDER, 0.0f), Mathf.Max(vOuter.y - BORDER, 0.0f));
		BuildMesh(vInner, vOuter);
	}

	//one slice deeper: the middle is size (the highlight's hole), the corners around it
	public void GenerateDepthMesh()
	{
		Vector2 vInner = size * 0.5f;
		Vector2 vOuter = new Vector2(vInner.x + BORDER, vInner.y + BORDER);
		BuildMesh(vInner, vOuter);
	}

	void BuildMesh(Vector2 vInner, Vector2 vOuter)
	{
		float[] fX = { -vOuter.x, -vInner.x, vInner.x, vOuter.x };
		float[] fY = { -vOuter.y, -vInner.y, vInner.y, vOuter.y };
		float[] fUV = { 0.0f, UV_BORDER, 1.0f - UV_BORDER, 1.0f };

		//4x4 vertices from the bottom left, row by row
		Vector3[] vVertices = new Vector3[16];
		Vector2[] vUVs = new Vector2[16];
		for (int y = 0; y < 4; y++)
		{
			for (int x = 0; x < 4; x++)
			{
				vVertices[y * 4 + x] = new Vector3(fX[x], fY[y], 0.0f);
				vUVs[y * 4 + x] = new Vector2(fUV[x], fUV[y]);
			}
		}

		//9 quads of two triangles, facing the camera
		int[] nTriangles = new int[54];
		int n = 0;
		for (int y = 0; y < 3; y++)
		{
			for (int x = 0; x < 3; x++)
			{
				int i = y * 4 + x;
				nTriangles[n++] = i;
				nTriangles[n++] = i + 4;
				nTriangles[n++] = i + 1;
				nTriangles[n++] = i + 1;
				nTriangles[n++] = i + 4;
				nTriangles[n++] = i + 5;
			}
		}

		Mesh theMesh = new Mesh();
		theMesh.vertices = vVertices;
		theMesh.uv = vUVs;
		theMesh.triangles = nTriangles;
		theMesh.RecalculateBounds();
		GetComponent<MeshFilter>().mesh = theMesh;
	}
}
