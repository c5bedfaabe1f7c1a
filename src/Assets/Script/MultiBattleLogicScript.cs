/*
 * Extends the battle logic with the packet handling and stat changes shared by multiplayer
 * battles. An incoming packet goes to the base class first. Member join, member leave and
 * public-room notices then go to abstract handlers that each battle type supplies, and anything
 * else falls to a target packet processor. Subclasses call the HP, offence, defence and move speed
 * helpers to rescale creatures. They call SendReadyToStartRequestPacket to ask the server to start
 * after a one-second wait, and a refused or failed request sends the player back to the village.
 */
using System.Collections;
using System.Collections.Generic;
using ServerLibrary;
using ServerLibrary.Packets;
using UnityEngine;

namespace Assets.Script
{
    public abstract class MultiBattleLogicScript : BattleLogicScript
    {
        /// <summary>
        /// CallMultiBattleStartEvents fires these sockets, and EventReceiverSocketArrays exposes
        /// them under the "Multi battle start" key. The array is empty by default, so nothing is
        /// activated until entries are assigned.
        /// </summary>
        public EventReceiveSocket[] m_multiBattleStartEvents = new EventReceiveSocket[0];
        /// <summary>
        /// Handles packets that neither the base class nor the switch below claims, and its result
        /// becomes the return value of ProcessPacketInherit.
        /// </summary>
        private readonly TargetPacketProcessor m_targetPacketProcessor = new TargetPacketProcessor();

        /// <summary>
        /// Set once the delayed request has been launched, right after its coroutine starts, not
        /// when the confirm arrives.
        /// </summary>
        protected bool m_sentReadyToStartRequest;

        protected override bool ProcessPacketInherit(ServerLibrary.IPacket packet)
        {
            // The base class gets first refusal, so a packet ID it handles never reaches the
            // multi-battle cases below.
            if (base.ProcessPacketInherit(packet))
                return true;
            // Each cast assumes the ID arrives with its matching packet class; a mismatched pair
            // would throw InvalidCastException.
            switch (packet.ID)
            {
                case PacketID.MultiBattleMemberJoin:
                    OnMemberJoin((MultiBattleMemberJoinPacket)packet);
                    return true;

                case PacketID.MultiBattleMemberLeave:
                    OnMemberLeave((MultiBattleMemberLeavePacket)packet);
                    return true;

                case PacketID.MatchMakePublicNotify:
                    MakePublicRoom((MatchMakePublicNotifyPacket)packet);
                    return true;

                default:
                    return m_targetPacketProcessor.ProcessPacket(packet);
            }
        }

        protected override void UpdateInherit()
        {
            base.UpdateInherit();
        }

        protected void CallMultiBattleStartEvents()
        {
            // Each socket gets the engine's current player and this battle's game object.
            foreach (EventReceiveSocket socket in m_multiBattleStartEvents)
                socket.Activate(Engine.Engine.Instance.Player, gameObject);
        }

        public override IEnumerable<KeyValuePair<string, EventReceiveSocket[]>> EventReceiverSocketArrays
        {
            get
            {
                // The multi-battle entry is yielded ahead of every inherited entry, so callers see
                // it first.
                yield return new KeyValuePair<string, EventReceiveSocket[]>("Multi battle start", m_multiBattleStartEvents);
                foreach (KeyValuePair<string, EventReceiveSocket[]> receiveSocket in base.EventReceiverSocketArrays)
                {
                    yield return receiveSocket;
                }
            }
        }

        public CombatHUDScene CombatHUDScene { get { return Engine.Engine.Instance.UIContainer.CombatHUDScene; } }

        protected override void OnSendGiveUpPacket()
        {
            Engine.Engine.Instance.Network.Send(new MultiBattleGiveUpPacket());
        }

        /// <summary>
        /// Adds the same amount of base max HP to every creature: the mean of their total offence,
        /// scaled by factor. For example, offences 100, 200 and 300 with factor 1.5 give sum 600
        /// and extra (int)(600*1.5/3) = 300. The array must hold at least one creature, because its
        /// length is the divisor.
        /// </summary>
        protected void EqualizeHp(Engine.CreatureScript[] creatures, float factor)
        {
            int sum = 0;
            foreach (Engine.CreatureScript creature in creatures)
                sum += creature.Stat.TotalOffence.Int;

            int extra = (int)(sum * factor / creatures.Length);
            foreach (Engine.CreatureScript creature in creatures)
            {
                int oldHp = creature.Stat.TotalMaxHp.Int;
                creature.Stat.TotalMaxHp.StackIntBase(extra);
                if (factor > 1.0f)
                {
                    // Read after the base stack. An append part of 40 with factor 1.5 adds
                    // (int)(40*0.5) = 20. At factor 1 or below, the append part is left as it is.
                    int appendExtra = (int)(creature.Stat.TotalMaxHp.AppendInt * (factor - 1.0f));
                    creature.Stat.TotalMaxHp.AddIntAppend(appendExtra);
                }

                // Refilling makes the creature start at the raised maximum rather than keep its
                // old current HP.
                creature.FillHpToMax();
            }
        }

        /// <summary>
        /// Single-creature form for callers that already know the group's offence total and size.
        /// With the same totalOffence, creatureCount and factor, it adds the same base HP as the
        /// array version.
        /// </summary>
        protected void EqualizeHp(Engine.CreatureScript creature, int totalOffence, int creatureCount, float factor)
        {
            int extra = (int)(totalOffence * factor / creatureCount);
            int oldHp = creature.Stat.TotalMaxHp.Int;
            creature.Stat.TotalMaxHp.StackIntBase(extra);
            if (factor > 1.0f)
            {
                int appendExtra = (int)(creature.Stat.TotalMaxHp.AppendInt * (factor - 1.0f));
                creature.Stat.TotalMaxHp.AddIntAppend(appendExtra);
            }

            creature.FillHpToMax();
        }

        /// <summary>
        /// Replaces offence with one base value equal to the current total times factor, truncated
        /// toward zero, so 155 with factor 0.5 becomes 77. Clearing first drops every earlier
        /// stack, so the result no longer separates base from bonuses.
        /// </summary>
        protected void ReviseOffence(Engine.CreatureScript creature, float factor)
        {
            int oldOffence = creature.Stat.TotalOffence.Int;
            int newOffence = (int) (oldOffence*factor);
            creature.Stat.TotalOffence.Clear();
            creature.Stat.TotalOffence.StackIntBase(newOffence);
        }

        /// <summary>
        /// Uses the same clear-and-restack steps as ReviseOffence, applied to defence.
        /// </summary>
        protected void ReviseDefence(Engine.CreatureScript creature, float factor)
        {
            int oldDefence = creature.Stat.TotalDefence.Int;
            int newDefence = (int)(oldDefence * factor);
            creature.Stat.TotalDefence.Clear();
            creature.Stat.TotalDefence.StackIntBase(newDefence);
        }

        /// <summary>
        /// Works like ReviseOffence but keeps a float with no truncation, so 3.0 with factor 1.2
        /// becomes 3.6.
        /// </summary>
        protected void ReviseMoveSpeed(Engine.CreatureScript creature, float factor)
        {
            float oldMoveSpeed = creature.Stat.MoveSpeed.Float;
            float newMoveSpeed = oldMoveSpeed * factor;
            creature.Stat.MoveSpeed.Clear();
            creature.Stat.MoveSpeed.StackFloatBase(newMoveSpeed);
        }

        /// <summary>
        /// ProcessPacketInherit calls these for join, leave and public-room packets.
        /// </summary>
        protected abstract void OnMemberJoin(MultiBattleMemberJoinPacket packet);
        protected abstract void OnMemberLeave(MultiBattleMemberLeavePacket packet);

        protected abstract void MakePublicRoom(MatchMakePublicNotifyPacket packet);

        // for to delay connection. client need to wait the loading of server until client send this packet
        protected void SendReadyToStartRequestPacket()
        {
            StartCoroutine(SendRedyToStartReqeustWithDelay());
        }

        IEnumerator SendRedyToStartReqeustWithDelay()
        {
            // The wait runs before the request is built.
            yield return new WaitForSeconds(1.0f);
            PacketBoomerangForGameServer<ReadyToStartRequestPacket, ReadyToStartConfirmPacket> packetBoomerang = new PacketBoomerangForGameServer<ReadyToStartRequestPacket, ReadyToStartConfirmPacket>(new ReadyToStartRequestPacket());

            // Pairs the request with its ReadyToStartConfirmPacket reply. OnReadyToStartConfirm
            // receives a reply, and OnReadyToStartFail receives a failed exchange.
            StartCoroutine(packetBoomerang.Go(this, OnReadyToStartConfirm, true, OnReadyToStartFail));

            m_sentReadyToStartRequest = true;
        }

        void OnReadyToStartFail(PacketBoomerangResult result)
        {
            // Any failed exchange returns the player to the village.
            OnGotoVillage();
        }

        void OnReadyToStartConfirm(ReadyToStartConfirmPacket packet)
        {
            // A confirm that reports failure also sends the player to the village, while a
            // successful one needs no action here.
            if (packet.IsSuccess == false)
            {
                OnGotoVillage();
            }

        }

        void OnApplicationPause(bool pause)
        {
            // Only resuming tells the server the app is back in the foreground; pausing sends
            // nothing.
            if (pause == false)
            {
            Engine.Engine.Instance.Network.Send(new ActiveForgroundPacket());
            }
        }
    }
}
