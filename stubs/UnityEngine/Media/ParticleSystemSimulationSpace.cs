// Stands in for the Unity engine: UnityEngine.ParticleSystemSimulationSpace.
namespace UnityEngine
{
    public enum ParticleSystemSimulationSpace { Local, World, Custom }
}
