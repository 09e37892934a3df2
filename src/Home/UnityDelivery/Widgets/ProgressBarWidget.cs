/*
 * Shows a row of task bars instantiated from a prefab, colours the first N as complete and the
 * rest as blocked, and can animate one bar from the complete colour to the finished colour.
 * InitTaskBars must run first. It destroys any earlier bars, disposes running tweens and creates
 * one bar per task, and the other public methods work only on those bars.
 */
using System.Collections.Generic;
using Garvotor.Fenix.UnityDelivery.Widgets;
using Garvotor.Utilities.Rx;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Fenix.Home.UnityDelivery.Widgets
{
    public class ProgressBarWidget : MonoBehaviour
    {
        [SerializeField] private Color blockedColor;
        [SerializeField] private Color completeColor;
        [SerializeField] private Color finishedColor;
        [SerializeField] private GameObject barPrefab;
        private readonly List<GameObject> bars = new List<GameObject>();
        private readonly Disposer subscriptions = new Disposer();

        public void SetBars(int filledBars)
        {
            // Example: 5 bars, filledBars 2 -> bars 0 and 1 complete, 2 to 4 blocked; filledBars 0
            // or less blocks all, 5 or more completes all.
            for (var i = 0; i < bars.Count; i++)
            {
                var image = bars[i].GetComponent<Image>();
                image.color = i < filledBars
                    ? completeColor
                    : blockedColor;
            }
        }

        private void Clean()
        {
            bars.ForEach(bar => Destroy(bar));
            bars.Clear();
            subscriptions.Dispose();
        }

        public void SetBarFlashing(int barIndex)
        {
            var barTween = GetBarColorTweener(barIndex);
            barTween.from = completeColor;
            barTween.to = finishedColor;
            // The tween's subscription is kept so that Clean can stop it when the bars are
            // rebuilt.
            var disposable = barTween.Play().Subscribe();
            subscriptions.Add(disposable);
        }

        private Package.UIColorTweener GetBarColorTweener(int index)
        {
            // An index at or past the end falls back to the last bar; e.g. index 7 with 5 bars
            // flashes bar 4.
            var bar = index >= bars.Count
                ? bars[bars.Count - 1]
                : bars[index];

            return bar.GetComponent<Package.UIColorTweener>();
        }

        public void InitTaskBars(int tasksCount)
        {
            Clean();

            for (var index = 0; index < tasksCount; index++)
            {
                // Each bar is parented under this widget's own transform.
                bars.Add(Instantiate(barPrefab, transform));
            }
        }
    }
}
