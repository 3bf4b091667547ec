/*
 * Handles the sign-in screen. It binds the login, password and version text, checks that both
 * credentials are filled in, then calls the data service and acts on the result. A successful
 * login makes the video list the registered start and navigates to it. The other listed results
 * show an error dialog built from localized strings. The commands for the forgotten-password page,
 * the terms screen and the licences screen are created on first access and then cached.
 */
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using System.Threading.Tasks;
using Xmf2.Commons;
using System.Windows.Input;
using Xmf2.Commons.Extensions;
using LanlaTix.Core.Helpers;
using LanlaTix.Core.Services.Contracts;
using LanlaTix.Core.DataAcess.LanlaTix.Contracts;


namespace LanlaTix.Core.ViewModels
{
    [Preserve(AllMembers = true)]
    public class LoginViewModel : LanlaTixViewModel<Unit>
    {
        private readonly ILanlaTixDataService _lanlaTixService;
        /// <summary>
        /// Resolved from the container the first time WebViewService is used, which only the
        /// forgotten-password command does.
        /// </summary>
        private IWebViewService _webViewService;

        protected IWebViewService WebViewService =>
            _webViewService ?? (_webViewService = Mvx.IoCProvider.Resolve<IWebViewService>());

        private string _login;
        public string Login
        {
            get => _login;
            set => SetProperty(ref _login, value);
        }

        private string _password;
        public string Password
        {
            get => _password;
            set => SetProperty(ref _password, value);
        }

        private string _version;
        public string Version
        {
            get => _version;
            set => SetProperty(ref _version, value);
        }

        private MvxCommand _forgottenPasswordCommand;
        public ICommand ForgottenPasswordCommand =>
            _forgottenPasswordCommand ?? (_forgottenPasswordCommand = new MvxCommand(
               ForgottenPasswordAction));

        private MvxCommand _loginCommand;
        public ICommand LoginCommand =>
            _loginCommand ?? (_loginCommand = new MvxCommand(
               ConnectionAction));

        private MvxCommand _cguCommand;
        public ICommand CGUCommand =>
            _cguCommand ?? (_cguCommand = new MvxCommand(
               CGUAction));

        private MvxCommand _licencesCommand;
        public ICommand LicencesCommand =>
            _licencesCommand ?? (_licencesCommand = new MvxCommand(
               LicencesAction));

        public LoginViewModel(ILanlaTixDataService lanlaTixService)
        {
            _lanlaTixService = lanlaTixService;
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            // Filled once during initialization from the version helper.
            Version = VersionHelper.GetVersion();           
        }

        /// <summary>
        /// Runs as async void behind LoginCommand, so no caller awaits it or sees its outcome.
        /// </summary>
        private async void ConnectionAction()
        {
            var login = Login;
            var password = Password;

            // The checks run in order, login first, so with both fields empty only the
            // missing-login message appears. Null and empty strings are treated alike.
            if (string.IsNullOrEmpty(login))
            {
                DialogService?.ShowDialog(LocalizedStrings.Login_Error,
                    LocalizedStrings.Login_NoLogin,
                    LocalizedStrings.Common_Ok);
                return;
            }

            if (string.IsNullOrEmpty(password))
            {
                DialogService?.ShowDialog(LocalizedStrings.Login_Error,
                    LocalizedStrings.Login_NoPassword,
                    LocalizedStrings.Common_Ok);
                return;
            }

            // ExecAsync gives the body a cancellation source, and its token is passed on to the
            // service call.
            await ExecAsync(async ct =>
            {
                var connected = await _lanlaTixService.Login(Login, Password, ct.Token).Forget();

                // The switch has no default, so a result not listed here shows no dialog and
                // navigates nowhere.
                switch (connected)
                {
                    case LanlaTixAuth.Connected:
                        // On attribue l'utilisateur comme étant un des utilisateurs autorisée
                        App.Application.RegisterStart<VideoListViewModel>();

                        // The start registration has already been replaced when navigation begins.
                        // The password is cleared only after the navigation has been awaited.
                        await ShowViewModel<VideoListViewModel>();
                        // Only a successful login clears the password. On failure it stays in
                        // place so the user can correct it and retry.
                        Password = string.Empty;
                        break;
                    case LanlaTixAuth.InvalidAuth:
                        DialogService.ShowDialog(LocalizedStrings.Login_Error,
                            LocalizedStrings.Login_InvalidCredentials,
                            LocalizedStrings.Common_Ok);
                        break;
                    case LanlaTixAuth.NoOrders:
                        DialogService.ShowDialog(LocalizedStrings.Login_Error,
                            LocalizedStrings.DialogContent_NoOrder,
                            LocalizedStrings.Common_Ok);
                        break;
                    case LanlaTixAuth.UndefinedError:
                        DialogService.ShowDialog(LocalizedStrings.DialogTitle_Error,
                            LocalizedStrings.DialogContent_GenericError,
                            LocalizedStrings.Common_Ok);
                        break;
                }
            }).Forget();
        }

        private void ForgottenPasswordAction()
        {
            // The {lang} placeholder is replaced with the current language code. For example, a
            // code of "fr" puts /fr/ at the start of the path.
            WebViewService.Open("http://www.training-app.example/{lang}/mot-de-passe-oublie".Replace("{lang}", LocalizedStrings.CurrentIsoCode));
        }

        private void CGUAction()
        {
            // The navigation task is not awaited, so the command returns at once.
            ShowViewModel<CGUViewModel>();
        }

        private void LicencesAction()
        {
            ShowViewModel<LicencesViewModel>();
        }
    }
}
