// Stands in for the Unity engine: UnityEngine.FontStyle.
namespace UnityEngine
{
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
}
