/*
 * Holds the dependencies shared by progress widget presenters and builds a new presenter for each
 * widget. Each call supplies the widget, a parent Disposer and a loader view. The stored action
 * objects are passed on as they are, and the presenter wraps them into delegates itself.
 * Presenters from the same factory share the same modal holders, services and metrics instances.
 */
using Garvotor.Fenix.AppRater;
using Garvotor.Fenix.AppSettings.Core.Domain.Services;
using Garvotor.Fenix.Home.Presentation.Navigation;
using Garvotor.Fenix.Inventory.Core.Actions;
using Garvotor.Fenix.Inventory.Core.Domain;
using Garvotor.Fenix.Loader.UnityDelivery;
using Garvotor.Fenix.Progress.Core.Actions;
using Garvotor.Fenix.Progress.Infrastructure;
using Garvotor.Fenix.Progress.UnityDelivery.Modals;
using Garvotor.Fenix.Shared.Core.Service;
using Garvotor.Fenix.Shared.Infrastructure;
using Garvotor.Fenix.Shared.UnityDelivery.Ads;
using Garvotor.Fenix.Tutorial.Presentation.Events;
using Garvotor.Utilities.Rx;

namespace Garvotor.Fenix.Progress.Presentation
{
	public class ProgressWidgetPresenterFactory
	{
		private readonly RetrieveUserProgress retrieveUserProgress;
		private readonly BannerService bannerService;
		private readonly ImageProvider collectionImageProvider;
		private readonly LazyInit<ProgressCharacterModal> characterModal;
		private readonly LazyInit<ProgressCongratulationsModal> congratulationsModal;
		private readonly ProgressPresenterService progressPresenterService;
		private readonly AdvanceStage advanceStage;
		private readonly AddCurrency addCurrency;
		private readonly AppSettingsService appSettingsService;
		private readonly InventoryService inventoryService;
		private readonly SynchronizeInventory synchronizeInventory;
		private readonly Metrics metrics;
		private readonly TutorialEventPublisher tutorialEventPublisher;
		private readonly FenixAppRater appRater;
		private readonly FeatureChecker featureChecker;
		private readonly HomeNavigator homeNavigator;

		/// <summary>
		/// Leaves every field null, so Create would then pass nulls to the presenter.
		/// </summary>
		public ProgressWidgetPresenterFactory()
		{
		}

		public ProgressWidgetPresenterFactory(RetrieveUserProgress retrieveUserProgressAction,
			BannerService bannerService,
			ImageProvider collectionImageProvider,
			LazyInit<ProgressCharacterModal> characterModal,
			LazyInit<ProgressCongratulationsModal> congratulationsModal,
			ProgressPresenterService progressPresenterService,
			Metrics metrics,
			AdvanceStage advanceStage,
			AddCurrency addCurrency,
			AppSettingsService appSettingsService,
			InventoryService inventoryService,
			TutorialEventPublisher tutorialEventPublisher,
			SynchronizeInventory synchronizeInventory,
			FenixAppRater appRater,
			FeatureChecker featureChecker,
			HomeNavigator homeNavigator)
		{
			retrieveUserProgress = retrieveUserProgressAction;
			this.bannerService = bannerService;
			this.collectionImageProvider = collectionImageProvider;
			this.characterModal = characterModal;
			this.congratulationsModal = congratulationsModal;
			this.progressPresenterService = progressPresenterService;
			this.metrics = metrics;
			this.advanceStage = advanceStage;
			this.addCurrency = addCurrency;
			this.appSettingsService = appSettingsService;
			this.inventoryService = inventoryService;
			this.tutorialEventPublisher = tutorialEventPublisher;
			this.synchronizeInventory = synchronizeInventory;
			this.appRater = appRater;
			this.featureChecker = featureChecker;
			this.homeNavigator = homeNavigator;
		}

		/// <summary>
		/// The parent Disposer becomes the presenter's subscription store, so Present's
		/// subscription is released with it. The loader view is the one shown while progress is
		/// fetched or a stage advances. The arguments follow the presenter constructor's parameter
		/// order, which differs from this factory's own parameter order.
		/// </summary>
		public virtual ProgressWidgetPresenter Create(ProgressWidget progressView, Disposer parentSubscriptions, LoaderView loader)
		{
			return new ProgressWidgetPresenter(
				progressView,
				collectionImageProvider,
				characterModal,
				congratulationsModal,
				progressPresenterService,
				bannerService,
				advanceStage,
				retrieveUserProgress,
				addCurrency,
				metrics,
				parentSubscriptions,
				appSettingsService,
				inventoryService,
				synchronizeInventory,
				tutorialEventPublisher,
				appRater,
				featureChecker,
				homeNavigator,
				loader);
		}
	}
}
