// Stands in for the Unity engine: UnityEngine.Profiler (memory figures from the .NET runtime).
using System;

namespace UnityEngine
{
    public static class Profiler
    {
        public static uint GetTotalAllocatedMemory() { return (uint)Math.Min(GC.GetTotalMemory(false), uint.MaxValue); }
    }
}
