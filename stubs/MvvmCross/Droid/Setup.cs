// Stand-in for MvvmCross (Android setup, splash screen, presenter): a small working replacement written from this project's calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Converters;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Android.Core
{
    public abstract class MvxAndroidSetup<TApplication> where TApplication : class, IMvxApplication, new()
    {
        public Context ApplicationContext { get; private set; }

        // The whole start-up, in this order: a fresh IoC, logging, converters, target bindings, navigation,
        // InitializeFirstChance, the application and its Initialize, the presenter, InitializeSecondary.
        public virtual void Initialize(Context applicationContext)
        {
            ApplicationContext = MvxAndroidBindings.ApplicationContext = applicationContext;
            var ioc = Mvx.IoCProvider = new MvxIoCProvider();
            var logFactory = CreateLogFactory();
            if (logFactory != null)
                ioc.RegisterSingleton(logFactory);
            var logProvider = CreateLogProvider();
            if (logProvider != null)
                ioc.RegisterSingleton(logProvider);
            var converters = new MvxValueConverterRegistry();
            ioc.RegisterSingleton<IMvxValueConverterRegistry>(converters);
            FillValueConverters(converters);
            var targets = new MvxTargetBindingFactoryRegistry();
            ioc.RegisterSingleton<IMvxTargetBindingFactoryRegistry>(targets);
            FillTargetFactories(targets);
            MvxTargetEventRegistry.Subscribe = MvxAndroidBindings.SubscribeTarget;
            ioc.RegisterSingleton<IMvxNavigationService>(new MvxNavigationService());
            InitializeFirstChance(ioc);
            var app = new TApplication();
            ioc.RegisterSingleton<IMvxApplication>(app);
            app.Initialize();
            var presenter = CreateViewPresenter();
            ioc.RegisterSingleton<IMvxViewPresenter>(presenter);
            ioc.RegisterSingleton(presenter);
            InitializeSecondary();
        }

        /// <summary>
        /// The presenter gets null view assemblies, so it searches every loaded non-dynamic
        /// assembly for activities. MvvmCross instead builds its presenter from the setup's Android
        /// view assemblies.
        /// </summary>
        protected virtual IMvxAndroidViewPresenter CreateViewPresenter() => new MvxAndroidViewPresenter(null);

        protected virtual void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
        }

        // The converters of the app's own Android assembly, the one holding the setup.
        protected virtual void FillValueConverters(IMvxValueConverterRegistry registry)
        {
            registry.Fill(GetType().Assembly);
        }

        protected virtual void InitializeFirstChance(IMvxIoCProvider iocProvider)
        {
        }

        public virtual void InitializeSecondary()
        {
        }

        /// <summary>
        /// Both log hooks default to the null logger here. MvvmCross 8 declares them abstract, so a
        /// real setup has to supply them.
        /// </summary>
        protected virtual ILoggerProvider CreateLogProvider() => NullLoggerProvider.Instance;

        protected virtual ILoggerFactory CreateLogFactory() => NullLoggerFactory.Instance;
    }

    // Android targets with a change event (two-way), the shared layout inflation with MvxBind.
    internal static class MvxAndroidBindings
    {
        internal static Context ApplicationContext;

        internal static IDisposable SubscribeTarget(object target, string targetName, Action changed)
        {
            if (targetName == "Text" && target is EditText edit)
            {
                EventHandler<global::Android.Text.AfterTextChangedEventArgs> handler = (s, e) => changed();
                edit.AfterTextChanged += handler;
                return new Disposer(() => edit.AfterTextChanged -= handler);
            }
            return null;
        }

        // Each inflated view's MvxBind attribute is bound through the given context.
        internal static View Inflate(Context context, IMvxBindingContext bindingContext, int layoutId, ViewGroup root, bool attach)
            => LayoutInflater.From(context).Inflate(layoutId, root, attach, (view, attrs) =>
            {
                var text = attrs?.GetAttributeValue(null, "MvxBind");
                if (!string.IsNullOrWhiteSpace(text))
                    bindingContext.Add(view, text);
            });

        sealed class Disposer : IDisposable
        {
            Action _dispose;

            public Disposer(Action dispose) => _dispose = dispose;

            public void Dispose()
            {
                _dispose?.Invoke();
                _dispose = null;
            }
        }
    }
}

namespace MvvmCross.Platforms.Android.Views
{
    using MvvmCross.Platforms.Android.Core;

    // Runs the setup once per application object (again after a host reset), then starts the app start from OnResume.
    public abstract class MvxSplashScreenActivity<TSetup, TApplication> : MvxActivity
        where TSetup : MvxAndroidSetup<TApplication>, new()
        where TApplication : class, IMvxApplication, new()
    {
        static object _setupFor;
        readonly int _resourceId;
        bool _started;

        protected MvxSplashScreenActivity(int resourceId = 0)
        {
            _resourceId = resourceId;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            var applicationContext = ApplicationContext ?? this;
            if (_setupFor != applicationContext || !Mvx.IoCProvider.CanResolve<IMvxAndroidViewPresenter>())
            {
                _setupFor = applicationContext;
                // The whole setup runs synchronously on the UI thread inside OnCreate. MvvmCross
                // runs it through its setup singleton instead, and only starts the app once that
                // setup has finished.
                new TSetup().Initialize(applicationContext);
            }
            if (_resourceId != 0)
                SetContentView(_resourceId);
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (_started)
                return;
            _started = true;
            Mvx.IoCProvider.Resolve<IMvxAppStart>().Start();
        }
    }
}

namespace MvvmCross.Platforms.Android.Presenters
{
    using MvvmCross.Platforms.Android.Core;

    public interface IMvxAndroidViewPresenter : IMvxViewPresenter
    {
    }

    // Opens the activity whose MvxActivity<TViewModel> matches the request, handing it the view model instance.
    public class MvxAndroidViewPresenter : IMvxAndroidViewPresenter
    {
        readonly IEnumerable<Assembly> _androidViewAssemblies;
        readonly Dictionary<Type, Type> _activityTypes = new Dictionary<Type, Type>();

        public MvxAndroidViewPresenter(IEnumerable<Assembly> androidViewAssemblies)
        {
            _androidViewAssemblies = androidViewAssemblies;
        }

        protected static Context CurrentContext => (Context)Host.Activities.LastOrDefault() ?? MvxAndroidBindings.ApplicationContext;

        protected virtual Intent CreateIntentForRequest(MvxViewModelRequest request)
            => new Intent(CurrentContext, FindActivityType(request.ViewModelType)
                ?? throw new InvalidOperationException($"No activity shows {request.ViewModelType}"));

        public virtual void Show(MvxViewModelRequest request)
        {
            var intent = CreateIntentForRequest(request);
            if (request.ViewModelInstance != null)
                MvxActivity.PendingViewModels.AddOrUpdate(intent, request.ViewModelInstance);
            CurrentContext.StartActivity(intent);
        }

        public virtual bool Close(IMvxViewModel viewModel)
        {
            var activity = Host.Activities.OfType<MvxActivity>().LastOrDefault(a => a.ViewModel == viewModel);
            activity?.RunOnUiThread(() => activity.Finish());
            return activity != null;
        }

        protected virtual Type FindActivityType(Type viewModelType)
        {
            lock (_activityTypes)
            {
                if (!_activityTypes.TryGetValue(viewModelType, out var found))
                {
                    var assemblies = _androidViewAssemblies ?? AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic);
                    found = assemblies.SelectMany(TypesOf).FirstOrDefault(t => t.IsClass && !t.IsAbstract && ViewModelTypeOf(t) == viewModelType);
                    _activityTypes[viewModelType] = found;
                }
                return found;
            }
        }

        static IEnumerable<Type> TypesOf(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }

        static Type ViewModelTypeOf(Type type)
        {
            for (var t = type.BaseType; t != null; t = t.BaseType)
            {
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(MvxActivity<>))
                    return t.GetGenericArguments()[0];
            }
            return null;
        }
    }
}
