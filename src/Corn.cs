/*
 * Builds a cone mesh once at startup and assigns it to the MeshFilter. The cone has an apex
 * vertex, a ring of n vertices at radius, and an outer ring at twice the radius set slightly
 * lower, which forms a flared skirt.
 */
using UnityEngine;


[RequireComponent (typeof(MeshFilter))]
public class Corn : MonoBehaviour 
{
	public int subdivisions = 10;
	public float radius = 1f;
	public float height = 2f;

	void Start () 
	{
		GetComponent <MeshFilter>().sharedMesh = Create(subdivisions, radius, height);
	}

	void Update () 
	{
	}

	Mesh Create ( int n, float radius, float height )
	{
		Mesh m = new Mesh();
		Vector3[] vertices = new Vector3[ n * 2 + 1 ];
		Vector2[] uvs = new Vector2[vertices.Length];
		int[] triangles = new int[ n * 9 ];

		vertices[0] = new Vector3(0, height, 0);
		uvs[0] = new Vector2(0.5f, 0.5f);
		for (int i = 1;i <= n; ++i)
		{
			float p = (float)i / n;
			float angle = p * 2f * Mathf.PI;
			float cos = Mathf.Cos(angle);
			float sin = Mathf.Sin(angle);
			vertices[i] = new Vector3(cos,0,sin) * radius;
			uvs[i] = new Vector2(cos,sin) * 0.35f + Vector2.one * 0.5f;
			vertices[i+n] = new Vector3(cos,-height * 0.1f, sin)*radius*2;
			uvs[i+n] = new Vector2(cos+1,sin+1)*0.5f;
		}

		// Each of the n segments gets three triangles: one from the apex to the inner ring and two
		// joining the inner and outer rings. n1 starts at n so the first segment joins the last
		// ring vertex to vertex 1, which closes the loop. With n = 10 the mesh has 21 vertices and
		// 90 indices.
		for (int i = 0, n1 = n; i < n; ++i)
		{
			int offset = i * 9;
			triangles[offset] = n1;
			triangles[offset + 1] =  i+1;
			triangles[offset+2] = 0;

			triangles[offset + 3] = i + 1;
			triangles[offset + 4] = n1;
			triangles[offset + 5] = n1 +n ;

			triangles[offset + 6] = i + 1 + n;
			triangles[offset + 7] = i + 1;
			triangles[offset + 8] = n1 + n;
			n1 = i+1;
		}

		m.vertices = vertices;
		m.uv = uvs;
		m.triangles = triangles;
		m.RecalculateBounds();
		m.RecalculateNormals();

		return m;
	}
}
