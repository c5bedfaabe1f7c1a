using Assets.Script.Engine;
using UnityEngine;

/// <summary>
/// A royal rank support choice's asset: the creatures the support skill gives birth to.
/// </summary>
public class SupportGiveBirthSet : MonoBehaviour
{
	public GiveBirthInfo[] m_infos;
}
