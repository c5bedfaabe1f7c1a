/*
 * Keeps at most one item option for the royal rank. Each Refresh disposes the previous handle,
 * then looks up the rank's table info and adds its option through the shared option manager.
 */
using Assets.Script.Engine.Option;
using ServerLibrary.Packets;
using UnityEngine;


namespace Assets.Script.Engine
{
	public class RoyalRankOptionManager
	{
		private readonly IOptionManager						m_optionManager;
		private			 IOptionHandle						m_option;

		public RoyalRankOptionManager(IOptionManager optionManager)
		{
			m_optionManager = optionManager;
		}


		public void Refresh(int royalRankLevel)
		{
			ClearOptions();

			// Ranks below 2 grant nothing, so after clearing the method stops here.
			if (royalRankLevel < 2)
				return;

			// RoyalRank 적용
			int revRoyalRankLevel = (royalRankLevel);
			RoyalRankInfo royalRankOpt = MissionTable.GetRoyalRankInfo(revRoyalRankLevel);
			if(royalRankOpt == null)
				return;

			OptionTableID opt = new OptionTableID(OptionTableID.OptionCat.Item, royalRankOpt.OptionID);
			m_option = m_optionManager.Add(OptionGroup.None, opt);
		}


		void ClearOptions()
		{
			if (m_option == null)
				return;

			m_option.Dispose();
		}
	}
}
