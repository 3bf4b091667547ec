/*
 * Sets up the application at startup. Initialize registers the logger, the error manager, the data
 * service and the video service as lazily built singletons, points the localized strings at a
 * resolver, and installs a custom app start. That app start gets the registered data service by
 * injection and picks the first screen: the video list when the service can refresh, and the login
 * screen otherwise. The static Application reference lets view models replace the registered start
 * view model later.
 */
using MvvmCross;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using LanlaTix.Core.DataAcess.LanlaTix;
using LanlaTix.Core.DataAcess.LanlaTix.Contracts;
using LanlaTix.Core.Services;
using LanlaTix.Core.ViewModels;
using System.Threading.Tasks;
using Xmf2.Commons.ErrorManagers;
using Xmf2.Commons.MvxExtends.Logs;
using Xmf2.Commons.Logs;
using Microsoft.Extensions.Logging.Abstractions;

namespace LanlaTix.Core
{
    [Preserve(AllMembers = true)]
    public class App : MvxApplication
    {
        public static App Application { get; private set; }

        private ILocalizationService _localizationService = null;

        /// <summary>
        /// Resolves the localization service on the first call and caches it, so later string reads
        /// skip the container.
        /// </summary>
        private ILocalizationService GetLocalizationService()
        {
            return _localizationService ?? (_localizationService = Mvx.IoCProvider.Resolve<ILocalizationService>());
        }

        /// <summary>
        /// Public wrapper over the protected base registration. The login view model calls it after
        /// a successful sign-in to make the video list the registered start.
        /// </summary>
        public void RegisterStart<TViewModel>() where TViewModel : IMvxViewModel
        {
            base.RegisterAppStart<TViewModel>();
        }

        public override void Initialize()
        {
            base.Initialize();

            Application = this;
            // Passes the method, not its result, so the localization service is resolved only when
            // the first string is read.
            LocalizedStrings.Initialize(GetLocalizationService);
            
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<ILogger, BaseLogger>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IErrorManager, LanlaTixErrorManager>();

            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<ILanlaTixDataService, LanlaTixDataService>();

            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IVideoService, VideoService>();

            // Registered after the data service because the app start takes that service as a
            // constructor argument.
            base.RegisterCustomAppStart<LanlaTixAppStart>();
        }
    }

    [Preserve(AllMembers = true)]
    public class LanlaTixAppStart : MvxAppStart
    {
        private readonly ILanlaTixDataService _loginService;
        public LanlaTixAppStart(
            IMvxApplication application,
            IMvxNavigationService navigationService,
            ILanlaTixDataService loginService)
            : base(application, navigationService)
        {
            _loginService = loginService;
        }

        protected override Task NavigateToFirstViewModel(object hint = null)
        {
            if (_loginService.CanRefresh())
                return NavigationService.Navigate<VideoListViewModel>();
            else
                return NavigationService.Navigate<LoginViewModel>();
        }
    }
}
