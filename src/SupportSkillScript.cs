using UnityEngine;

/// <summary>
/// A royal rank's support skill asset: the effect its soldier support shows and after how long.
/// </summary>
public class SupportSkillScript : MonoBehaviour
{
	public GameObject SoldierSupportEffect;
	public float SoldierSupportEffectDelay;
}
