// Stand-in for MvvmCross (view models, application, app start, navigation, presenter): written from this project's calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using MvvmCross.Navigation;
using MvvmCross.Presenters;

namespace MvvmCross.ViewModels
{
    public abstract class MvxNotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
                return false;
            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// This stub raises PropertyChanged synchronously on the calling thread, unlike MvvmCross,
        /// which by default marshals it to the UI thread.
        /// </summary>
        public void RaisePropertyChanged([CallerMemberName] string whichProperty = null)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(whichProperty));
    }

    public interface IMvxViewModel : INotifyPropertyChanged
    {
        Task Initialize();
    }

    public interface IMvxViewModel<TParameter> : IMvxViewModel
    {
        void Prepare(TParameter parameter);
    }

    public abstract class MvxViewModel : MvxNotifyPropertyChanged, IMvxViewModel
    {
        IMvxNavigationService _navigationService;

        protected IMvxNavigationService NavigationService
            => _navigationService ??= Mvx.IoCProvider.Resolve<IMvxNavigationService>();

        public virtual Task Initialize() => Task.CompletedTask;
    }

    public abstract class MvxViewModel<TParameter> : MvxViewModel, IMvxViewModel<TParameter>
    {
        public abstract void Prepare(TParameter parameter);
    }

    public class MvxViewModelRequest
    {
        public MvxViewModelRequest(Type viewModelType)
        {
            ViewModelType = viewModelType;
        }

        public Type ViewModelType { get; set; }
        public IMvxViewModel ViewModelInstance { get; set; }
    }

    public interface IMvxApplication
    {
        void Initialize();
    }

    public class MvxApplication : IMvxApplication
    {
        public virtual void Initialize()
        {
        }

        // Replaces the registered IMvxAppStart; the navigation service is resolved when the start is first resolved.
        protected void RegisterAppStart<TViewModel>() where TViewModel : IMvxViewModel
            => Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IMvxAppStart>(
                () => new MvxAppStart<TViewModel>(this, Mvx.IoCProvider.Resolve<IMvxNavigationService>()));

        protected void RegisterCustomAppStart<TMvxAppStart>() where TMvxAppStart : class, IMvxAppStart
            => Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IMvxAppStart, TMvxAppStart>();
    }

    public interface IMvxAppStart
    {
        void Start(object hint = null);
    }

    public abstract class MvxAppStart : IMvxAppStart
    {
        /// <summary>
        /// This stub ignores the application argument, whereas MvvmCross keeps it and runs its
        /// startup hook before navigating.
        /// </summary>
        protected MvxAppStart(IMvxApplication application, IMvxNavigationService navigationService)
        {
            NavigationService = navigationService;
        }

        protected IMvxNavigationService NavigationService { get; }

        protected abstract Task NavigateToFirstViewModel(object hint = null);

        // Does not wait for the first view model's Initialize; a failure raised before the first await is rethrown.
        public void Start(object hint = null)
        {
            var task = StartAsync(hint);
            if (task.IsFaulted)
                task.GetAwaiter().GetResult();
        }

        public Task StartAsync(object hint = null) => NavigateToFirstViewModel(hint);
    }

    public class MvxAppStart<TViewModel> : MvxAppStart where TViewModel : IMvxViewModel
    {
        public MvxAppStart(IMvxApplication application, IMvxNavigationService navigationService)
            : base(application, navigationService)
        {
        }

        protected override Task NavigateToFirstViewModel(object hint = null) => NavigationService.Navigate<TViewModel>();
    }
}

namespace MvvmCross.Presenters
{
    using MvvmCross.ViewModels;

    public interface IMvxViewPresenter
    {
        void Show(MvxViewModelRequest request);
        bool Close(IMvxViewModel viewModel);
    }
}

namespace MvvmCross.Navigation
{
    using MvvmCross.ViewModels;

    public interface IMvxNavigationService
    {
        Task<bool> Navigate<TViewModel>() where TViewModel : IMvxViewModel;
        Task<bool> Navigate<TViewModel, TParameter>(TParameter param) where TViewModel : IMvxViewModel<TParameter>;
        Task<bool> Close(IMvxViewModel viewModel);
    }

    // Builds the view model through IoC, prepares it, asks the presenter to show it, then awaits Initialize.
    public class MvxNavigationService : IMvxNavigationService
    {
        public Task<bool> Navigate<TViewModel>() where TViewModel : IMvxViewModel
            => Show(Mvx.IoCProvider.IoCConstruct<TViewModel>());

        public Task<bool> Navigate<TViewModel, TParameter>(TParameter param) where TViewModel : IMvxViewModel<TParameter>
        {
            var viewModel = Mvx.IoCProvider.IoCConstruct<TViewModel>();
            viewModel.Prepare(param);
            return Show(viewModel);
        }

        async Task<bool> Show(IMvxViewModel viewModel)
        {
            // This stub calls the presenter directly, on the calling thread, before Initialize
            // starts, whereas MvvmCross starts Initialize first, shows through its view dispatcher
            // and raises navigation events.
            Mvx.IoCProvider.Resolve<IMvxViewPresenter>().Show(new MvxViewModelRequest(viewModel.GetType()) { ViewModelInstance = viewModel });
            await viewModel.Initialize();
            return true;
        }

        public Task<bool> Close(IMvxViewModel viewModel)
            => Task.FromResult(Mvx.IoCProvider.Resolve<IMvxViewPresenter>().Close(viewModel));
    }
}
