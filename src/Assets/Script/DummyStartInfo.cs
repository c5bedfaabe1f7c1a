/*
 * Settings edited in the inspector that stand in for game start data when the engine did not start
 * normally. Try returns at once on a regular start. When there is no network, it installs dummy
 * networks, player classes, six player creatures built from the item lists for each slot, and gold
 * rewards. Then, in either case, it sets the inventory size, marks every map cleared, and copies
 * the skill and cut-scene flags into the engine. DummyItem turns an item table ID and a level into
 * an equipped InventoryItem, adding a seal only to weapons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ServerLibrary;
using ServerLibrary.Packets;
using Assets.Script.Common;
using Assets.Script.Engine;

using Assets.Script.Common;
using Assets.Script.Engine;

namespace Assets.Script
{
    [Serializable] public class DummyItem {
        public int ItemTableID;
        public byte Level;
        /// <summary>
        /// itemId becomes the item's ID; a valid seal on a weapon goes in the fourth of four slots,
        /// with the first three invalid.
        /// </summary>
        public static InventoryItem GetEquipInventoryItem(int itemId,DummyItem dummyItem,StackItemTableID sealItemTableID) {
            var aItemTableID = new ItemTableID(dummyItem.ItemTableID);
            var sealStackItemTableIDs = new StackItemTableID[0];
            ItemInfo itemInfo = ItemTable.GetItemInfo(aItemTableID);
            if( itemInfo != null ) {
                if( itemInfo.Type == ItemType.Weapon && sealItemTableID != StackItemTableID.Invalid ) {
                    sealStackItemTableIDs = new StackItemTableID[] {
                        StackItemTableID.Invalid,StackItemTableID.Invalid,StackItemTableID.Invalid,
                        sealItemTableID};
                }
            }
            // The equip slot is the first index that the item type maps to.
            var index = ItemTypeHelper.ToEquipIndex(itemInfo.Type)[ 0 ];
            // The quantity is the item's MaxValue from the table.
            var item = new InventoryItem(new ItemID(itemId),aItemTableID,index,
                ItemTable.GetItemInfo(aItemTableID).MaxValue, dummyItem.Level, 0, new DynamicOption[0], sealStackItemTableIDs);
            return item;
        }

        public static InventoryItem[] GetParts(DummyItem[] itemIDs,StackItemTableID sealItemTableID)
        {
            List<InventoryItem> list = new List<InventoryItem>();
            for (int i = 0; i < itemIDs.Length; i++)
            {
                // Item IDs are positions in the array, so each slot numbers its items from 0 and
                // IDs repeat across slots.
                list.Add(GetEquipInventoryItem(i, itemIDs[i],sealItemTableID));
            }
            return list.ToArray();
        }
    }

    [Serializable] public class DummyStartInfo {
        #region public member var
        /// <summary>
        /// The inspector slider is limited to 0 through 5.
        /// </summary>
        [Range(0,5)] public int m_defaultPlayerClass;
        [Range(0,5)] public int m_subPlayerClass;
        public int m_level;
        public DummyItem[] m_pc01Items;
        public DummyItem[] m_pc02Items;
        public DummyItem[] m_pc03Items;
        public DummyItem[] m_pc12Items;
        public DummyItem[] m_pc22Items;
        public DummyItem[] m_pc32Items;
        /// <summary>
        /// Turned into a StackItemTableID for all six equipment sets; a seal is added only when it
        /// differs from StackItemTableID.Invalid.
        /// </summary>
        public int m_sealItemTableID = -1;
        public int m_sealFlame;
        public int m_sealFrost;
        public int m_sealLightning;
        public int m_sealPoision;
        public int m_monsterGold;
        public int m_semiGold;
        public int m_bossGold;
        public int m_toadGold;
        public int m_boxGold;
        public bool m_masterSkill;
        public int m_royalRank;
        public sbyte m_royalRankSkillIndex;
        public bool m_skipCutScene;
        #endregion
        public void Try() {

            // A regular start leaves the engine state as it is.
            if( Engine.Engine.Instance.IsRegularStart )
                return;

            // 擬似設定
            if( Engine.Engine.Instance.Network == null ) {
                // The dummy setup runs only without a network; village and guild networks are kept
                // if they already exist, and all dummies share the engine's PacketPopLocker.
                Engine.Engine.Instance.PCClassID = m_defaultPlayerClass;
                Engine.Engine.Instance.BattleTagSubClassId = m_subPlayerClass;
                Engine.Engine.Instance.IsBattleTagType = true;

                // Builds six players from m_pc01Items through m_pc32Items, in that order.
                CreateDummyCreatureInfos();
                Engine.Engine.Instance.Network = new DummyNetwork(Engine.Engine.Instance.PacketPopLocker);
                if (Engine.Engine.Instance.VillageNetwork == null)
                {
                    Engine.Engine.Instance.VillageNetwork = new DummyNetwork(Engine.Engine.Instance.PacketPopLocker);
                }
                if (Engine.Engine.Instance.GuildAgitNetwork == null)
                {
                    Engine.Engine.Instance.GuildAgitNetwork = new DummyNetwork(Engine.Engine.Instance.PacketPopLocker);
                }

                // Gold goes in the order monster, semi, boss, toad, box.
                var winGoldQuantity = new WinGoldQuantity(
                    new Gold(m_monsterGold),new Gold(m_semiGold),
                    new Gold(m_bossGold),new Gold(m_toadGold),new Gold(m_boxGold));
                Engine.Engine.Instance.CombatRecorder.WinGoldQuantity = winGoldQuantity;
            }

            // Runs even when a network already existed, setting the counts to 10 and 1.
            Engine.Engine.Instance.InventoryManager.InventoryCount = 10;
            Engine.Engine.Instance.InventoryManager.InventoryExpansionCount = 1;

            // Initialize runs before the display data is set.
            WorldMapCategorySelector.Initialize();
            WorldMapCategorySelector.SetMapDisplayData(WorldMapDisplayType.NormalStage1, 1,1,false);

            // Debug用にすべてのステージを開けておく
            foreach(var mapInfo in MapTable.Infos ) {
                // Each map in the table gets a clear level of 2.
                var info = new MapClearInfo();
                info.MapID = mapInfo.ID;
                info.Level = new MapClearLevel(2);
                Engine.Engine.Instance.AppendMapClearInfo(info);
            }
            Engine.Engine.Instance.MasterSkill = m_masterSkill;
            Engine.Engine.Instance.RoyalRankSkillIndex = m_royalRankSkillIndex;
            // Runs after the skill flags above are copied.
            Engine.Engine.Instance.ActivateSupportGiveBirth();


            // debug用カットのスキップ.
            Engine.Engine.Instance.SkipCutScene = m_skipCutScene;
        }

        private void CreateDummyCreatureInfos()
        {
            var sealItemTableID = new StackItemTableID(m_sealItemTableID);

            var defaultCreatures = new InventoryItem[][] {
              DummyItem.GetParts(m_pc01Items,sealItemTableID),
              DummyItem.GetParts(m_pc02Items,sealItemTableID),
              DummyItem.GetParts(m_pc03Items,sealItemTableID),
              DummyItem.GetParts(m_pc12Items,sealItemTableID),
              DummyItem.GetParts(m_pc22Items,sealItemTableID),
              DummyItem.GetParts(m_pc32Items,sealItemTableID)
            };

            // Six slots, one for each item list.
            var creatureInfos = new CreatureInfo[6];

            for (int i = 0; i < 6; i++) {
                // All six share the same name strings, level m_level, zero experience, the value
                // 1000, and no skills, options or elemental data.
                creatureInfos[i] = new CreatureInfo(
                    CreatureType.Player, "User", "Player", i,
                    NetID.Invalid, 1000, new Level(m_level), new Exp(0),
                    defaultCreatures[i],
                    new SkillGrownID[0],
                    new TimeOptionInfo[0], ElementalType.None, new ElementalInfo[0]);
                creatureInfos[ i ].RoyalRank = m_royalRank;
                creatureInfos[ i ].SealedBookInfos = new SealedBookInfo[0];
            }
            // Replaces the engine's player list with these six.
            Engine.Engine.Instance.SetPlayerInfos(creatureInfos);
        }
    }
}
