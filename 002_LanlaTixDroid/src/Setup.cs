/*
 * Configures MvvmCross for the Android app. It picks the view presenter, adds custom binding
 * target names, registers platform services in the IoC container, loads value converters and
 * supplies the logger provider and factory from LanlaTixSerilog. MvvmCross calls these overrides
 * during startup, and InitializeFirstChance runs before InitializeSecondary. As a result,
 * localization and the HTTP handler factory are registered ahead of the dialog, web view and
 * version services.
 */
using Android.Runtime;
using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;
using Lansario.FiftyShadesOf;
using FFImageLoading;
using FFImageLoading.Views;
using Microsoft.Extensions.Logging;
using MvvmCross;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Converters;
using MvvmCross.IoC;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.ViewModels;
using LanlaTix.Core;
using LanlaTix.Core.Logs;
using LanlaTix.Core.Services.Contracts;
using LanlaTix.Droid.Plugins;
using LanlaTix.Droid.Presenters;
using LanlaTix.Droid.TargetsBindings;
using Xamarin.Essentials;
using Xmf2.Commons.ErrorManagers;
using Xmf2.Commons.MvxExtends.Converters;
using Xmf2.Commons.MvxExtends.Droid.ErrorManagers;
using Xmf2.Commons.MvxExtends.Droid.Services;
using Xmf2.Commons.MvxExtends.Droid.Targets;
using Xmf2.Commons.MvxExtends.Licences;
using Android.Views;
using Android.Widget;

namespace LanlaTix.Droid
{
    public class Setup : MvxAndroidSetup<App>
    {
        protected override IMvxAndroidViewPresenter CreateViewPresenter()
        {
            // IoCConstruct builds the presenter and resolves its constructor dependencies from the
            // container.
            return Mvx.IoCProvider.IoCConstruct<LanlaTixAppPresenter>();
        }

        protected override void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
            // Each name registered here can be used as a target property in bindings; the name
            // picks the binding class. For example, "Show" on any View goes to
            // ShowViewTargetBinding, which changes alpha rather than visibility.
            registry.RegisterCustomBindingFactory<View>("BackgroundColor",
                view => new BackgroundColorTargetBinding(view));
            registry.RegisterCustomBindingFactory<TextView>("TextColor",
                view => new TextViewTextColorTargetBinding(view));
            registry.RegisterCustomBindingFactory<ImageViewAsync>("FFImageUrl",
                view => new FFImageUrlTargetBinding(view));
            registry.RegisterCustomBindingFactory<View>("BackgroundDrawable",
                view => new BackgroundDrawableTargetBinding(view));
            registry.RegisterCustomBindingFactory<View>("Show",
                view => new ShowViewTargetBinding(view));
            registry.RegisterCustomBindingFactory<TextView>("HtmlText",
                view => new HtmlTextTargetBinding(view));

            base.FillTargetFactories(registry);
        }

        protected override void InitializeFirstChance(IMvxIoCProvider iocProvider)
        {
            base.InitializeFirstChance(iocProvider);

            LocalizedStrings.Initialize(ApplicationContext);

            // Lazy registration builds the singleton on first resolve and resolves
            // ModernHttpHandlerFactory's constructor dependencies at that time.
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IHttpHandlerFactory, ModernHttpHandlerFactory>();

            // The factory form passes the Android ApplicationContext into LocalizationService
            // directly.
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<ILocalizationService>(()
                => new LocalizationService(ApplicationContext));
        }

        public override void InitializeSecondary()
        {
            base.InitializeSecondary();

            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IHttpErrorManager, DroidHttpErrorManager>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IDialogService, DialogService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IWebViewService, WebViewService>();

            // Unlike the lazy registrations, these two services are created immediately during
            // setup, each with ApplicationContext.
            Mvx.IoCProvider
                .RegisterSingleton<ILicenceReaderService>(new LicenceReaderService(ApplicationContext));

            Mvx.IoCProvider.RegisterSingleton<IAppVersionService>(new AppVersionService(ApplicationContext));

            // RegisterType instead of a singleton, so each resolve returns a new binding context
            // and views do not share binding state.
            Mvx.IoCProvider.RegisterType<IMvxBindingContext, MvxBindingContext>();
        }

        protected override void FillValueConverters(IMvxValueConverterRegistry registry)
        {
            base.FillValueConverters(registry);
            // Fill scans each assembly for converter types and registers them by name, so both the
            // core app's converters and those in the assembly holding AndConverter become
            // available.
            registry.Fill(typeof(App).Assembly);
            registry.Fill(typeof(AndConverter).Assembly);
        }

        protected override ILoggerProvider CreateLogProvider()
        {
            return LanlaTixSerilog.CreateLogProvider();
        }

        protected override ILoggerFactory CreateLogFactory()
        {
            return LanlaTixSerilog.CreateLogFactory();
        }
    }
}
