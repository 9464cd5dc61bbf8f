// Stand-in for the publisher framework's BaseContext: a StrangeIoC context that binds the
// framework's own services and signals before the game's context adds its bindings.
using strange.extensions.context.impl;
using TabTale.Publishing;
using UnityEngine;

namespace TabTale
{
	public class BaseContext : MVCSContext
	{
		public BaseContext(MonoBehaviour view) : base(view)
		{
			// One back-button service, reached through its interface and its class.
			BackButtonService backButtonService = new BackButtonService();
			injectionBinder.Bind<BackButtonService>().ToValue(backButtonService);
			injectionBinder.Bind<IBackButtonService>().ToValue(backButtonService);

			injectionBinder.Bind<IModalityManager>().To<ModalityManager>().ToSingleton();
			injectionBinder.Bind<SoundManager>().ToSingleton();
			injectionBinder.Bind<NetworkCheck>().ToSingleton();

			injectionBinder.Bind<ISocialService>().To<SocialService>().ToSingleton();
			injectionBinder.Bind<LeaderboardConfigModel>().ToSingleton();
			injectionBinder.Bind<RequestShowLeaderboardSignal>().ToSingleton();
			injectionBinder.Bind<RequestShowAchievementsSignal>().ToSingleton();
			injectionBinder.Bind<IRateUsService>().To<RateUsService>().ToSingleton();

			injectionBinder.Bind<IRewardedAds>().To<RewardedAds>().ToSingleton();
			injectionBinder.Bind<RewardedAdReadySignal>().ToSingleton();
			injectionBinder.Bind<RewardedAdResultSignal>().ToSingleton();
			commandBinder.Bind<RequestRewardedAdsSignal>().To<RequestRewardedAdsCommand>();

			injectionBinder.Bind<ILocationManager>().To<LocationManager>().ToSingleton();
			injectionBinder.Bind<LocationClosedSignal>().ToSingleton();

			injectionBinder.Bind<IBillingService>().To<BillingService>().ToSingleton();
			injectionBinder.Bind<StoreManager>().ToSingleton();
			injectionBinder.Bind<InventoryStateModel>().ToSingleton();
			injectionBinder.Bind<ItemConfigModel>().ToSingleton();
			injectionBinder.Bind<IAPConfigModel>().ToSingleton();
			injectionBinder.Bind<IAPPurchaseDoneSignal>().ToSingleton();
			injectionBinder.Bind<PurchasesRestoredSignal>().ToSingleton();
			commandBinder.Bind<RequestRestoreSignal>().To<RequestRestoreCommand>();
		}
	}
}
