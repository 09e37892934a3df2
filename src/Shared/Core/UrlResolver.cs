/*
 * Builds service URLs: a base URL property, plus user and game bases, with game bases in plain, V3
 * and V4 forms, each optionally for a game id.
 */
namespace Garvotor.Fenix.Shared.Core{
	public interface UrlResolver{

		string BaseUrl { get; }
		string UserBaseUrl();
		string GameBaseUrl();
		string GameBaseUrl(long gameId);
		string GameV3BaseUrl();
		string GameV4BaseUrl();
		string GameV3BaseUrl(long gameId);
		string GameV4BaseUrl(long gameId);
	}
}
