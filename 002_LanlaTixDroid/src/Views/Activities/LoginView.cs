/*
 * Login screen that binds the login and password inputs to the view model's Login and Password and
 * runs its LoginCommand. OnCreate tints the status bar, and OnBindUIControls looks up the views
 * and attaches click and editor-action handlers. OnCreateBindingSet creates the two bindings, and
 * DisposeManagedObjects detaches both handlers. The login button and the keyboard action on the
 * password field both go through LoginAction, which hides the keyboard before running the command.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.ConstraintLayout.Widget;
using MvvmCross.Binding.BindingContext;
using LanlaTix.Core.ViewModels;
using LanlaTix.Droid.Helpers;
using LanlaTix.Droid.Views.Activities.Bases;
using System;
using Xmf2.Commons.Extensions;

namespace LanlaTix.Droid.Views.Activities
{
    [Activity(Theme = "@style/Theme.Login", LaunchMode = LaunchMode.SingleInstance, ScreenOrientation = ScreenOrientation.Portrait)]
    public class LoginView : BaseActivity<LoginViewModel, Xmf2.Commons.Unit>
    {
        private ScrollView _scrollView = null;
        private Google.Android.Material.TextField.TextInputEditText _login = null;
        private Google.Android.Material.TextField.TextInputEditText _password = null;
        private Android.Views.View _buttonLogin = null;

        public LoginView()
        {
        }

        /// <summary>
        /// Xamarin.Android uses this constructor to create a managed wrapper around an existing
        /// Java object.
        /// </summary>
        protected LoginView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected override int GetLayoutResId() => Resource.Layout.LoginView;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Semi-transparent black: alpha 0x80 over black.
            ColorizedStatusBar(Android.Graphics.Color.ParseColor("#80000000"));
        }

        protected override void OnBindUIControls()
        {
            base.OnBindUIControls();

            _scrollView = FindViewById<ScrollView>(Resource.Id.LoginView_ScrollView);
            _login = FindViewById<Google.Android.Material.TextField.TextInputEditText>(Resource.Id.LoginView_InputLogin);
            _password = FindViewById<Google.Android.Material.TextField.TextInputEditText>(Resource.Id.LoginView_InputPassword);
            _password.EditorAction += OnPasswordEditorAction;
            _buttonLogin = FindViewById<Android.Views.View>(Resource.Id.LoginView_ButtonLogin);
            _buttonLogin.Click += OnClickLogin;
            ProgressBarHelper.SetWhiteColorFilter(FindViewById(Resource.Id.LoginView_Progress));

            // Starts the form scrolled to its bottom.
            _scrollView.FullScroll(Android.Views.FocusSearchDirection.Down);
        }

        protected override void OnCreateBindingSet()
        {
            base.OnCreateBindingSet();
            var set = this.CreateBindingSet<LoginView, LoginViewModel>();

            // No For(...) is given, so the edit text's default binding target is used.
            set.Bind(_login).To(vm => vm.Login);
            set.Bind(_password).To(vm => vm.Password);

            set.Apply();
        }

        protected override void DisposeManagedObjects()
        {
            // Each handler is removed only if its view was found, so disposal before binding does
            // not throw.
            if (_password != null)
            {
                _password.EditorAction -= OnPasswordEditorAction;
            }

            if (_buttonLogin != null)
            {
                _buttonLogin.Click -= OnClickLogin;
            }

            base.DisposeManagedObjects();
        }

        private void OnClickLogin(object sender, EventArgs e) => LoginAction();

        /// <summary>
        /// Fires for any editor action id, not only a specific one such as Done.
        /// </summary>
        private void OnPasswordEditorAction(object sender, TextView.EditorActionEventArgs e) => LoginAction();

        private void LoginAction()
        {
            HideKeyboard(_password, true);
            // The null-conditionals make this a no-op when the view model or its command is
            // missing.
            ViewModel?.LoginCommand?.TryExecute();
        }
    }
}
