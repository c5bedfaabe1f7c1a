/*
 * Option handle whose Dispose does nothing; NullOptionManager.Add returns it.
 */
namespace Assets.Script.Engine.Option
{
	public class NullOptionHandle : IOptionHandle
	{
		public void Dispose()
		{
			// do nothing
		}
	}
}
