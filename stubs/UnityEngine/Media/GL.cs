// Stands in for the Unity engine: UnityEngine.GL, keeping its matrix stack (nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GL
    {
        public const int TRIANGLES = 4;
        public const int TRIANGLE_STRIP = 5;
        public const int QUADS = 7;
        public const int LINES = 1;

        static readonly Stack<Matrix4x4> s_stack = new Stack<Matrix4x4>();

        public static bool wireframe { get; set; }
        public static Matrix4x4 modelview { get; set; } = Matrix4x4.identity;

        public static void PushMatrix() { s_stack.Push(modelview); }
        public static void PopMatrix() { if (s_stack.Count > 0) modelview = s_stack.Pop(); }
        public static void LoadIdentity() { modelview = Matrix4x4.identity; }
        public static void LoadPixelMatrix() { modelview = Matrix4x4.identity; }
        public static void LoadOrtho() { modelview = Matrix4x4.identity; }
        public static void MultMatrix(Matrix4x4 m) { modelview = modelview * m; }
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Color(Color c) { }
        public static void Vertex(Vector3 v) { }
        public static void Vertex3(float x, float y, float z) { }
        public static void TexCoord2(float x, float y) { }
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
    }
}
