namespace Garvotor.Fenix.PlayerSettings.Core.Actions.Messages
{
    /// <summary>
    /// Outcome of saving the account; Error is meaningful only when IsSuccess is false.
    /// </summary>
    public class SaveUserAccountSettingsResult
    {
        private SaveUserAccountSettingsResult(bool isSuccess, Error error)
        {
            IsSuccess = isSuccess;
            Error = error;
        }

        public static SaveUserAccountSettingsResult Success()
        {
            return new SaveUserAccountSettingsResult(true, default(Error));
        }

        public static SaveUserAccountSettingsResult Failure(Error error)
        {
            return new SaveUserAccountSettingsResult(false, error);
        }

        public bool IsSuccess { get; }
        public Error Error { get; }
    }
}
