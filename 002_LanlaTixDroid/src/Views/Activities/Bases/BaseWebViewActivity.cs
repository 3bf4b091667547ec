/*
 * Provides a base activity that hosts a WebView, and a chrome client that shows a loading view
 * while pages load. During OnBindUIControls the activity finds the WebView and loading view in its
 * layout and enables JavaScript. After that, setting UrlContent to a new non-empty value loads
 * that page. ProgressWebChromeClient stands apart from the activity and takes the view it toggles
 * in its constructor.
 */
using System;
using Android.Views;
using Android.Webkit;
using LanlaTix.Core.ViewModels;
using LanlaTix.Droid.Helpers;
using LanlaTix.Droid.Views.Activities.Bases;

namespace LanlaTix.Droid.Views.Activities.Bases
{
    public abstract class BaseWebViewActivity<TViewModel, TParameter> : BaseActivity<TViewModel, TParameter>
        where TViewModel : LanlaTixViewModel<TParameter>
        where TParameter : class
    {
        private WebView _webView;
        private View _loadingView;
        private string _urlContent;

        protected WebView WebView
        {
            set
            {
                _webView = value;
            }
            get
            {
                return _webView;
            }
        }

        protected View LoadingView
        {
            set
            {
                _loadingView = value;
            }
            get
            {
                return _loadingView;
            }
        }

        /// <summary>
        /// Only a changed value triggers a load. For example, setting "a" loads it, setting "a"
        /// again does nothing, and setting "" and then "a" loads it anew. Because LoadUrl uses
        /// WebView, set this only after OnBindUIControls has run.
        /// </summary>
        public string UrlContent
        {
            set
            {
                if (_urlContent != value)
                {
                    _urlContent = value;
                    if (!string.IsNullOrEmpty(value))
                    {
                        LoadUrl();
                    }
                }
            }
            get
            {
                return _urlContent;
            }
        }

        protected override void OnBindUIControls()
        {
            base.OnBindUIControls();
            this.WebView = FindViewById<WebView>(Resource.Id.webview);
            // A layout without a view of id webview fails here at bind time rather than at the
            // first load.
            if (this.WebView == null)
            {
                throw new ArgumentNullException("the layout not have a WebView with id = webview");
            }
            this.LoadingView = FindViewById(Resource.Id.method_loading_view);
            this.WebView.Settings.JavaScriptEnabled = true;
            Helpers.ProgressBarHelper.SetWhiteColorFilter(FindViewById(Resource.Id.simpleProgressBar));
        }

        private void LoadUrl()
        {
            this.WebView.LoadUrl(this.UrlContent);
        }

        /// <summary>
        /// The WebView is disposed and cleared before the base class releases its own objects.
        /// </summary>
        protected override void DisposeManagedObjects()
        {
            if (this.WebView != null)
            {
                this.WebView.Dispose();
                this.WebView = null;
            }
            base.DisposeManagedObjects();
        }
    }

    public class ProgressWebChromeClient : WebChromeClient
    {
        readonly View _view;
        private bool _isloading;
        /// <summary>
        /// When false, IsLoading still records the state but leaves the view's visibility alone.
        /// </summary>
        public bool CanHideLoadingView { get; set; } = true;
        public bool IsLoading
        {
            get => _isloading;
            set
            {
                _isloading = value;
                if (CanHideLoadingView)
                {
                    _view.Visibility = IsLoading ? ViewStates.Visible : ViewStates.Gone;
                }
            }
        }

        /// <summary>
        /// Last progress value reported, used to detect the rise that marks the start of a load.
        /// </summary>
        private int currentProgress;

        /// <summary>
        /// Constructor used by the Xamarin runtime when it wraps an existing Java object; it sets
        /// no view.
        /// </summary>
        public ProgressWebChromeClient(IntPtr handle, Android.Runtime.JniHandleOwnership transer) : base(handle, transer)
        {
        }

        public ProgressWebChromeClient(View view)
        {
            _view = view;
        }

        /// <summary>
        /// Loading starts on the first rise in progress and ends at 100; for example 10, 50, 100
        /// shows the view once and then hides it, and a first 100 does both at once.
        /// </summary>
        public override void OnProgressChanged(WebView view, int newProgress)
        {
            // Because the check compares against the previous value, a new load that starts at 10
            // after a 100 does not show the view; a following 30 exceeds 10 and does.
            if (newProgress > currentProgress && !IsLoading)
            {
                IsLoading = true;
            }
            if (newProgress == 100)
            {
                IsLoading = false;
            }
            currentProgress = newProgress;
            base.OnProgressChanged(view, newProgress);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }
}
