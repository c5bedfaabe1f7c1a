// Stands in for the Unity engine: UnityEngine.Profiler (UnityEngine namespace, as the code names it), memory figures from the .NET heap.
using System;

namespace UnityEngine
{
    public static class Profiler
    {
        public static uint GetTotalAllocatedMemory() { return (uint)Math.Min(GC.GetTotalMemory(false), uint.MaxValue); }
    }
}
