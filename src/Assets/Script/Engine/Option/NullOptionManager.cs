/*
 * Option manager that stores and applies nothing: Add hands back a do-nothing handle, and
 * IsGenuine reports false.
 */
namespace Assets.Script.Engine.Option
{
	public class NullOptionManager : IOptionManager
	{
		public void HideEffect( bool hide )
		{
			// do nothing
		}
		
		public IOptionHandle Add( OptionGroup optionGroup, OptionTableID optionTableID )
		{
			return new NullOptionHandle();
		}

		public void Start( OptionGroup optionGroup )
		{
			// do nothing
		}

		public void End()
		{
			// do nothing
		}

		public bool IsGenuine
		{
			get
			{
				return false;
			}
		}
	}
}
