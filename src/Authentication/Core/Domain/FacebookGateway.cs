/*
 * Declares a Facebook login that emits a FacebookLoginResult, and a fetch of a profile picture as
 * a Unity Texture by Facebook id.
 */
using Garvotor.Fenix.Authentication.Core.Infrastructure;
using UniRx;
using UnityEngine;

namespace Garvotor.Fenix.Authentication.Core.Domain
{
	public interface FacebookGateway
	{
		IObservable<FacebookLoginResult> LogIn();
		IObservable<Texture> GetProfilePicture(string facebookId);
	}
}
