/*
 * Sets up the tutorial battle by overriding the player's royal rank, equipment, level, stats,
 * mastered skills, cooldowns and name from serialized values. Per-class values are picked by
 * Player.ClassID. InitInherit swaps in the tutorial royal rank and skill index before base
 * initialization and keeps the old values. OnDestoryInherit writes those values back after base
 * teardown. At battle end the script either shows the normal result or goes straight to the
 * village.
 */
using Assets.Script;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using System.Collections.Generic;
using UnityEngine;
using ResourceProcessScript;

namespace Assets.Script
{
    public class TutorialLogicScript : SingleBattleLogicScript
    {
        public CoolTime m_coolTime;
        /// <summary>
        /// The per-class arrays are chosen by ClassID 0 to 5 in declaration order: pc01, pc02,
        /// pc03, pc12, pc22, pc32.
        /// </summary>
        public int[] m_pc01MasterSkillIDs;
        public int[] m_pc02MasterSkillIDs;
        public int[] m_pc03MasterSkillIDs;
        public int[] m_pc12MasterSkillIDs;
        public int[] m_pc22MasterSkillIDs;
        public int[] m_pc32MasterSkillIDs;
        public int m_tutorialRoyalRank;
        public sbyte m_tutorialRoyalSkillIndex;
        public int m_playerLevel = 1;
        public float m_supportSkillStartCooltime;
        public DummyItem[] m_pc01Items;
        public DummyItem[] m_pc02Items;
        public DummyItem[] m_pc03Items;
        public DummyItem[] m_pc12Items;
        public DummyItem[] m_pc22Items;
        public DummyItem[] m_pc32Items;
        public int m_playerMinHp;
        public int m_playerMaxHp;
        public int m_playerOffence;
        public int m_playerDefence;
        public int m_playerNameTableID;
        public bool m_showResult = false;
        public bool m_masterSkill = true;
        public bool m_equipOtherItems = true;
        public bool m_useOtherPlayerName = true;

        /// <summary>
        /// Saved by InitInherit and restored on destroy; these defaults apply only if InitInherit
        /// never ran.
        /// </summary>
        private int m_royalRankBackup = 1;
        private sbyte m_royalSkillBakcup = 0;

        protected override CombatType GetCombatType()
        {
            return CombatType.Tutorial;
        }

        protected override void InitInherit()
        {
            // The override happens before base.InitInherit so that base setup sees the tutorial
            // rank. Mathf.Max keeps the rank at least 1, so a configured 0 becomes 1.
            m_royalRankBackup = Engine.Engine.Instance.PlayerInfo.RoyalRank;
            m_royalSkillBakcup = Engine.Engine.Instance.RoyalRankSkillIndex;
            Engine.Engine.Instance.PlayerInfo.RoyalRank = Mathf.Max(1, m_tutorialRoyalRank);
            Engine.Engine.Instance.RoyalRankSkillIndex = m_tutorialRoyalSkillIndex;
            base.InitInherit();

            // Equips the class's dummy items, or otherwise the player's own equipment with its
            // saved visibility settings. A ClassID outside 0 to 5 leaves temp null.
            if (m_equipOtherItems)
            {
                DummyItem[] temp = null;
                switch (Engine.Engine.Instance.Player.ClassID)
                {
                    case 0:
                        temp = m_pc01Items;
                        break;
                    case 1:
                        temp = m_pc02Items;
                        break;
                    case 2:
                        temp = m_pc03Items;
                        break;
                    case 3:
                        temp = m_pc12Items;
                        break;
                    case 4:
                        temp = m_pc22Items;
                        break;
                    case 5:
                        temp = m_pc32Items;
                        break;
                }

                Engine.Engine.Instance.Player.EquipItems(DummyItem.GetParts(temp, StackItemTableID.Invalid), LoadPolicy.Block, false);
            }
            else
            {
                Engine.Engine.Instance.Player.EquipItems(Engine.Engine.Instance.PlayerInfo.EquipItems, LoadPolicy.Block,
                Engine.Engine.Instance.InvisibleHelmet,
                Engine.Engine.Instance.InvisibleCloak,
                Engine.Engine.Instance.InvisibleCostumeWeapon,
                Engine.Engine.Instance.InvisibleCostumeArmor,
                Engine.Engine.Instance.InvisibleCostumeUnderwear,
                Engine.Engine.Instance.InvisiblePet, false);
            }

            // Each Total stat is cleared before its base field is set, and HP is filled only after
            // the new max HP is in place.
            Engine.Engine.Instance.Player.Stat.DecideLevelAndExp(new Level(m_playerLevel), Exp.Zero);
            Engine.Engine.Instance.Player.MinHp = m_playerMinHp;
            Engine.Engine.Instance.Player.Stat.TotalMaxHp.Clear();
            Engine.Engine.Instance.Player.Stat.m_maxHp = m_playerMaxHp;
            Engine.Engine.Instance.Player.Stat.TotalOffence.Clear();
            Engine.Engine.Instance.Player.Stat.m_offence = m_playerOffence;
            Engine.Engine.Instance.Player.Stat.TotalDefence.Clear();
            Engine.Engine.Instance.Player.Stat.m_defence = m_playerDefence;
            Engine.Engine.Instance.Player.FillHpToMax();

            // Resets and applies mastery first, then forces the class's listed skill IDs and
            // applies again, using the no-save apply both times. For a ClassID outside 0 to 5,
            // MasterSkillIDs returns null and the HashSet constructor throws.
            if (m_masterSkill)
            {
                // Player가 제대로 생성되어야 함.
                Engine.Engine.Instance.Player.SkillGrownManager.ResetMasteredAll();
                Engine.Engine.Instance.Player.SkillGrownManager.ApplyAndNoSave();

                HashSet<int> temp = new HashSet<int>(MasterSkillIDs());
                Engine.Engine.Instance.Player.SkillGrownManager.ForceMaster(temp);
                Engine.Engine.Instance.Player.SkillGrownManager.ApplyAndNoSave();
            }

            Engine.Engine.Instance.Player.SetSkillCoolTime(m_coolTime);
            // Starts the support skill's cooldown with m_supportSkillStartCooltime as its starting
            // time.
            Engine.Engine.Instance.Player.CooltimeManager.StartCooling(CombatButtonType.SupportSkill, true, m_supportSkillStartCooltime);

            if (m_useOtherPlayerName)
            {
                // Displays a name taken from the name table instead of the player's own name.
                string name = NameTable.GetFullName(m_playerNameTableID);
                Engine.Engine.Instance.Player.SetNameMark(name);
            }

            AudioController.StopMusic();
        }

        /// <summary>
        /// Returns null for any ClassID outside 0 to 5.
        /// </summary>
        private int[] MasterSkillIDs()
        {
            switch (Engine.Engine.Instance.Player.ClassID)
            {
                case 0:
                    return m_pc01MasterSkillIDs;
                case 1:
                    return m_pc02MasterSkillIDs;
                case 2:
                    return m_pc03MasterSkillIDs;
                case 3:
                    return m_pc12MasterSkillIDs;
                case 4:
                    return m_pc22MasterSkillIDs;
                case 5:
                    return m_pc32MasterSkillIDs;
            }

            return null;
        }

        /// <summary>
        /// With m_showResult off, the base result handling is skipped entirely.
        /// </summary>
        protected override void OnBattleEnd(BattleEndConfirmPacket packet)
        {
            if (m_showResult)
            {
                base.OnBattleEnd(packet);
            }
            else
            {
                OnGotoVillage();
            }
        }

        /// <summary>
        /// Runs after base teardown so the player's real rank and skill index are back in place
        /// once the tutorial ends.
        /// </summary>
        protected override void OnDestoryInherit()
        {
            base.OnDestoryInherit();
            Engine.Engine.Instance.PlayerInfo.RoyalRank = m_royalRankBackup;
            Engine.Engine.Instance.RoyalRankSkillIndex = m_royalSkillBakcup;
        }
    }
}
