/*
 * Receives buff lifecycle events: an add with level, generation, origin creature and seed damage,
 * then removal, imminent timeout, and tag in or out.
 */
using Assets.Script.Engine;
using UnityEngine;

namespace Assets.Script.Engine
{
	public interface IBuffEventObserver
	{
		void AddBuff(BuffData buffData, int level, int currentGeneration, CreatureScript origin, int seedDamage);
		void RemoveBuff(BuffData buffData); 
		void PrepareToTimeover(BuffData buffData);
		void TagIn(BuffData buffData, int level);
		void TagOut(BuffData buffData);
		
		
	}
}
