using UnityEngine;

/// <summary>
/// Declares an empty component with no members of its own.
/// </summary>
public class PushToCameraScript : MonoBehaviour {
}
