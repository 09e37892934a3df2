/*
 * Player settings error codes: an existing username or an unexpected error.
 */
namespace Garvotor.Fenix.PlayerSettings.Core.Actions.Messages{
	public enum Error
	{
		EXISTING_USERNAME,
		UNEXPECTED_ERROR
	}
}
