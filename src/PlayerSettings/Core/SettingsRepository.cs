/*
 * Local on/off settings keyed by ToggleProperty, written with Set and read back with Get.
 */
namespace Garvotor.Fenix.PlayerSettings.Core{
	
	public enum ToggleProperty
	{
		Sound,
		NotificationSound,
		MailNews,
		ShowMyFacebookName,
		ShowMyFacebookPicture
	}	
	
	public interface SettingsRepository
	{
		void Set(ToggleProperty property, bool active);
		bool Get(ToggleProperty property);
	}
}
