// Stands in for the Unity engine: UnityEngine.SkinnedMeshRenderer, keeping its mesh, bones and bounds (no skinning is done).
namespace UnityEngine
{
    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        public Transform rootBone { get; set; }
        public Bounds localBounds { get; set; } = new Bounds(Vector3.zero, Vector3.one);

        // No skinning: the baked mesh is the rest pose.
        public void BakeMesh(Mesh mesh)
        {
            if (sharedMesh != null) sharedMesh.CopyTo(mesh);
            else mesh.Clear();
        }
    }
}
