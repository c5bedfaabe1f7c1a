// Stands in for the Unity engine: UnityEngine.Graphics (nothing is drawn).
namespace UnityEngine
{
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { }
        public static void DrawTexture(Rect screenRect, Texture texture, Material mat) { }
    }
}
