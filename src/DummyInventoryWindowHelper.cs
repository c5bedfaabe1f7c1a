/*
 * Holds inspector-editable camera settings: a position offset and initial latitude, distance and
 * field-of-view values. The class has no behaviour of its own.
 */
using UnityEngine;
using Assets.Script;

public class DummyInventoryWindowHelper : MonoBehaviour 
{
    public Vector3 m_offset = new Vector3(0.085f, 0.003f, -0.3f);
    public CameraMoveManager.InitValue m_latitude = new CameraMoveManager.InitValue(-20, 35, 30, -3);
    public CameraMoveManager.InitValue m_distance = new CameraMoveManager.InitValue(5, 12, 3, 12, 12);
    public CameraMoveManager.InitValue m_fov = new CameraMoveManager.InitValue(5, 50, 5, 10, 10);
}
