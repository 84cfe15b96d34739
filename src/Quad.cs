/*
 * Builds a centred, camera-facing rectangle mesh of width by height on its own GameObject. Awake
 * attaches a MeshFilter and MeshRenderer and gives the renderer a private material. Start then
 * fills in vertices, UVs, colours and triangles. Resize only moves the four corners, so it must be
 * called after Start to apply new width or height.
 */
using UnityEngine;

public class Quad : MonoBehaviour
{
	public float width;
	public float height;
	public Material material;
	
	/// <summary>
	/// Insets applied to each UV edge; for example 0.1 maps the texture from u 0.1 to 0.9, cropping
	/// a tenth from each side.
	/// </summary>
	public float texSlicedU = 0;
	public float texSlicedV = 0;

	public void Resize()
	{
		Vector3[] v = new Vector3[4];
		
		v[0] = new Vector3(-width/2, -height/2, 0.0f);
		v[1] = new Vector3(width/2, -height/2, 0.0f);
		v[2] = new Vector3(-width/2, height/2, 0.0f);
		v[3] = new Vector3(width/2, height/2, 0.0f);
		
		Mesh mesh = gameObject.GetComponent<MeshFilter>().mesh;
		mesh.vertices = v;
		
	}
		
	void Awake()
	{
		if(material != null)
		{
			// Copying the assigned material gives each Quad its own instance, which OnDestroy then
			// destroys.
			material = new Material(material);
		}
		else
		{
			material = new Material(Shader.Find("BrainSplit/Default"));
		}
		
		Mesh mesh = gameObject.AddComponent<MeshFilter>().mesh;
		MeshRenderer mr = gameObject.AddComponent<MeshRenderer>();
		mr.material = material;
	}

	void Start ()
	{
		Vector3[] v = new Vector3[4];
		Color[] c = new Color[4];
		Vector2[] uv = new Vector2[4];
		int[]  tri = new int[6];
			
		Mesh mesh = gameObject.GetComponent<MeshFilter>().mesh;
		MeshRenderer mr = gameObject.GetComponent<MeshRenderer>();
		
		v[0] = new Vector3(-width/2, -height/2, 0.0f);
		v[1] = new Vector3(width/2, -height/2, 0.0f);
		v[2] = new Vector3(-width/2, height/2, 0.0f);
		v[3] = new Vector3(width/2, height/2, 0.0f);
		
		uv[0] = new Vector2(texSlicedU, texSlicedV);
		uv[1] = new Vector2(1-texSlicedU, texSlicedV);
		uv[2] = new Vector2(texSlicedU, 1-texSlicedV);
		uv[3] = new Vector2(1-texSlicedU, 1-texSlicedV);

		c[0] = Color.white;
		c[1] = Color.white;
		c[2] = Color.white;
		c[3] = Color.white;
				
		// Two triangles, (0,2,3) and (0,3,1), share the diagonal from bottom-left to top-right.
		tri[0] = 0; 
		tri[1] = 2; 
		tri[2] = 3;
		tri[3] = 0; 
		tri[4] = 3; 
		tri[5] = 1;

		mesh.vertices = v;
		mesh.colors = c;
		mesh.uv = uv;
		mesh.triangles = tri;
		
	}

	void OnDestroy ()
	{
		DestroyImmediate( material );
	}
}
