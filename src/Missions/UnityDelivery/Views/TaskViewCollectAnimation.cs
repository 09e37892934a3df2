/*
 * Relays the end of the collect animation: OnAnimationFinish raises OnCollectAnimationFinish,
 * which TaskView exposes as OnClaimRewardAnimationFinish.
 */
using System;
using UnityEngine;

namespace Garvotor.Fenix.Missions.UnityDelivery.Views
{
    public class TaskViewCollectAnimation : MonoBehaviour
    {
        public event Action OnCollectAnimationFinish;

        public void OnAnimationFinish()
        {
            OnCollectAnimationFinish();
        }
    }
}
