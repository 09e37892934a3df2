/*
 * Plays a category character's run across the screen in either direction, using animator triggers.
 */
using System;
using Garvotor.Fenix.Shared.Core.Domain;
using UniRx;
using UnityEngine;

namespace Garvotor.Fenix.BattleMode.UnityDelivery.BattleContent
{
    public class RunningCharacter : MonoBehaviour
    {
        private const string LeftToRightTrigger = "LeftToRight";
        private const string RightToLeftTrigger = "RightToLeft";
        
        [SerializeField] private Category category;
        
        /// <summary>
        /// Nothing plays until subscribed. The stream then fires the trigger and emits after 1 s,
        /// which callers can use to wait for the run to finish.
        /// </summary>
        public IObservable<Unit> ShowLeftToRight()
        {
            return Observable.ReturnUnit()
                .Do(_ => GetComponent<Animator>().SetTrigger(LeftToRightTrigger))
                .Delay(TimeSpan.FromSeconds(1));
        }

        public IObservable<Unit> ShowRightToLeft()
        {
            return Observable.ReturnUnit()
                .Do(_ => GetComponent<Animator>().SetTrigger(RightToLeftTrigger))
                .Delay(TimeSpan.FromSeconds(1));
        }
        
        public Category Category()
        {
            return category;
        }
    }
}
