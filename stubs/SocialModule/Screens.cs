// Stand-in for the social module library (teams, chat, ranking, item requests): only the members this game calls.
// Its screen and toasts: no backend here, so the screen holds only the item request tab once the game shows it.
using System;
using UnityEngine;

namespace SocialModule.Presentation
{
    public class SocialModuleLifeCycleScreen : MonoBehaviour
    {
        public string VisibleSection { get; private set; }

        public void OnVisible(string section)
        {
            VisibleSection = section;
        }

        public void OnInvisible()
        {
            VisibleSection = null;
        }
    }
}

namespace SocialModule.Presentation.Tabs
{
    /// <summary>The item request tab: a button asking the team for the item the game names; once asked, the item shows.</summary>
    public class SocialModuleTabsScreenController : MonoBehaviour
    {
        public void ShowItemRequestView(Action onShown)
        {
            if (transform.Find("ItemRequestView") == null)
            {
                var view = new GameObject("ItemRequestView");
                view.transform.SetParent(transform, false);
                var requested = view.AddComponent<UnityEngine.UI.Text>();
                var button = new GameObject("requestButton");
                button.transform.SetParent(view.transform, false);
                button.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
                    SocialModule.RequestItem(itemId => requested.text = itemId));
            }
            onShown?.Invoke();
        }
    }

    /// <summary>A short message shown as a text object under the parent for the given time.</summary>
    public class Toast
    {
        private readonly string message;
        private readonly TimeSpan duration;
        private readonly Transform parent;

        private Toast(string message, TimeSpan duration, Transform parent)
        {
            this.message = message;
            this.duration = duration;
            this.parent = parent;
        }

        public static Toast Create(string message, TimeSpan duration, Transform parent)
        {
            return new Toast(message, duration, parent);
        }

        public void Show()
        {
            var toast = new GameObject("Toast");
            toast.transform.SetParent(parent, false);
            toast.AddComponent<UnityEngine.UI.Text>().text = message;
            UnityEngine.Object.Destroy(toast, (float) duration.TotalSeconds);
        }
    }
}

namespace ItemRequests.Presentation.Model
{
    public interface ItemRequestRewardView
    {
        void SetDescription(string message);
    }
}
