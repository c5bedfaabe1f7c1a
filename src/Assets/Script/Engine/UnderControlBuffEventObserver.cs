/*
 * Reports buff adds and removals for the wrapped creature by sending an AddBuffPacket or
 * RemoveBuffPacket through it. Timeout and tag events are empty here and left for subclasses.
 */
using UnityEngine;

using ServerLibrary.Packets;
namespace Assets.Script.Engine {
  public class UnderControlBuffEventObserver : IBuffEventObserver {
    protected readonly CreatureScript m_creature;
    public UnderControlBuffEventObserver(CreatureScript creature) {
      m_creature = creature;
    }
    public virtual void AddBuff(BuffData buffData, int level, int currentGeneration, CreatureScript origin, int seedDamage) {
      NetID originID = NetID.Invalid;
      // When Util.IsNull reports the origin as null, the packet carries NetID.Invalid.
      if(!Util.IsNull(origin)) originID = origin.NetID;
      AddBuffPacket packet = new AddBuffPacket(m_creature.NetID, originID, buffData.TypeID, level, currentGeneration, seedDamage);
      m_creature.SendPacket(packet);
    }
    public virtual void RemoveBuff(BuffData buffData) {
      RemoveBuffPacket packet = new RemoveBuffPacket(m_creature.NetID, buffData.TypeID);
      m_creature.SendPacket(packet);
    }
    public virtual void PrepareToTimeover(BuffData buffData) {}
    public virtual void TagIn(BuffData buffData, int level) {}
    public virtual void TagOut(BuffData buffData) {}
  }
}
