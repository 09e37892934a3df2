/*
 * A reward popup telling the player how many lives they received from item-request contributions,
 * with the presenter and factory that build its text. Show keeps at most one live popup per item
 * id. Contributions for an item that already has a popup are added to that popup's running total
 * instead of opening another. The presenter turns the total into a singular or plural translated
 * message. ItemRequestRewardPresenterFactory.Configure must be called before any popup wakes,
 * because Awake asks the factory for a presenter. Destroying a popup removes it from the static
 * registry, so the next Show for that item opens a fresh popup.
 */
using System.Collections.Generic;
using System.Linq;
using Crackme.Core.Utils.Extensions;
using Functional.Maybe;
using ItemRequests.Presentation.Model;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace SocialModule.Presentation.Popups
{
    public class ItemRequestRewardPopup : MonoBehaviour, ItemRequestRewardView
    {
        /// <summary>
        /// Stays Nothing until the first popup is created. After that it holds the same list, which
        /// shrinks as popups are destroyed.
        /// </summary>
        private static Maybe<List<ItemRequestRewardPopup>> instances = Maybe<List<ItemRequestRewardPopup>>.Nothing;
        
        public Text DescriptionText;
        public Button OkButton;
        public Button CloseButton;
        
        private ItemRequestRewardPresenter presenter;

        /// <summary>
        /// Sum of the lives confirmed by the distinct contributions shown in this popup.
        /// </summary>
        private int amountConfirmedAcummulator;

        /// <summary>
        /// Set by Bind; Show compares it with a new contribution's ItemId to decide whether to
        /// merge.
        /// </summary>
        private string itemId;

        private readonly CompositeDisposable disposables = new CompositeDisposable();

        /// <summary>
        /// Used to ignore a contribution that has already been counted, according to the set's
        /// equality for ItemRequestContributionView.
        /// </summary>
        private readonly HashSet<ItemRequestContributionView>
            contributions = new HashSet<ItemRequestContributionView>();

        /// <summary>
        /// Ok and Close both destroy the popup. The click subscription is disposed in OnDestroy.
        /// </summary>
        private void Awake()
        {
            presenter = ItemRequestRewardPresenterFactory.Provide(this);

            disposables.Add(Observable
                .Merge(
                    OkButton.OnClickAsObservable(),
                    CloseButton.OnClickAsObservable())
                .Subscribe(_ => Kill()));
        }

        /// <summary>
        /// The lookup uses the first registered popup whose itemId matches the contribution's
        /// ItemId. With no match, or an empty registry, a new popup is built under parent.
        /// </summary>
        public static void Show(Transform parent, ItemRequestContributionView contribution, int amountConfirmed)
        {
            instances
                .SelectMaybe(popups =>
                    popups.FirstOrDefault(
                        popup => popup.itemId.Equals(contribution.ItemId)).ToMaybe())
                .SelectOrElse(popup => popup.Merge(contribution, amountConfirmed),
                    () => InstantiatePopup(parent, contribution, amountConfirmed));
        }

        private static ItemRequestRewardPopup InstantiatePopup(Transform parent,
            ItemRequestContributionView contribution, int amountConfirmed)
        {
            // The prefab is loaded from Resources on every creation.
            var gameObject = Object.Instantiate(Resources.Load("ItemRequestClaimPopup")) as GameObject;
            var controller = gameObject.GetComponent<ItemRequestRewardPopup>();

            // Passing true keeps the world position while reparenting. ScaleOne and Stretch then
            // fit it to the parent.
            controller.transform.SetParent(parent, true);
            gameObject.ScaleOne();
            gameObject.Stretch();
            // Activation comes before Bind, so Awake has already created the presenter that Bind
            // updates.
            controller.gameObject.SetActive(true);

            controller.Bind(contribution, amountConfirmed);
            AppendToInstances(controller);

            return controller;
        }

        private static void AppendToInstances(ItemRequestRewardPopup controller)
        {
            // Adds the popup to the existing list, or creates the list with this popup as its
            // first entry.
            instances.Do(list => list.Add(controller))
                .DoWhenAbsent(() =>
                {
                    var list = new List<ItemRequestRewardPopup> {controller};
                    instances = list.ToMaybe();
                });
        }

        /// <summary>
        /// Starts the total at this contribution's amount and records the item id used for later
        /// merges.
        /// </summary>
        private void Bind(ItemRequestContributionView contribution, int amountConfirmed)
        {
            contributions.Add(contribution);
            itemId = contribution.ItemId;
            amountConfirmedAcummulator = amountConfirmed;
            presenter.Update(amountConfirmedAcummulator);
        }

        /// <summary>
        /// A contribution that is already in the set leaves the total unchanged. Example: Show with
        /// 2 lives and then another contribution with 3 gives a total of 5, while showing the
        /// second contribution again still shows 5.
        /// </summary>
        private ItemRequestRewardPopup Merge(ItemRequestContributionView contribution, int amountConfirmed)
        {
            if (contributions.Add(contribution))
            {
                amountConfirmedAcummulator += amountConfirmed;
                presenter.Update(amountConfirmedAcummulator);
            }

            return this;
        }

        public void SetDescription(string message)
        {
            DescriptionText.text = message;
        }

        /// <summary>
        /// Removing the popup from the registry stops later Show calls from merging into a
        /// destroyed object.
        /// </summary>
        private void OnDestroy()
        {
            if (!disposables.IsDisposed)
            {
                disposables.Dispose();
            }
            instances.Do(list => list.Remove(this));
        }

        private void Kill()
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Formats the reward message for a view from the number of lives received.
    /// </summary>
    public class ItemRequestRewardPresenter
    {
        private const string TidClanLifeNumberReceived = "TID_clan_life_number_received";

        private readonly ItemRequestRewardView view;
        private readonly Garvotor.Translation.Translator translator;

        public ItemRequestRewardPresenter(ItemRequestRewardView view, Garvotor.Translation.Translator translator)
        {
            this.view = view;
            this.translator = translator;
        }
        
        public void Update(int amountConfirmed)
        {
            // The count is passed so the translator can choose the singular or plural form of the
            // same key.
            var description = translator.TranslateSingularOrPlural(TidClanLifeNumberReceived, amountConfirmed);

            view.SetDescription(description);
        }
    }

    /// <summary>
    /// Holds a translator set once by Configure and uses it to build one presenter per view.
    /// </summary>
    public class ItemRequestRewardPresenterFactory
    {
        private Garvotor.Translation.Translator translator;
        private static ItemRequestRewardPresenterFactory instance;

        public static void Configure(Garvotor.Translation.Translator translator)
        {
            instance = new ItemRequestRewardPresenterFactory
            {
                translator = translator
            };
        }

        /// <summary>
        /// Calling this before Configure dereferences a null instance.
        /// </summary>
        public static ItemRequestRewardPresenter Provide(ItemRequestRewardView view)
        {
            return new ItemRequestRewardPresenter(view, instance.translator);
        }
    }
}
