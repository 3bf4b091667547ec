/*
 * Shows the terms page from an HTML asset bundled with the app, choosing the folder by the current
 * language code. OnBindUIControls looks up the toolbar and title, attaches a progress chrome
 * client to the inherited WebView, wires the toolbar's navigation click to the view model's close
 * command and sets UrlContent. Back presses first step back through the web view's history.
 * DisposeManagedObjects unhooks the click handler and disposes the chrome client.
 */
using Android.App;
using Android.Content.PM;
using AndroidX.AppCompat.Widget;
using LanlaTix.Droid.Views.Activities.Bases;
using System;
using Xmf2.Commons.MvxExtends.ViewModels;

namespace LanlaTix.Droid.Views.Activities
{
    [Activity(Theme = "@style/Theme.Application", LaunchMode = LaunchMode.SingleInstance, ScreenOrientation = ScreenOrientation.Portrait)]
    public class CGUView : BaseWebViewActivity<Core.ViewModels.CGUViewModel, Xmf2.Commons.Unit>
    {
        private const string _cguLocalUrl = @"file:///android_asset/cgu/{lang}/cgu.html";

        private Toolbar _toolbar = null;
        private Android.Widget.TextView _title = null;
        private ProgressWebChromeClient _progressWebChromeClient = null;

        protected override int GetLayoutResId() => Resource.Layout.WebView;

        protected override void OnBindUIControls()
        {
            // Runs before the lookups below, which use WebView and LoadingView from the base
            // class.
            base.OnBindUIControls();

            _toolbar = FindViewById<Toolbar>(Resource.Id.WebView_Toolbar);
            _title = FindViewById<Android.Widget.TextView>(Resource.Id.WebView_Title);

            _progressWebChromeClient = new ProgressWebChromeClient(LoadingView);
            WebView.SetWebChromeClient(_progressWebChromeClient);

            _title.Text = LocalizedStrings.CGU_Title;
           
            _toolbar.NavigationClick += BackClicked;

            var fullUrlString = _cguLocalUrl.Replace("{lang}", LocalizedStrings.CurrentIsoCode);
            // Set only after the placeholder has been replaced, so UrlContent never receives the
            // raw template.
            this.UrlContent = fullUrlString;
        }


        private void BackClicked(object sender, Toolbar.NavigationClickEventArgs e) => this.ViewModel?.CloseCommand?.Execute(null);

        public override void OnBackPressed()
        {
                // Pages followed inside the terms are undone one at a time before the activity's
                // own back handling runs.
                if (WebView.CanGoBack())
                {
                    WebView.GoBack();
                }
                else
                {
                    base.OnBackPressed();
                }
        }

        protected override void DisposeManagedObjects()
        {
            // The null checks let this run even if disposal comes before OnBindUIControls has set
            // the fields.
            if (_toolbar != null)
            {
                _toolbar.NavigationClick -= BackClicked;
                _toolbar = null;
            }

            if (_progressWebChromeClient != null)
            {
                MvvmCross.Base.MvxObjectExtensions.DisposeIfDisposable(_progressWebChromeClient);
                _progressWebChromeClient = null;
            }

            base.DisposeManagedObjects();
        }
    }
}
