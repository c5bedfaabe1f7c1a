// Stands in for the Unity engine: UnityEngine.GUIStyleState (immediate-mode GUI; nothing is drawn).
namespace UnityEngine
{
    public class GUIStyleState
    {
        public Color textColor = Color.black;
        public Texture2D background;
    }
}
