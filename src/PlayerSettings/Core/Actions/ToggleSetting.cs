namespace Garvotor.Fenix.PlayerSettings.Core.Actions
{
    /// <summary>
    /// Writes one toggle on the device; server-side toggles reach the server with SaveSettings.
    /// </summary>
    public class ToggleSetting
    {
        private readonly SettingsRepository settingsRepository;

        protected ToggleSetting()
        {
        }

        public ToggleSetting(SettingsRepository settingsRepository)
        {
            this.settingsRepository = settingsRepository;
        }

        public virtual void Execute(ToggleProperty property, bool active)
        {
            settingsRepository.Set(property, active);
        }
    }
}
