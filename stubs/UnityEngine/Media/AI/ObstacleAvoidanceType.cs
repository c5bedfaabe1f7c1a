// Stands in for the Unity engine: UnityEngine.ObstacleAvoidanceType.
namespace UnityEngine
{
    public enum ObstacleAvoidanceType { NoObstacleAvoidance, LowQualityObstacleAvoidance, MedQualityObstacleAvoidance, GoodQualityObstacleAvoidance, HighQualityObstacleAvoidance }
}
