using System;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Factories;
using UniRx;
using UnityEngine;

namespace Garvotor.Fenix.Shared.UnityDelivery.Widgets
{
    /// <summary>
    /// Gives the picture for a player: the Facebook one when the player shares it, the default
    /// avatar otherwise or when it cannot be fetched.
    /// </summary>
    public class AvatarWidget : MonoBehaviour
    {
        [SerializeField] private Texture defaultAvatar;
        [SerializeField] private Texture unassignedClassicAvatar;
        [SerializeField] private Texture unassignedStreaksAvatar;
        [SerializeField] private Texture unassignedBattleAvatar;

        public IObservable<Texture> GetAvatar(UserProfile profile)
        {
            if (!profile.IsFromFacebook || !profile.ShowFacebookPicture)
                return Observable.Return(defaultAvatar);

            return InfrastructureFactory.FacebookImageRepository().Get(profile.FacebookId)
                .Catch<Texture, Exception>(_ => Observable.Return(defaultAvatar));
        }

        /// <summary>
        /// The picture for an opponent not yet assigned, which differs by game mode.
        /// </summary>
        public IObservable<Texture> GetUnassignedAvatar(GameMode gameMode)
        {
            switch (gameMode)
            {
                case GameMode.STREAKS:
                    return Observable.Return(unassignedStreaksAvatar);
                case GameMode.BATTLE:
                    return Observable.Return(unassignedBattleAvatar);
                default:
                    return Observable.Return(unassignedClassicAvatar);
            }
        }
    }
}
