/*
 * Caches Facebook profile pictures in memory, keyed by Facebook id. On a hit, Get returns the
 * cached texture at once. On a miss, it returns the gateway download, which stores each emitted
 * texture before passing it on.
 */
using Garvotor.Collections;
using Garvotor.Fenix.Authentication.Core.Domain;
using Functional.Maybe;
using UniRx;
using UnityEngine;

namespace Garvotor.Fenix.Shared.Infrastructure
{
    public class FacebookImageRepository
    {
        private readonly Map<string, Texture> texturesById = Map.Of<string, Texture>();

        private readonly FacebookGateway facebookGateway;

        public FacebookImageRepository(FacebookGateway facebookGateway)
        {
            this.facebookGateway = facebookGateway;
        }

        public IObservable<Texture> Get(string facebookId)
        {
            return texturesById.Get(facebookId)
                .Select(Observable.Return)
                .OrElse(() => facebookGateway.GetProfilePicture(facebookId)
                    .Do(texture => CacheTexture(facebookId, texture)));
        }

        private void CacheTexture(string facebookId, Texture texture)
        {
            texturesById[facebookId] = texture;
        }
    }
}
