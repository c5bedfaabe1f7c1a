/*
 * Makes a creature ridable by the local player. When it is ridden, its offence, defence and max HP
 * come from the player's stats, an optional camera zoom starts and the Ride event sockets fire.
 * Attacks while ridden cost a share of max HP per landed normal hit or configured skill. When HP
 * would reach zero or the creature dies, Update unrides the rider and turns itself off.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Assets.Script.Engine
{
	public class CreatureRidableScript : MonoBehaviour , IEventReceiverContainer
	{
		enum Phase
		{
			Idle,
			GettingOn,
			GetOn,
			Riding,
			GetOff,
			Expired
		}

		public float m_offenceRate = 1.0f;
		public float m_hpRate = 0.1f;
		public CreatureDefeatAction m_defeatAction;

		public string m_bone;
		public float m_rideWaitTimeSec;
		public float m_hpDereaseRateOnNormalAttack = 0.03f;
		public float m_hpDereaseRateOnSkill1 = 0.2f;
		public float m_hpDereaseRateOnSkill2 = 0.25f;

		public int m_skillIndex1;
		public int m_skillIndex2;

		public bool m_zoom;
		public float m_zoomDistance;
		public float m_zoomFov;
		public float m_zoomSpeed;

		public EventReceiveSocket[] m_onRideReceiveSockets;
		
		CreatureScript m_creature;
		
		bool m_isRiderOn;
		Phase m_phase;

		bool m_reserveToUnride;

		bool m_disalbed;

		bool m_isHit;

		public bool IsRiderOn
		{
			get 
			{ 
				return m_isRiderOn;
			}

			set
			{
				m_isRiderOn = value;
				// Setting true moves to GetOn, which Update turns into Riding on the next frame.
				if (value) { m_phase = Phase.GetOn; }
			}
		}

		public CreatureScript Rider
		{
			get;
			set;
		}
		
		public Vector3 SaddlePosition
		{
			get 
			{ 
				return m_creature.GetBone(m_bone).position;
			}
		}

		public bool IsRidable
		{
			get 
			{
				if (!m_creature.CurrentStateType.IsRidable()) { return false; }

				return !m_isRiderOn;
			}
		}

		public CreatureDefeatAction DefeatAction
		{
			get { return m_defeatAction; }
		}

		public int[] SkillIndices
		{
			get { return new int[] { m_skillIndex1, m_skillIndex2 }; }
		}

		public void SetOwner(CreatureScript owner)
		{
			m_creature = owner;
		}

		public void OnPlayerGotRidden()
		{
			m_phase = Phase.GettingOn;
			m_creature.GroggyType = GroggyType.None;

			// Offence is the player's total offence times m_offenceRate; defence is copied. Max HP
			// is the player's max HP times m_hpRate with a floor of 1: 5000 gives 500, and 5 gives
			// 0, which becomes 1.
			m_creature.Stat.m_offence = (int)(Engine.Instance.Player.Stat.TotalOffence.Int * m_offenceRate);
			m_creature.Stat.m_defence = Engine.Instance.Player.Stat.TotalDefence.Int;

			var hp = (int)(Engine.Instance.Player.Stat.TotalMaxHp.Int * m_hpRate);
			m_creature.Stat.m_maxHp = Math.Max(hp, 1);

			m_creature.FillHpToMax();

			if (m_zoom)
			{
				Engine.Instance.Camera.RideZoom = true;
				Engine.Instance.Camera.SetRideZoom(m_zoomDistance, m_zoomFov, m_zoomSpeed);
			}

			ActivateOnRideEvent();
		}

		public void OnPlayerGotUnridden()
		{
			m_phase = Phase.GetOff;
			Rider = null;

			Engine.Instance.Camera.RideZoom = false;
		}

		void Update()
		{
			if (m_disalbed)
			{
				return;
			}

			switch (m_phase)
			{
			case Phase.Idle: break;
			case Phase.GetOn: m_phase = Phase.Riding; break;
			}

			// After death or reserved unriding, the rider is unridden and m_disalbed stops all
			// later Update work; nothing clears it.
			if (m_reserveToUnride ||
				m_creature.IsDead)
			{
				if (Rider != null) { Rider.Unride(); }
				m_disalbed = true;
			}
		}

		public void OnAttackStart()
		{
			if (Rider != null) { Rider.OnRidableAttack(); }
			// Each attack starts unhit; OnHitSucess sets the flag, so only landed attacks cost HP.
			m_isHit = false;
		}

		public void OnAttackEnd(int skillIndex)
		{
			// Skill attacks (index not -1) are charged at attack end; skills other than the two
			// configured indices cost nothing.
			if (skillIndex == -1) { return; }

			if (!m_isHit)
			{
				return;
			}

			if (skillIndex == m_skillIndex1)
			{
				DecreaseHp(m_hpDereaseRateOnSkill1);
			}
			else if (skillIndex == m_skillIndex2)
			{
				DecreaseHp(m_hpDereaseRateOnSkill2);
			}
		}

		void DecreaseHp(float decreaseRate)
		{
			// The loss is a share of total max HP, so 500 × 0.2 removes 100. If HP would reach
			// zero it stays unchanged, and unriding is reserved for the next Update.
			int decreaseValue = (int)(m_creature.Stat.TotalMaxHp.Int * decreaseRate);
			var hp = Math.Max(0, m_creature.Hp.RawValue - decreaseValue);
			if (hp == 0)
			{
				m_reserveToUnride = true;
			}
			else
			{
				m_creature.Hp = new ServerLibrary.Packets.Hp(hp);
			}
		}

		public void OnHitStart(int skillIndex)
		{
			// Normal attacks use index -1 and are charged at hit end.
			if (skillIndex != -1) { return; }
			m_isHit = false;
		}

		public void OnHitEnd(int skillIndex)
		{
			if (skillIndex != -1) { return; }

			if (!m_isHit)
			{
				return;
			}

			DecreaseHp(m_hpDereaseRateOnNormalAttack);
		}

		public void OnHitSucess()
		{
			m_isHit = true;
		}

		public IEnumerable<KeyValuePair<string, EventReceiveSocket[]>> EventReceiverSocketArrays
		{
			get
			{
				yield return new KeyValuePair<string, EventReceiveSocket[]>("Ride", m_onRideReceiveSockets);
			}
		}

		public void EventReceiverSocketsCleaning()
		{
			if (m_onRideReceiveSockets != null)
			{
				m_onRideReceiveSockets = EventReceiverSocketsCleaner.Cleaning(m_onRideReceiveSockets);
			}
		}

		public void ActivateOnRideEvent()
		{
			foreach (var e in m_onRideReceiveSockets)
			{
				e.Activate(m_creature, gameObject);
			}
		}
	}
}
