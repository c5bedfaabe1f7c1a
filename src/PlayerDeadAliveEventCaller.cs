using System;
using Assets.Script.Engine;

/// <summary>
/// Watches the player each frame and calls OnPlayerDead once when it goes from alive to dead; a
/// revived player can die and call it again.
/// </summary>
public class PlayerDeadAliveEventCaller
{
	public event Action OnPlayerDead;

	private bool m_wasDead;

	public void Update()
	{
		CreatureScript player = Engine.Instance.Player;
		bool isDead = !Util.IsNull(player) && player.IsDead;

		if (isDead && !m_wasDead && OnPlayerDead != null)
			OnPlayerDead();

		m_wasDead = isDead;
	}
}
