/*
 * Spins a wheel of category slots to a chosen slot and reports when the spin is over. SpinUntil
 * fixes a start and a landing angle, then passes a 0-to-1 eased tween through UpdateRouletteAngle.
 * That method rotates the transform, slows the animator and ticks as the wheel crosses slot
 * borders. On completion the chosen slot's icon and sound play, and results other than the crown
 * add a one-second pause. SlotIndex and IndexToSlot fix the slot order that the angle maths and
 * the slotIcons array both rely on. Setup must supply the SoundPlayer before any spin.
 */
using System;
using Garvotor.Fenix.ClassicMode.Presentation;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.UnityDelivery;
using Garvotor.Utilities;
using Garvotor.Utilities.Rx;
using UniRx;
using UnityEngine;

namespace Garvotor.Fenix.ClassicMode.UnityDelivery.Widgets
{
    public class Roulette : MonoBehaviour
    {
        [SerializeField] private Shared.UnityDelivery.Widgets.RouletteTicker rouletteTicker;
        [SerializeField] private AudioClip tickSound;
        [SerializeField] private AudioClip spinSound;
        [SerializeField] private AudioClip categorySound;
        [SerializeField] private AudioClip crownSound;
        /// <summary>
        /// Indexed by SlotIndex, so the array order must match Crown, Geography, Science, History,
        /// Sports, Arts, Entertainment.
        /// </summary>
        [SerializeField] private Garvotor.Fenix.UnityDelivery.Widgets.ScaleTweener[] slotIcons;
        [SerializeField] private Animator animator;

        private const float AnglesInACircumference = 360;
        private const float SpinningDuration = 5;
        private const float NumberOfRevolutions = 5;
        private const float FinalDelay = 1;

        private float initialAngle;
        private float landingAngle;

        private SoundPlayer soundPlayer;

        public IObservable<Unit> SpinUntil(RouletteSlot slot)
        {
            // Euler z is read back in the 0 to 360 range, while the landing angle is always more
            // than 1700 degrees, so the interpolated angle only ever increases.
            initialAngle = transform.localRotation.eulerAngles.z;
            landingAngle = LandingAngle(slot);
            var observable = RxTween.Make(0, 1, SpinningDuration, Easings.CubicOut)
                .Compose(UpdateRouletteAngle)
                .DoOnCompleted(() => PlaySlotAnimation(slot))
                .DoOnCompleted(() => PlaySlotSound(slot));

            // Crown results complete as soon as the wheel stops; other slots hold for FinalDelay
            // seconds first.
            if (slot != RouletteSlot.Crown)
            {
                observable = observable.Concat(Wait());
            }

            soundPlayer.Play(spinSound);
            animator.SetTrigger("spinAnimation");
            return observable;
        }

        private void PlaySlotAnimation(RouletteSlot slot)
        {
            // The icon tween is started on its own; its subscription is not tied to the spin's
            // observable.
            slotIcons[SlotIndex(slot)].Play().Subscribe();
        }

        private void PlaySlotSound(RouletteSlot slot)
        {
            soundPlayer.Play(slot == RouletteSlot.Crown ? crownSound : categorySound);
        }

        /// <summary>
        /// Example with seven slots: Science centres at 25.7 + 2 × 51.4 ≈ 128.6°, so the wheel
        /// lands between 1911.1° and 1946.1°. That is five turns plus a point within 17.5° of the
        /// centre, which stays inside the 51.4° slot.
        /// </summary>
        private float LandingAngle(RouletteSlot slot)
        {
            const float NumberOfRevolutions = 5;
            var SpinningRevolutionDegress = NumberOfRevolutions * 360;
            const float MaxSlotHorizontalAreaSize = 17.5f;
            var randomAngleWithinSlotArea = UnityEngine.Random.Range(-MaxSlotHorizontalAreaSize, MaxSlotHorizontalAreaSize);
            return SpinningRevolutionDegress + MiddleOfSlot(slot) + randomAngleWithinSlotArea;
        }

        private IObservable<Unit> UpdateRouletteAngle(IObservable<float> param)
        {
            return param
                .Do(t => animator.speed = 1 - t)
                .Select(t => initialAngle + t * (landingAngle - initialAngle))
                .Do(angle => transform.localRotation = Quaternion.Euler(0, 0, angle))
                .Select(angle => AngleToCategory(angle))
                .DistinctUntilChanged()
                .Do(_ => soundPlayer.Play(tickSound))
                .ThrottleFirst(TimeSpan.FromMilliseconds(100))
                .Do(_ => rouletteTicker.Tick())
                .AsUnitObservable();
        }

        private float MiddleOfSlot(RouletteSlot slot)
        {
            var slotCount = SlotCount();
            var angleBySlot = AnglesInACircumference / slotCount;
            var halfSlot = angleBySlot / 2f;
            var slotIndex = SlotIndex(slot);
            return halfSlot + angleBySlot * slotIndex;
        }

        private int SlotIndex(RouletteSlot slot)
        {
            switch (slot)
            {
                case RouletteSlot.Crown:
                    return 0;
                case RouletteSlot.Geography:
                    return 1;
                case RouletteSlot.Science:
                    return 2;
                case RouletteSlot.History:
                    return 3;
                case RouletteSlot.Sports:
                    return 4;
                case RouletteSlot.Arts:
                    return 5;
                case RouletteSlot.Entertainment:
                    return 6;
                default:
                    throw new ArgumentException("Invalid slot. Cannot compute slot index");
            }
        }

        /// <summary>
        /// Floors to a raw sector count and lets IndexToSlot wrap it; e.g. 1928.6° / 51.4° ≈ 37.5,
        /// floor 37, 37 mod 7 = 2, Science.
        /// </summary>
        private RouletteSlot AngleToCategory(float angle)
        {
            var angleSize = (float)AnglesInACircumference / SlotCount();
            var categoryIndex = Mathf.FloorToInt(angle / angleSize);
            return IndexToSlot(categoryIndex);
        }

        private static int SlotCount() { return Enum.GetNames(typeof(RouletteSlot)).Length; }

        /// <summary>
        /// Inverse of SlotIndex once the index is reduced modulo the slot count, so angles past a
        /// full turn map back onto the same slots.
        /// </summary>
        private RouletteSlot IndexToSlot(int categoryIndex)
        {
            switch (categoryIndex % EnumEx.Count<RouletteSlot>())
            {
                case 0:
                    return RouletteSlot.Crown;
                case 1:
                    return RouletteSlot.Geography;
                case 2:
                    return RouletteSlot.Science;
                case 3:
                    return RouletteSlot.History;
                case 4:
                    return RouletteSlot.Sports;
                case 5:
                    return RouletteSlot.Arts;
                case 6:
                    return RouletteSlot.Entertainment;
                default:
                    throw new ArgumentException("Invalid index. Cannot compute slot from index: " + categoryIndex);
            }
        }

        private static IObservable<Unit> Wait()
        {
            return Observable.Timer(TimeSpan.FromSeconds(FinalDelay)).AsUnitObservable();
        }

        internal void Setup(SoundPlayer soundPlayer)
        {
            this.soundPlayer = soundPlayer;
        }
    }
}
