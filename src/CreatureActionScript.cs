using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Comoponent for trigger event of daemon
/// </summary>
public class CreatureActionScript : MonoBehaviour
{
	#region Unity Inspector View
	[System.Serializable]
	public class FromCreatureEvent : UnityEvent<Assets.Script.Engine.CreatureScript>
	{
		public FromCreatureEvent()
		{
		}
	}

	[SerializeField]
	public FromCreatureEvent onClick;
	#endregion
}
