/*
 * Fixed-name page whose OnOpen does nothing when the menu shows it.
 */
namespace Garvotor.Fenix.DevelopmentTools.DebugMenu.Pages
{
	public class GeneralPage : DebugPage
	{
		public override string PageName { get { return "General"; } }
		public override void OnOpen()
		{
		}
	}
}
