/*
 * Runs the Facebook SDK login and exposes it as an observable, and downloads a user's profile
 * picture as a texture. LogIn initialises the SDK first if needed, then asks for read permissions;
 * on a valid login it queries the Graph API for name and email. The emitter gets one
 * FacebookLoginResult and then completion. Cancellation, a login error, or any exception while
 * building the result all arrive as a cancelled result, never as OnError. FacebookLoginResult
 * combines that Graph response with the SDK's current access token and the device language.
 */
using Garvotor.HTTP;
using UnityEngine;
using Facebook.Unity;
using System;
using System.Collections.Generic;
using Garvotor.Fenix.Authentication.Core.Domain;
using Functional.Maybe;
using UniRx;

namespace Garvotor.Fenix.Authentication.Core.Infrastructure {
  public class HttpFacebookGateway : FacebookGateway {
    private const int REQUEST_TIMEOUT = 30;
    private readonly List<string> loginPermissions;

    public HttpFacebookGateway() {
      loginPermissions = new List<string> {
        "email",
        "user_friends",
        "public_profile"
      };
    }

    public IObservable<FacebookLoginResult> LogIn() {
      // A Subject does not replay, so only observers subscribed when the SDK callback fires
      // receive the result.
      var emitter = new Subject<FacebookLoginResult>();

      if (FB.IsInitialized) {
        DoLogInUsingFacebook(emitter);
      } else {
        FB.Init(
          onInitComplete: () => { DoLogInUsingFacebook(emitter); },
          onHideUnity: (isUnityShown) => { }
        );
        
      }
      return emitter;
    }

    private void DoLogInUsingFacebook(IObserver<FacebookLoginResult> emitter) {
      FB.LogInWithReadPermissions(loginPermissions, delegate(ILoginResult result) {
          RetrieveUserDetails(result, emitter);
      });
    }

    private void RetrieveUserDetails(ILoginResult loginResult, IObserver<FacebookLoginResult> emitter) {
      if (IsInvalid(loginResult)) {
        emitter.OnNext(FacebookLoginResult.CreateCancelled());
        emitter.OnCompleted();
      } else {
        // Reached only after a valid login; the Graph request asks for just the name and email
        // fields.
        FB.API("me?fields=name,email", HttpMethod.GET, (result) => { EmitUserDetails(result, emitter); });
      }
    }

    private bool IsInvalid(ILoginResult loginResult) {
      // A non-empty error string makes the login invalid even when it was not cancelled.
      return loginResult.Cancelled || !string.IsNullOrEmpty(loginResult.Error);
    }

    private void EmitUserDetails(IGraphResult result, IObserver<FacebookLoginResult> emitter) {
      FacebookLoginResult loginResult;
      try {
        loginResult = FacebookLoginResult.From(result);
      } catch (Exception) {
        loginResult = FacebookLoginResult.CreateCancelled();
      }
      emitter.OnNext(loginResult);
      emitter.OnCompleted();
    }

    public IObservable<Texture> GetProfilePicture(string facebookId) {
      // Asks the Graph picture endpoint for a 250x250 image; the request times out after
      // REQUEST_TIMEOUT seconds.
      string url = $"https://graph.facebook.com/{facebookId}/picture?width=250&height=250";
      return
        HttpBuilder
          .Get(url)
          .Send(REQUEST_TIMEOUT)
          .Select(GetTexture);
    }

    private Texture GetTexture(HttpResponse httpResponse) {
      // The 2x2 size is only a starting size; LoadImage replaces it with the dimensions of the
      // downloaded image.
      var texture = new Texture2D(2, 2);
      texture.LoadImage(httpResponse.RawBody);
      return texture;
    }
  }

  public class FacebookLoginResult {
    public readonly string accessToken;
    public readonly string userId;
    public readonly Maybe<string> email;
    public readonly string language;
    public readonly string fullName;
    /// <summary>
    /// True only for results made by CreateCancelled; the public constructor always sets it to
    /// false.
    /// </summary>
    public readonly bool cancelled;

    public FacebookLoginResult(string accessToken, string userId, Maybe<string> email, string language,
      string fullName) {
      this.accessToken = accessToken;
      this.userId = userId;
      this.email = email;
      this.language = language;
      this.fullName = fullName;
      cancelled = false;
    }

    /// <summary>
    /// The cancelled form leaves the token, ids, language and name null and the email at
    /// default(Maybe).
    /// </summary>
    private FacebookLoginResult() {
      cancelled = true;
    }

    public static FacebookLoginResult From(IGraphResult result) {
      // The token and user id come from the SDK's current access token, not from the Graph result.
      var accessToken = AccessToken.CurrentAccessToken.TokenString;
      var userId = AccessToken.CurrentAccessToken.UserId;
      var email = Maybe<string>.Nothing;
      // Email is optional: a missing key leaves Nothing. Name has no such check, so a missing
      // "name" throws, and EmitUserDetails turns that into a cancelled result.
      if (result.ResultDictionary.ContainsKey("email")) {
        email = ((string) result.ResultDictionary["email"]).ToMaybe();
      }

      var language = PreciseLocale.GetLanguageID();
      var fullName = (string) result.ResultDictionary["name"];
      return new FacebookLoginResult(accessToken, userId, email, language, fullName);
    }

    public static FacebookLoginResult CreateCancelled() {
      return new FacebookLoginResult();
    }

  }
}
