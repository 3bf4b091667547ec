/*
 * Shows licence text that the view model supplies as an HTML string. OnBindUIControls sets the
 * toolbar title, attaches a progress chrome client to the inherited WebView and wires navigation
 * to the close command. OnCreateBindingSet binds the view model's LicencesHtmlText to the property
 * of the same name here, and its setter pushes the markup into the web view. Dispose(bool)
 * detaches the handler and disposes the chrome client only when disposing is true.
 */
using Android.App;
using Android.Content.PM;
using AndroidX.AppCompat.Widget;
using MvvmCross.Binding.BindingContext;
using LanlaTix.Droid.Views.Activities.Bases;
using Xmf2.Commons.MvxExtends.ViewModels;

namespace LanlaTix.Droid.Views.Activities
{
    [Activity(Theme = "@style/Theme.Application", LaunchMode = LaunchMode.SingleInstance, ScreenOrientation = ScreenOrientation.Portrait)]
    public class LicencesView : BaseWebViewActivity<Core.ViewModels.LicencesViewModel, Xmf2.Commons.Unit>
    {
        private Toolbar _toolbar = null;
        private Android.Widget.TextView _title = null;
        private ProgressWebChromeClient _progressWebChromeClient = null;
        private string _licencesHtmlText = null;

        protected override int GetLayoutResId() => Resource.Layout.WebView;

        public string LicencesHtmlText
        {
            get => _licencesHtmlText;
            // Every non-empty assignment reloads the web view, even when the text is unchanged. A
            // null or empty value is only stored, and the page already shown stays in place.
            set
            {
                _licencesHtmlText = value;
                if (!string.IsNullOrEmpty(_licencesHtmlText))
                {
                    LoadLicences(_licencesHtmlText);
                }
            }
        }

        protected override void OnBindUIControls()
        {
            base.OnBindUIControls();

            _toolbar = FindViewById<Toolbar>(Resource.Id.WebView_Toolbar);
            _title = FindViewById<Android.Widget.TextView>(Resource.Id.WebView_Title);

            _progressWebChromeClient = new ProgressWebChromeClient(LoadingView);
            WebView.SetWebChromeClient(_progressWebChromeClient);

            _title.Text = LocalizedStrings.Licences_Title;

            _toolbar.NavigationClick += BackClicked;
        }

        protected override void OnCreateBindingSet()
        {
            base.OnCreateBindingSet();

            var set = this.CreateBindingSet<LicencesView, Core.ViewModels.LicencesViewModel>();
            // Each value pushed from the view model goes through the setter above, which loads the
            // page.
            set.Bind(this).For(p => p.LicencesHtmlText).To(vm => vm.LicencesHtmlText);
            set.Apply();
        }

        private void LoadLicences(string licencesHtmlText)
        {
            // The markup is passed as a string, typed text/html and encoded as UTF-8. Because the
            // base URL is null, relative references inside it are not resolved against any site.
            WebView.LoadDataWithBaseURL(null, licencesHtmlText, "text/html", "utf-8", null);
        }

        private void BackClicked(object sender, Toolbar.NavigationClickEventArgs e) => this.ViewModel?.CloseCommand?.Execute(null);

        protected override void Dispose(bool disposing)
        {
            // The handler and the chrome client are released only on explicit disposal. The base
            // call runs in both cases.
            if (disposing)
            {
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
            }

            base.Dispose(disposing);
        }
    }
}
