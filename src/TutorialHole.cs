/*
 * Reshapes a tutorial mesh and its collider on every Update, which also runs in the editor. The
 * result is a rectangle of half size width by height with an inner square of half size radius.
 * Each Update re-fetches the meshes through Start, clamps the sizes, then writes sixteen vertices
 * into both meshes.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TutorialHole : MonoBehaviour {
	
	public MeshFilter tutorialMesh;
	private MeshCollider meshCollider;
	
	public float radius = 0.5f;
	
	public float width = 1.5f;
	public float height = 1.5f;
	
	private Mesh theMesh;
	private Mesh theColliderMesh;
	private Vector3[] verts;
    
	void Start()
	{
		meshCollider = tutorialMesh.GetComponent<MeshCollider>();
		theMesh = tutorialMesh.sharedMesh;
		theColliderMesh = meshCollider.sharedMesh;
		verts = theMesh.vertices; // This returns a copy of the original vertices
	}
	
	/// <summary>
	/// Keeps radius non-negative and width and height at least radius: a radius of -0.8 with a
	/// width of 0.5 becomes 0.8 and 0.8.
	/// </summary>
	private void fixSizes()
	{
		
		radius = Mathf.Abs(radius);
		width = Mathf.Max(width, radius);
		height = Mathf.Max(height, radius);
	}
	
	
	private void setVerts()
	{
		// The vertices form a 4x4 grid with x in {-width, -radius, radius, width} and y in
		// {-height, -radius, radius, height}.
		verts[6] = new Vector3(width, height, 0);
		verts[7] = new Vector3(radius, height, 0);
		verts[8] = new Vector3(-radius, radius, 0);
		verts[13] = new Vector3(-width, height, 0);
		verts[12] = new Vector3(-width, radius, 0);
		verts[3] = new Vector3(radius, -radius, 0);
		verts[11] = new Vector3(-radius, -height, 0);
		verts[2] = new Vector3(width, -height, 0);
		verts[15] = new Vector3(-width, -height, 0);
		verts[14] = new Vector3(-width, -radius, 0);
		verts[1] = new Vector3(width, -radius, 0);
		verts[0] = new Vector3(radius, -height, 0);
		verts[10] = new Vector3(-radius, -radius, 0);
		verts[5] = new Vector3(radius, radius, 0);
		verts[9] = new Vector3(-radius, height, 0);
		verts[4] = new Vector3(width, radius, 0);
		
		theMesh.vertices = verts;
		theMesh.RecalculateBounds();
		
		
		theColliderMesh.vertices = verts;
		theColliderMesh.RecalculateBounds();
		
		// Clearing sharedMesh and assigning it again makes the collider rebuild from the changed
		// vertices.
		meshCollider.sharedMesh = null;
		meshCollider.sharedMesh = theColliderMesh;
	}
	
	void Update () {
		
		this.Start();
		
		this.fixSizes();

		this.setVerts();
	}
}
