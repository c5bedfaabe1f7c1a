// Stands in for the Unity engine: UnityEngine.GL, keeping its matrix stack (nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GL
    {
        public const int TRIANGLES = 4;

        static readonly Stack<Matrix4x4> s_stack = new Stack<Matrix4x4>();

        public static bool wireframe { get; set; }
        public static Matrix4x4 modelview { get; set; } = Matrix4x4.identity;

        public static void PushMatrix() { s_stack.Push(modelview); }
        public static void PopMatrix() { if (s_stack.Count > 0) modelview = s_stack.Pop(); }
        public static void LoadPixelMatrix() { modelview = Matrix4x4.identity; }
        public static void MultMatrix(Matrix4x4 m) { modelview = modelview * m; }
        /// <summary>
        /// Begin, End, Color and Vertex do nothing here, while in Unity they draw immediate-mode
        /// primitives.
        /// </summary>
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Color(Color c) { }
        public static void Vertex(Vector3 v) { }
    }
}
