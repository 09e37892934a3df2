/*
 * Plays clips on a fixed pool of hidden AudioSources fed by a SoundEffectsEmmiter. A source leaves
 * the queue while its clip plays and returns after the clip's length.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace Garvotor.Fenix.Shared.UnityDelivery
{
    public class SoundPlayer
    {
        private readonly Queue<AudioSource> audioSources;

        protected SoundPlayer()
        {
            //For mocking
        }

        public SoundPlayer(int channels, SoundEffectsEmmiter soundEffectsEmmiter)
        {
            audioSources = new Queue<AudioSource>();
            for (var i = 0; i < channels; i++)
            {
                audioSources.Enqueue(CreateAudioSource());
            }
            soundEffectsEmmiter.PlaySoundEffect.Subscribe(Play);
        }

        public virtual void Play(AudioClip clip)
        {
            // When all channels are busy, the clip is dropped: with two channels, a third clip
            // started while the first two are still playing is not heard.
            if (audioSources.Count == 0)
            {
                return;
            }

            var audioSource = audioSources.Dequeue();
            audioSource.clip = clip;
            audioSource.Play();
            // The source rejoins the queue after clip.length seconds, whatever happens to playback
            // in the meantime.
            Observable.Timer(TimeSpan.FromSeconds(clip.length)).Subscribe(_ => { audioSources.Enqueue(audioSource); });
        }

        private AudioSource CreateAudioSource()
        {
            var gameObject = new GameObject("AudioSource") {hideFlags = HideFlags.HideInHierarchy};
            return gameObject.AddComponent<AudioSource>();
        }
    }
}
