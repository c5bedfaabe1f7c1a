// Stands in for the Unity engine: UnityEngine.SocialPlatforms.IAchievement (no social platform is signed in, so none is ever loaded).
namespace UnityEngine.SocialPlatforms
{
    public interface IAchievement
    {
    }
}
