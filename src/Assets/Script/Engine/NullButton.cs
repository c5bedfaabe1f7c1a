/*
 * Do-nothing action button: every input handler is empty.
 */
namespace Assets.Script.Engine
{
	public class NullButton : IActionButton
	{
		public void Update()
		{
		}

		public void OnButtonDown()
		{
		}

		public void OnButtonUp()
		{
		}

		public void OnButtonDoubleClick()
		{
		}
	}
}
