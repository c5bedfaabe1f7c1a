/*
 * Holds a character's name, ranking, gacha data and network ID as public fields, all set together
 * by the single constructor.
 */
using ServerLibrary.Packets;

public class CharacterResultInfo
{
		public string Name;
		public int Ranking;
		public GachaData GachaInfo;
		public NetID NetID;

		public CharacterResultInfo(string name,
		                           int ranking,
		                           GachaData gachaData,
		                          NetID netId
		)
		{
				Name = name;
				Ranking = ranking;
GachaInfo = gachaData;
NetID = netId;
		}
}
