/*
 * Lazily builds and caches one shared instance each of the sound, tutorial and friend-invitation
 * services, so every caller gets the same object after the first call. Each accessor creates its
 * object on first use and keeps it in a static field. SoundPlayer() builds the shared emitter
 * through SoundEffectsEmmiter(), so both accessors hand out the same emitter. The default button
 * click clip is loaded from Resources only when it is first asked for.
 */
using Garvotor.Fenix.Friends.Core.Domain;
using Garvotor.Fenix.Friends.Infrastructure;
using Garvotor.Fenix.Tutorial;
using Garvotor.Fenix.Tutorial.Domain;
using UnityEngine;

namespace Garvotor.Fenix.Shared.UnityDelivery
{
    public static class UnityInfrastructureFactory
    {
        private static SoundEffectsEmmiter soundEffectsEmmiter;
        private static SoundPlayer soundPlayer;
        private static TutorialRepository tutorialRepository;
        private static AudioClip defaultButtonClickSound;
        private static FriendInvitationRepository friendInvitationRepository;

        public static SoundEffectsEmmiter SoundEffectsEmmiter()
        {
            return soundEffectsEmmiter ?? (soundEffectsEmmiter = new SoundEffectsEmmiter());
        }

        public static SoundPlayer SoundPlayer()
        {
            return soundPlayer ?? (soundPlayer = new SoundPlayer(8, SoundEffectsEmmiter()));
        }

        public static AudioClip DefaultButtonClickSound()
        {
            // The UnityEngine.Object bool conversion is false both for null and for a destroyed
            // clip, so either case falls through and the clip is loaded again.
            if (defaultButtonClickSound)
                return defaultButtonClickSound;
            
            defaultButtonClickSound = Resources.Load<AudioClip>("Sounds/Button");
            return defaultButtonClickSound;
        }

        public static TutorialRepository TutorialRepository()
        {
            return tutorialRepository ?? (tutorialRepository = new UnityTutorialRepository());
        }

        public static FriendInvitationRepository UnityFriendInvitationRepository()
        {
            return friendInvitationRepository ?? (friendInvitationRepository = new UnityFriendInvitationRepository());
        }
    }
}
