/*
 * Empty IBuffAutomata implementation whose update calls do nothing, for creatures without
 * automatic option buffs.
 */
namespace Assets.Script.Engine
{
	public class NoBuffAutomata : IBuffAutomata
	{
		public NoBuffAutomata()
		{
		}

		public void Update()
		{
		}

		public void UpdateHpThresholdBuff(int damage = 0)
		{
		}
	}
}
