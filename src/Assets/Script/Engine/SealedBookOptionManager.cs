/*
 * Turns equipped sealed books into active options. Refresh first disposes every handle from the
 * previous call. For each book it adds the unique option of each valid, unexpired stone. It adds
 * the book's unseal option only when every socket holds an unexpired stone of the matching type.
 * All handles share one list, so the next Refresh removes them together.
 */
using System;
using System.Collections.Generic;
using Assets.Script.Engine.Option;
using ServerLibrary.Packets;
using UnityEngine;
using ServerLibrary;


namespace Assets.Script.Engine
{
	public class SealedBookOptionManager
	{
		private readonly List<IOptionHandle>	m_options = new List<IOptionHandle>();
		private readonly IOptionManager			m_optionManager;


		public SealedBookOptionManager(IOptionManager optionManager)
		{
			m_optionManager = optionManager;
		}


		public void Refresh(SealedBookInfo[] sealedbookInfos)
		{
			ClearOptions();

			// A null array leaves no options after clearing.
			if (sealedbookInfos == null)
				return;

			for(int sealedBookInfoCnt = 0; sealedBookInfoCnt < sealedbookInfos.Length; sealedBookInfoCnt++)
			{
				SealedBookInfo sealedbookInfo = sealedbookInfos[sealedBookInfoCnt];

				// 기본 요구 조건 문제 없으면 true
				bool suitAllPartsCondition = true;

				// Only the first SealedBookSocketCount entries are read; with a count of zero the
				// flag stays true and the unseal option is still added.
				for(int socketCnt = 0; socketCnt < sealedbookInfo.SealedBookSocketCount; socketCnt++)
				{
					StackItemTableID stackItemTableID = sealedbookInfo.SealedBookStones[socketCnt];
					if(stackItemTableID == StackItemTableID.Invalid)
					{
						suitAllPartsCondition = false;
					}
					else
					{
						StackItemInfo stackItemInfo = StackItemTable.GetInfo(stackItemTableID);
						
						// LimitInfo is read only for stones whose LimitID is not -1.
						if( stackItemInfo.LimitID != -1)
						{
							if(stackItemInfo.LimitInfo.Type == ELimitItemType.LimitDays)
							{
								// Once game time reaches FinishDay the stone counts as expired: it
								// adds no option of its own and blocks the unseal option.
								if((Util.GetGameTimeSince()) >= stackItemInfo.LimitInfo.FinishDay)
								{																	
									suitAllPartsCondition = false;
									continue;
								}
							}
						}
																			
						
						// Maps the stone type onto socket numbering: a StackItemType value of 26
						// gives 1, and 27 gives 2.
						int addstackItemType = ( (int) stackItemInfo.StackItemType - 26) + 1;
												
						// 봉인 책에 지정된 소켓 부위 타입과 봉인석 부위 타입이 같은지?
						if(sealedbookInfo.SealedBookSocketType[socketCnt] != addstackItemType)
						{
							suitAllPartsCondition = false;
						}

						// A stone of the wrong type still adds its own option; only the unseal
						// option is withheld.
						OptionTableID optionTableID = stackItemInfo.UniqueOptionID;
						m_options.Add(m_optionManager.Add(OptionGroup.None, optionTableID));
					}

				}
				

				// 봉인석에 지정된 요구 조건에 전부 충족했을 시 해제효과 추가
				if(suitAllPartsCondition)
				{
					SealedBookTableInfo sealedBookTableInfo =  MissionTable.GetSealedBookTableInfo(sealedbookInfo.SealedBookID);
					OptionTableID optionTableID = new OptionTableID(OptionTableID.OptionCat.Item, sealedBookTableInfo.UnsealUniqueID);
					m_options.Add(m_optionManager.Add(OptionGroup.None, optionTableID));
				}
			}

		}


		void ClearOptions()
		{
			// Every handle is disposed before the list is cleared, so no option outlives a
			// refresh.
			for (int optionCnt = 0; optionCnt < m_options.Count; optionCnt++)
			{
				m_options[optionCnt].Dispose();
			}
			m_options.Clear();
		}
	}
}
