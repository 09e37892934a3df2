namespace SocialModule.Presentation.Popups
{
    /// <summary>
    /// Popup telling how many lives the team's contributions gave.
    /// </summary>
    public interface ItemRequestRewardView
    {
        void SetDescription(string message);
    }
}
