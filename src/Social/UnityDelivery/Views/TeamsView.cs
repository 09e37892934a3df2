/*
 * Hosts the social module screen inside a container and switches its visibility together with this
 * object. It also offers shortcuts to the item request view and to a full-lives toast. Setup must
 * supply a translator before the toast is shown.
 */
using SocialModule.Presentation;
using SocialModule.Presentation.Tabs;
using UnityEngine;
using System;

namespace Garvotor.Fenix.Social.UnityDelivery.Views
{
    public class TeamsView : MonoBehaviour
    {
        [SerializeField]
        private RectTransform container;

        private SocialModuleLifeCycleScreen socialView;
        private Translation.Translator translator;

        private void Awake()
        {
            // The screen is created once here and reused. Hide runs straight away, so the view
            // starts inactive and the screen is told it is invisible.
            socialView = SocialModule.Presentation.SocialModule.AddToParent(container);
            Hide();
        }

        public void Setup(Translation.Translator translator)
        {
            this.translator = translator;
        }

        public virtual void Show()
        {
            socialView.OnVisible("dashboard");
            gameObject.SetActive(true);
        }

        public virtual void Hide()
        {
            socialView.OnInvisible();
            gameObject.SetActive(false);
        }

        public void ShowItemRequestTab()
        {
            socialView.GetComponent<SocialModuleTabsScreenController>()
                      .ShowItemRequestView(null);
        }

        public void ShowFullLivesToast()
        {
            string message = translator.Translate("TID_full_lives");
            // The toast lasts two seconds and is parented to the same container as the social
            // screen.
            Toast.Create(message, TimeSpan.FromSeconds(2), container).Show();
        }
    }
}
