/*
 * Keeps the object at the navigation mesh height plus m_heightOffset on each LateUpdate. When
 * m_autoGenMesh is set, Awake also builds its own quad mesh and renderer.
 */
using UnityEngine;

public class GroundStickerScript : MonoBehaviour {
	public float m_heightOffset;
	public bool m_autoGenMesh;
	
	[When("m_autoGenMesh", true)]
	public Material m_material;

	private Mesh m_mesh;

	private void Awake(){
		if(m_autoGenMesh){
			CreateMesh();
			
			MeshFilter meshFilter = gameObject.AddComponent<MeshFilter>();
			MeshRenderer meshRenderer = gameObject.AddComponent<MeshRenderer>();
			meshRenderer.material = m_material;
			meshFilter.mesh = m_mesh;
		}
	}
	
	private void CreateMesh(){
		m_mesh = new Mesh();
		m_mesh.name = "groundsticker";
		// A one-unit square in the XZ plane, centered on the origin and facing up.
		m_mesh.vertices = new Vector3[] {new Vector3(-0.5f,0,0.5f), new Vector3(0.5f,0,0.5f), new Vector3(-0.5f,0,-0.5f), new Vector3(0.5f,0,-0.5f) };
		m_mesh.uv = new Vector2[] {new Vector2(0,0), new Vector2(0,1), new Vector2(1,0), new Vector2(1,1) };
		m_mesh.normals = new Vector3[] {Vector3.up, Vector3.up, Vector3.up, Vector3.up};
		m_mesh.colors = new Color[] {Color.white, Color.white, Color.white, Color.white};
		// Two triangles, 0-1-2 and 2-1-3, share the diagonal between vertices 1 and 2.
		m_mesh.SetIndices(new int[] { 0,1,2,2,1,3}, MeshTopology.Triangles, 0);
	}

	private void OnDestroy(){
		Destroy(m_mesh);
		m_mesh = null;
	}

	private void LateUpdate(){
		NavMeshHit hit;
		// Samples starting two units above the object, within 15 units, so ground slightly above
		// the object is still found. If nothing is found, the position is left unchanged.
		if ( NavMesh.SamplePosition (transform.position + new Vector3(0,2,0), out hit, 15.0f, NavMesh.AllAreas) ){
			Vector3 pos = transform.position;
			pos.y = hit.position.y + m_heightOffset;
			transform.position = pos;
		}
	}
}
