using System.Collections.Generic;
using Packet = ServerLibrary.Packets;
using System.Linq;

namespace Assets.Script.Engine.Option
{
	/// <summary>
	/// 아이템 프리픽스 조합 옵션 핸들을 생성하고 관리하는 클래스
	/// </summary>
	public class ItemPrefixOptionCombiner
	{
		/// <summary>
	    /// 방어'구' 아이템 접두어 조합 수
		/// (ex: 투구/갑옷/().../() 중 투구와 갑옷 2개를 입었을 때는 6개 조사)
		/// </summary>
		public const int PrefixItemCount = 6;
		/// <summary>
		/// Handles from the last Refresh; they are disposed before new ones are added.
		/// </summary>
		private readonly IOptionManager m_optionManager;
		private readonly List<IOptionHandle> m_optionHandles = new List<IOptionHandle>();

		public ItemPrefixOptionCombiner(IOptionManager optionManager)
		{
			m_optionManager = optionManager;
		}

        /// <summary>
        /// 아이템의 동적옵션 그룹에 설정된 프리픽스값을 조사하여 조합옵션을 갱신한다.
        /// ex) 투구:공격/갑옷:공격              => 공격 프리픽스 조합옵션 적용
        ///     투구:공격/갑옷:방어/장갑:공격     => 공격,방어 프리픽스 조합옵션 적용
        /// </summary>
        /// <param name="equipItems"></param>
        public void Refresh(Packet.InventoryItem[] equipItems)
		{
		    // Old options are released first, so equipping and unequipping never stacks the
		    // bonuses.
		    ClearOptions();

            PrefixSet[] prefixSets = GetPrefixSets(equipItems);
            CreatePrefixOptions(prefixSets);

            // Elite prefixes are counted apart from normal prefixes, so one item can add to both.
            PrefixSet[] elitePrefixSets = GetElitePrefixSets(equipItems);
		    CreatePrefixOptions(elitePrefixSets);
        }

        /// <summary>
        /// 방어구 6개를 체크해서, 1개 이상 옵션을 가지고 있는 것들을 체크해 리턴한다.
        /// </summary>
        public static PrefixSet[] GetPrefixSets(Packet.InventoryItem[] equipItems)
        {
            var prefixSetDict = new Dictionary<int, PrefixSet>();

            // Expects at least PrefixItemCount entries in equipItems; empty slots are null.
            for (int i = 0; i < PrefixItemCount; ++i)
		    {
		        Packet.InventoryItem item = equipItems[i];

		        if (item == null)
		            continue;			// 장비가 장착되어 못한 스롯

		        if (item.DynamicOptionGroupID == -1)
		            continue;
                if (!ItemTypeHelper.CanCombinePrefix(item.Info.Type))
                    continue;

		        DynamicOptionGroupElement dynamicOption = DynamicOptionGroupTable.GetElement(item.DynamicOptionGroupID);
		        if (dynamicOption == null)
		            continue;

		        int prefixIndex = dynamicOption.PrefixIndex;
				if (prefixSetDict.ContainsKey(prefixIndex))
				{
					// PrefixSet is immutable, so each extra matching slot replaces the entry.
					prefixSetDict[prefixIndex] = prefixSetDict[prefixIndex].AddCount(i);
				}
                else
				{
					prefixSetDict.Add(prefixIndex, new PrefixSet(prefixIndex, 1, i));
				}
            }

            return prefixSetDict.Values.ToArray();
        }

        /// <summary>
        /// 방어구 6개를 체크해서, 1개 이상 정수 옵션을 가지고 있는 것들을 체크해 리턴한다.
        /// </summary>
        public static PrefixSet[] GetElitePrefixSets(Packet.InventoryItem[] equipItems)
        {
            var prefixSetDict = new Dictionary<int, PrefixSet>();

            for (int i = 0; i < PrefixItemCount; ++i)
		    {
		        Packet.InventoryItem item = equipItems[i];

		        if (item == null)
		            continue;			// 장비 없음

				if (item.Info.ElitePrefixIndex == -1)
                    continue;			// 정수 옵션 설정 없음
		        
                if (!ItemTypeHelper.CanCombinePrefix(item.Info.Type))
                    continue;			// 해당 타입은 옵션 조합 미사용

				// Items of grade HE are skipped for elite combining.
				if (item.Info.Grade == GradeType.HE)
                    continue;			// 하이네자림 장비는 정수 옵션 조합 미사용

                int prefixIndex = item.Info.ElitePrefixIndex;
                if (prefixSetDict.ContainsKey(prefixIndex))
                {
                    prefixSetDict[prefixIndex] = prefixSetDict[prefixIndex].AddCount(i);
                }
                else
                {
                    prefixSetDict.Add(prefixIndex, new PrefixSet(prefixIndex, 1, i));
                }
            }
            return prefixSetDict.Values.ToArray();
        }
        
        /// <summary>
        /// 프리픽스 카테고리 별 아이템 수를 참고하여, 아이템 조합 테이블에서 옵션을 생성한다.
        /// </summary>
        /// <param name="prefixSets"></param>
        private void CreatePrefixOptions(PrefixSet[] prefixSets)
        {
            foreach (var prefixSet in prefixSets)
            {
                int prefixIndex = prefixSet.PrefixIndex;
                int count = prefixSet.Count;

                // Count of items sharing a prefix selects the row; no row means no bonus for that
                // count.
                ItemPrefixCombineValue combineValue = ItemPrefixCombineTable.Get(prefixIndex, count);
                if (combineValue == null)
                    continue;

                IOptionHandle handle = m_optionManager.Add(OptionGroup.None, combineValue.m_optionTableID);
                m_optionHandles.Add(handle);
            }
        }
        
        private void ClearOptions()
        {
            for (int i = 0; i < m_optionHandles.Count; i++)
			{
				IOptionHandle handle = m_optionHandles[i];
				handle.Dispose();
			}
			m_optionHandles.Clear();
		}
	}

    /// <summary>
    /// One prefix with how many worn slots carry it and which slot indices they are.
    /// </summary>
    public class PrefixSet
    {
        public readonly int PrefixIndex;
        public readonly int Count;
        public readonly int[] SameParts;

        public PrefixSet(int prefixIndex, int count, int firstPartsIndex)
        {
            PrefixIndex = prefixIndex;
            Count = count;
            SameParts = new[] { firstPartsIndex };
        }

        private PrefixSet(int prefixIndex, int count, int[] sameParts)
        {
            PrefixIndex = prefixIndex;
            Count = count;
            SameParts = sameParts;
        }

        public bool IsInsideOf(int partsIndex)
        {
            for (int i = 0; i < SameParts.Length; i++)
            {
                if (SameParts[i] == partsIndex)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns a new set with the slot appended; this instance is left unchanged.
        /// </summary>
        public PrefixSet AddCount(int addPartsIndex)
        {
            var newArray = new List<int>(SameParts);
            newArray.Add(addPartsIndex);
            
            return new PrefixSet(PrefixIndex, Count + 1, newArray.ToArray());
        }
    }

}
