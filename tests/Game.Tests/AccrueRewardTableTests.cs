/*
 * Loads a three-tier reward table from CSV text into the static table, which is cleared before and
 * after, then checks lookups and tier steps.
 */
using System.IO;
using System.Text;
using Assets.Script.Common;
using Xunit;

public class AccrueRewardTableTests
{
	[Fact]
	public void TiersAreFoundByIdAndTheStepIsTheLastTierTheMinutesReach()
	{
		string text = "ID,Time,Type,Value\n1,10,Gold,1000\n2,30,Gem,5\n3,60,Gold,5000\n";
		AccrueRewardTable.Clear();
		AccrueRewardTable.Load(new MemoryStream(Encoding.UTF8.GetBytes(text)));

		Assert.Equal(3, AccrueRewardTable.GetTableCount());
		Assert.Equal(60, AccrueRewardTable.Get(AccrueRewardTable.GetTableCount()).m_time);
		Assert.Equal(RewardType.Gem, AccrueRewardTable.Get(2).m_type);
		Assert.Null(AccrueRewardTable.Get(4));

		// 9 minutes misses the first tier at 10, so the step is 0; 45 passes 30 but not 60, so it
		// is 2.
		Assert.Equal(0, AccrueRewardTable.GetRewardStep(9));
		Assert.Equal(2, AccrueRewardTable.GetRewardStep(45));
		Assert.Equal(3, AccrueRewardTable.GetRewardStep(600));
		AccrueRewardTable.Clear();
	}
}
