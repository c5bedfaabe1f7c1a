/*
 * Runs a creature's victory pose. It shows "stand" first and waits 0.7 seconds of engine time. It
 * then plays the victory clip and may show a speech bubble picked by combat type. Once that clip
 * ends, it either loops a follow-up clip or finishes. Finished is set only on the non-loop path.
 */
using System;
using UnityEngine;
using Assets.Script.Engine;

namespace CreatureStates
{
	internal class VictoryState : ICreatureState
	{
		private readonly CreatureScript m_creature;
		private readonly bool m_hasLoop;
		private bool m_animationPlayed;
		/// <summary>
		/// Counts engine delta time only until the victory clip starts. After that it stops
		/// growing.
		/// </summary>
		private float m_elapsedTime;
		private readonly int m_victoryNumber;
		/// <summary>
		/// PvP勝利時の会話用リスト 
		/// 列は HPが100~80%、79%~60%、59%~40%、39%以下　
		/// </summary>
		readonly int[][] m_pvpMsgs2 = new int[][]
			{
				new int[] {500101, 500201, 500301, 500401},
				new int[] {500501, 500601, 500701, 500801},
				new int[] {500901, 501001, 501101, 501201}
			};

		public VictoryState(CreatureScript creature, bool hasLoop, int number)
		{
			m_creature = creature;
			m_hasLoop = hasLoop;
			m_victoryNumber = number;
		}

		public CreatureStateType Type
		{
			get { return CreatureStateType.Victory; }
		}

		public int Priority
		{
			get { return 43; }
		}

		public bool Finished
		{
			get;
			private set;
		}

		public void Start()
		{
			m_creature.PlayAnimation("stand");
		}

		public void Update()
		{
			if (m_animationPlayed)
			{
				if (m_creature.IsAnimationOver)
				{
					// With looping on, the loop clip is replayed each time it ends, so Finished
					// stays false until the state is replaced.
					if (m_hasLoop)
					{	// ループあり
						m_creature.PlayAnimation(VictoryLoopName);
					}
					else
					{	// ループなし
						Finished = true;
					}
				}
			}
			else
			{
				m_elapsedTime += Engine.Instance.DeltaTime;
				// Example: with 0.3-second frames, the third frame brings the total to 0.9, which
				// is over 0.7, so the clip and message start then.
				if (m_elapsedTime > 0.7f)
				{
					m_creature.PlayAnimation(VictoryName);
					ShowVictoryMessage();
					m_animationPlayed = true;
				}
			}
		}

		#region region
		private string VictoryName
		{
			get
			{
				// Only number 1 selects "victory1" and "stand" as its loop. Every other value,
				// including 0 or 3, selects the victory2 pair.
				if (m_victoryNumber == 1)
				{
					return "victory1";
				}
				else
				{
					return "victory2";
				}
			}
		}

		private string VictoryLoopName
		{
			get
			{
				if (m_victoryNumber == 1)
				{
					return "stand";
				}
				else
				{
					return "victory2_loop";
				}
			}
		}
        #endregion

        private void ShowVictoryMessage()
        {
            String message = null;
            // Normal, Coop, InfinityTower, EliteRaid and any unlisted type leave message null, so
            // no bubble appears.
            switch (Engine.Instance.CombatType)
            {
                case CombatType.Normal:
                case CombatType.Coop:
                case CombatType.InfinityTower:
                case CombatType.EliteRaid:
                    break;

                case CombatType.AsyncBattle:
                case CombatType.PvPLeague:
                    {
                        // HP bands map to columns. For example, 0.85 stays at column 0, 0.65 gives
                        // 1, 0.5 gives 2 and 0.3 gives 3. An exact 0.8 falls into column 0.
                        int index = 0;
                        var hpRate = m_creature.HpRate;
                        if (hpRate < 0.4f)
                        {
                            index = 3;
                        }
                        else if (hpRate < 0.6f)
                        {
                            index = 2;
                        }
                        else if (hpRate < 0.8f)
                        {
                            index = 1;
                        }
                        // The row is ClassID % 3. For example, ClassID 4 picks row 1, and at HP
                        // rate 0.5 that gives column 2 of that row.
                        message = DialogTable.Get(m_pvpMsgs2[m_creature.ClassID % 3][index]).Desc;
                    }
                    break;

                case CombatType.Defence:
                    message = UIStringDatas.GetStringData(UIStringDatas.StringData.DefenceSuccess);
                    break;
            }

            if (!string.IsNullOrEmpty(message))
            {
                // The bubble is shown for 5 seconds.
                m_creature.CreateSpeechBubble(message, 5.0f);
            }
        }

		public void End()
		{
		}

		public bool CanWarp
		{
			get
			{
				return false;
			}
		}
	}
}
