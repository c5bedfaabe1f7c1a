/// <summary>
/// Chooses whether audio listens from a target (0) or from the camera (1).
/// </summary>
public enum AudioListenerType
{
    Target = 0,
    Camera = 1,
}
