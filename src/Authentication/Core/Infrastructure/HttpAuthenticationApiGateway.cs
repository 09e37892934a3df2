/*
 * Sends the app's account calls as HTTP POST or DELETE through the injected HttpGateway and turns
 * the responses into domain results. The calls cover device registration, email sign-up and login,
 * token refresh, Facebook login, link and unlink, password reset and logout. Every call that
 * carries device data builds it with RegisterDeviceRequest from the installation id read once in
 * the constructor, so all requests from one instance report the same id. Email registration, email
 * login, refresh and social login pass the raw HttpResponse through SaveSession with the shared
 * SessionStore before the body is parsed. Status 400 is mapped per call to a LoginError, to
 * InvalidSession or to a "recently reset" result, and several user-scoped calls end with
 * RethrowInvalidSession.
 */
using System;
using Garvotor.Fenix.Authentication.Core.Actions.Messages;
using Garvotor.Fenix.Authentication.Core.Domain;
using Garvotor.Fenix.Authentication.Core.Errors;
using Garvotor.Fenix.Authentication.Core.Infrastructure.Request;
using Garvotor.Fenix.Authentication.Core.Infrastructure.Response;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Service;
using Garvotor.HTTP;
using Garvotor.Utils.UniqueId;
using Functional.Maybe;
using Newtonsoft.Json.Linq;
using UniRx;

namespace Garvotor.Fenix.Authentication.Core.Infrastructure {
  public class HttpAuthenticationApiGateway : AuthenticationGateway {
    private readonly SessionStore sessionStore;
    private readonly FeatureChecker featureChecker;
    private readonly PlayerDetails playerDetails;
    private readonly UrlResolver resolver;
    private readonly HttpGateway httpGateway;
    /// <summary>
    /// HTTP 400, the only status code this class matches on when it turns an HTTP error into a
    /// domain error or result.
    /// </summary>
    private const int BadRequestCode = 400;

    public HttpAuthenticationApiGateway(UrlResolver resolver, UniqueIdProvider uniqueIdProvider,
      HttpGateway httpGateway, PlayerDetails playerDetails, SessionStore sessionStore, FeatureChecker featureChecker) {
      this.resolver = resolver;
      this.httpGateway = httpGateway;
      this.playerDetails = playerDetails;
      this.sessionStore = sessionStore;
      this.featureChecker = featureChecker;

      // Read once at construction, so every device payload this instance builds carries the same
      // installation id.
      InstallationId = uniqueIdProvider.Get();
    }

    private string InstallationId { get; set; }

    public IObservable<Unit> RegisterDevice(string pushNotificationsId) {
      var url = resolver.UserBaseUrl() + "/devices";

      // ToMaybe turns a null push id into Nothing; RegisterDeviceRequest then stores null, and the
      // JSON omits notification_id.
      var deviceRequest = RegisterDeviceRequest(InstallationId, pushNotificationsId.ToMaybe());
      return httpGateway
        .Post(url, deviceRequest)
        .AsUnitObservable()
        .RethrowInvalidSession();
    }

    public IObservable<RegisteredUserDetail> RegisterEmailUser(string email,
      Maybe<string> pushNotificationsId) {
      // Versioned endpoint: FenixBaseUrl puts "/v4/" between BaseUrl and the suffix.
      // RegisterDevice, CheckSocialAccount, SocialLink, SocialUnlink and LogOut use UserBaseUrl
      // instead.
      var url = FenixBaseUrl("/users");
      var deviceRequest = RegisterDeviceRequest(InstallationId, pushNotificationsId);
      var request = new RegisterEmailRequest {
        email = email,
        deviceRequest = deviceRequest
      };

      // SaveSession sits before deserialization, so it receives the HttpResponse itself rather
      // than the parsed user detail.
      var response = httpGateway
        .Post(url, request)
        .SaveSession(sessionStore);

      return response
        .Select(httpResponse => RegisterUserResponse.Deserialize(httpResponse.Body))
        .Select(registerUserResponse => registerUserResponse.GetRegisteredDetail());
    }


    public IObservable<LoginDetail> LogInWithEmail(string email, string password, Maybe<string> pushNotificationsId) {
      var url = FenixBaseUrl("/login");
      var deviceRequest = RegisterDeviceRequest(InstallationId, pushNotificationsId);

      var loginRequest = new LoginRequest {
        email = email,
        password = password == string.Empty ? null : password,
        deviceRequest = deviceRequest
      };
      var httpResponse = httpGateway.Post(url, loginRequest);

      return httpResponse
        .SaveSession(sessionStore)
        .Select(response => LoginResponse.Deserialize(response.Body))
        .Do(loginResponse => {
          // Runs only after a response has been deserialized, and records on PlayerDetails whether
          // the account has a password before the login detail is mapped.
          playerDetails.SetHasPassword(loginResponse.HasPasword);
        })
        .Select(loginResponse => loginResponse.GetLoginDetail())
        .RethrowHttpError(BadRequestCode, MakeLoginError);
    }

    public IObservable<Unit> RefreshToken(string username, Maybe<string> pushNotificationsId) {
      var url = FenixBaseUrl("/login");
      var deviceRequest = RegisterDeviceRequest(InstallationId, pushNotificationsId);

      // Uses the same /login endpoint but with username and no password. Email stays null yet is
      // still written as "email": null, because that field has no NullValueHandling.Ignore.
      var loginRequest = new LoginRequest {
        username = username,
        deviceRequest = deviceRequest
      };
      
      var httpResponse = httpGateway.Post(url, loginRequest);

      return httpResponse
        .SaveSession(sessionStore)
        .RethrowHttpError<HttpResponse, InvalidSession>(BadRequestCode, error => new InvalidSession())
        .AsUnitObservable();
    }

    public IObservable<SocialLoginResult> DoSocialLogin(Maybe<string> email, string facebookUserId, string language,
      string facebookToken, Maybe<string> pushNotificationsId) {
      var url = FenixBaseUrl("/social-login");
      // A Nothing email is unwrapped to null, so FacebookLoginRequest omits the "email" field.
      var emailValue = email.HasValue ? email.Value : null;
      var request = new FacebookLoginRequest(emailValue, facebookUserId, language, facebookToken,
        RegisterDeviceRequest(InstallationId, pushNotificationsId));

      var response = httpGateway.Post(url, request);

      return response
        .SaveSession(sessionStore)
        .Select(httpResponse => RegisterUserResponse.Deserialize(httpResponse.Body))
        .Do(registerResponse => { playerDetails.SetHasPassword(registerResponse.HasPassword); })
        .Select(registerResponse => new SocialLoginResult(registerResponse.Id, registerResponse.Email,
          registerResponse.Username, registerResponse.IsNewUser));
    }

    public IObservable<ResetPasswordResult> ResetPassword(string email) {
      // Uses the bare BaseUrl without the "/v4/" prefix, and a hand-built JObject body carrying
      // the device's language id.
      var url = resolver.BaseUrl + "/reset-password";

      var request = new JObject(
        new JProperty("email", email),
        new JProperty("language", PreciseLocale.GetLanguageID()));
      return httpGateway.Post(url, request)
        .Select(response => ResetPasswordResult.Success())
        .CatchHttpError(BadRequestCode, _ => RecentlyResetedPassword())
        .RethrowInvalidSession();
    }

    private static IObservable<ResetPasswordResult> RecentlyResetedPassword() {
      return Observable.Return(ResetPasswordResult.RecentlyReseted());
    }

    public IObservable<Maybe<string>> CheckSocialAccount(string socialId, string network, string accessToken) {
      var url = resolver.UserBaseUrl() + "/check-social-account";
      var request = new CheckSocialAccountRequest(socialId, network, accessToken);

      return httpGateway.Post(url, request)
        .Select(response => CheckSocialAccountResponse.Deserialize(response.Body))
        .Select(socialAccount => socialAccount.Email.ToMaybe())
        .RethrowInvalidSession();
    }


    public IObservable<SocialLinkResult> SocialLink(SocialAccountLinkInfo socialInfo, Maybe<string> pushNotificationsId) {
      var url = resolver.UserBaseUrl() + "/link";
      var userDevice = RegisterDeviceRequest(InstallationId, pushNotificationsId);
      // The network is fixed to "facebook", the same value SocialUnlink sends in its query string.
      var request = new LinkAccountRequest(userDevice, socialInfo.SocialId, socialInfo.AccessToken, "facebook");

      return httpGateway.Post(url, request)
        .Select(response => LinkResponse.Deserialize(response.Body))
        .Select(linkResponse => new SocialLinkResult(linkResponse.id, linkResponse.email, linkResponse.userName))
        .RethrowInvalidSession();
    }

    public IObservable<Unit> SocialUnlink() {
      // Unlinking is a DELETE with the network in the query string and no body.
      var url = resolver.UserBaseUrl() + "/link?network=facebook";
      var responses = httpGateway.Delete(url);

      return responses
        .RethrowInvalidSession()
        .AsUnitObservable();
    }

    public IObservable<Unit> LogOut(Maybe<string> pushNotificationsId) {
      // Posts the same device payload as RegisterDevice and discards the response; no
      // invalid-session mapping is applied here.
      var url = resolver.UserBaseUrl() + "/logout";
      var deviceRequest = RegisterDeviceRequest(InstallationId, pushNotificationsId);
      return httpGateway
        .Post(url, deviceRequest)
        .AsUnitObservable();
    }

    /// <summary>
    /// Only the installation and notification ids vary; account type, courier service and device
    /// are fixed strings. A Nothing push id becomes null through OrElseDefault.
    /// </summary>
    private static RegisterDeviceRequest RegisterDeviceRequest(string installationId, Maybe<string> pushNotificationsId) {
      return new RegisterDeviceRequest {
        accountType = "FENIX",
        courierServiceType = "GCM",
        device = "ANDROID",
        installationId = installationId,
        notificationId = pushNotificationsId.OrElseDefault()
      };
    }

    /// <summary>
    /// Read directly from PlayerDetails; no request is made.
    /// </summary>
    public Maybe<long> CurrentUserId() {
      return playerDetails.GetId();
    }

    /// <summary>
    /// Parses the body of a 400 response as a LoginErrorResponse and extracts its LoginError.
    /// </summary>
    private static LoginError MakeLoginError(HttpError error) {
      return LoginErrorResponse.Deserialize(error.Body).GetLoginError();
    }
    
    /// <summary>
    /// Example: FenixBaseUrl("/login") returns resolver.BaseUrl, then "/v4/", then "/login"; the
    /// suffix is appended exactly as given.
    /// </summary>
    private string FenixBaseUrl(string suffix) {
      const string apiVersion = "/v4/";

      return resolver.BaseUrl + apiVersion + suffix;
    }
  }
}
