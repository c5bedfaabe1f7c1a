using UnityEngine;

/// <summary>
/// Stand Alone 용 Version 관리자
/// Android, IOS 는 StubManager
/// </summary>
public class DataVersion : MonoBehaviour
{
    /// <summary>
    /// Set per build in the inspector; only the stand-alone path reads it.
    /// </summary>
    public int Version;
}
