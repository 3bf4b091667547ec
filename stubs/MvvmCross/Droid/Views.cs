// Stand-in for MvvmCross (Android views: app-compat MvxActivity, MvxRecyclerView): a small working replacement written from this project's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.AppCompat.App;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Android.Views
{
    public class MvxActivity : AppCompatActivity, IMvxBindingContextOwner
    {
        // The view model the presenter hands over with the intent that starts the activity.
        internal static readonly ConditionalWeakTable<Intent, IMvxViewModel> PendingViewModels = new ConditionalWeakTable<Intent, IMvxViewModel>();
        IMvxViewModel _viewModel;

        public MvxActivity()
        {
            BindingContext = new MvxBindingContext();
        }

        protected MvxActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            BindingContext = new MvxBindingContext();
        }

        internal event Action Destroying;

        public IMvxBindingContext BindingContext { get; set; }

        public object DataContext
        {
            get => BindingContext.DataContext;
            set => BindingContext.DataContext = value;
        }

        public IMvxViewModel ViewModel
        {
            get => _viewModel;
            set
            {
                _viewModel = value;
                DataContext = value;
            }
        }

        internal virtual Type ViewModelType => null;

        // The view model is the data context before any layout is inflated.
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (Intent != null && PendingViewModels.TryGetValue(Intent, out var handed))
            {
                PendingViewModels.Remove(Intent);
                ViewModel = handed;
            }
            else if (ViewModel == null && ViewModelType != null)
            {
                // The view model is built with IoCConstruct and then Initialize is called on it.
                // This bypasses MvvmCross's view model loader, its other lifecycle calls and any
                // reload from saved state.
                var created = (IMvxViewModel)Mvx.IoCProvider.IoCConstruct(ViewModelType);
                ViewModel = created;
                created.Initialize();
            }
        }

        public override void SetContentView(int layoutResID) => SetContentView(BindingInflate(layoutResID, null));

        public View BindingInflate(int resourceId, ViewGroup viewGroup)
            => MvxAndroidBindings.Inflate(this, BindingContext, resourceId, viewGroup, viewGroup != null);

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Destroying?.Invoke();
            BindingContext?.Dispose();
        }
    }

    public class MvxActivity<TViewModel> : MvxActivity where TViewModel : class, IMvxViewModel
    {
        public MvxActivity()
        {
        }

        protected MvxActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public new TViewModel ViewModel
        {
            get => base.ViewModel as TViewModel;
            set => base.ViewModel = value;
        }

        internal override Type ViewModelType => typeof(TViewModel);
    }
}

namespace MvvmCross.DroidX.RecyclerView
{
    public interface IMvxRecyclerAdapter
    {
        ICommand ItemClick { get; set; }
    }

    public class MvxRecyclerAdapter : IMvxRecyclerAdapter
    {
        public ICommand ItemClick { get; set; }
    }

    // Item views are its children: the MvxItemTemplate layout inflated per item, bound to the item.
    public class MvxRecyclerView : global::AndroidX.RecyclerView.Widget.RecyclerView
    {
        readonly List<IMvxBindingContext> _itemContexts = new List<IMvxBindingContext>();
        IEnumerable _itemsSource;

        public MvxRecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            var template = attrs?.GetAttributeValue(null, "MvxItemTemplate");
            if (!string.IsNullOrEmpty(template))
                ItemTemplateId = context.Resources.GetIdentifier(template.Substring(template.LastIndexOf('/') + 1), "layout", context.PackageName);
            if (context is MvxActivity activity)
                activity.Destroying += DisposeItems;
        }

        public int ItemTemplateId { get; set; }

        /// <summary>
        /// A plain holder of ItemClick, not a RecyclerView adapter as in MvvmCross. The base
        /// RecyclerView never receives an adapter.
        /// </summary>
        public IMvxRecyclerAdapter Adapter { get; set; } = new MvxRecyclerAdapter();

        public ICommand ItemClick
        {
            get => Adapter.ItemClick;
            set => Adapter.ItemClick = value;
        }

        public IEnumerable ItemsSource
        {
            get => _itemsSource;
            set
            {
                if (_itemsSource is INotifyCollectionChanged before)
                    before.CollectionChanged -= OnCollectionChanged;
                _itemsSource = value;
                if (value is INotifyCollectionChanged now)
                    now.CollectionChanged += OnCollectionChanged;
                Rebuild();
            }
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Rebuild();

        /// <summary>
        /// Any change to the collection throws away and re-inflates every item as a direct child
        /// view. Unlike the MvvmCross adapter, there are no view holders, no recycling and no
        /// per-item change handling.
        /// </summary>
        void Rebuild()
        {
            DisposeItems();
            RemoveAllViews();
            if (_itemsSource == null || ItemTemplateId == 0)
                return;
            foreach (var item in _itemsSource)
            {
                var itemContext = new MvxBindingContext { DataContext = item };
                _itemContexts.Add(itemContext);
                var view = MvxAndroidBindings.Inflate(Context, itemContext, ItemTemplateId, this, false);
                view.Click += (s, e) =>
                {
                    var command = Adapter.ItemClick;
                    if (command != null && command.CanExecute(item))
                        command.Execute(item);
                };
                AddView(view);
            }
        }

        void DisposeItems()
        {
            foreach (var itemContext in _itemContexts)
                itemContext.Dispose();
            _itemContexts.Clear();
        }
    }
}
