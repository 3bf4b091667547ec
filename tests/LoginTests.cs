using Android.Runtime;
using LanlaTix.Droid.Views.Activities;
using Xunit;

namespace LanlaTix.Tests
{
    // The first screens, through the device program: start, sign-in, version, forgotten password,
    // terms and licences.
    public class LoginTests
    {
        [Fact]
        public void StartWithoutSessionShowsLoginWithTheManifestVersion()
        {
            using var app = new AppSession();

            Assert.StartsWith("== LoginView\n", app.Screen);
            Assert.Equal("LoginView_Version: v1.0", app.Line("LoginView_Version"));
            // Exactly one activity is open at start, the login one.
            Assert.Single(Host.Activities);
        }

        [Fact]
        public void SignInChecksEachFieldThenShowsTheServerAnswer()
        {
            using var app = new AppSession();

            // With both fields empty the e-mail is checked first; the password message only comes
            // once an e-mail is typed.
            app.Run("tap LoginView_ButtonLogin");
            Assert.StartsWith("== AlertOneChoiceDialog", app.Screen);
            Assert.Equal("content: Veuillez saisir votre adresse e-mail.", app.Line("content"));
            Assert.StartsWith("== LoginView", app.Run("tap acceptButton"));

            app.Run("type LoginView_InputLogin " + AppSession.Email, "tap LoginView_ButtonLogin");
            Assert.Equal("content: Veuillez saisir votre mot de passe.", app.Line("content"));

            app.Run("tap acceptButton", "type LoginView_InputPassword wrong", "tap LoginView_ButtonLogin");
            Assert.Equal("content: Adresse e-mail ou mot de passe incorrect.", app.Line("content"));

            // An unknown address with the right password gets the same message as a wrong
            // password, so the dialog does not tell which field was wrong.
            app.Run("tap acceptButton", "type LoginView_InputLogin nobody@example.com", "type LoginView_InputPassword " + AppSession.Password, "tap LoginView_ButtonLogin");
            Assert.Equal("content: Adresse e-mail ou mot de passe incorrect.", app.Line("content"));

            app.Run("tap acceptButton");
            app.SignIn();
            // The right credentials on a session built without orders give a server answer in a
            // dialog, and the app stays on login.
            Assert.Equal("content: Aucune commande n'a été trouvée pour ce compte.", app.Line("content"));
            Assert.StartsWith("== LoginView", app.Run("tap acceptButton"));
            // The typed password is kept after that answer, unlike a sign-in with orders, which
            // empties it.
            Assert.Equal(AppSession.Password, app.Top<LoginView>().ViewModel.Password);
        }

        [Fact]
        public void SignInWithTheServerStoppedShowsNoConnection()
        {
            using var app = new AppSession();
            // Stopping the server before the request makes the connection fail, which the app must
            // show as no Internet connection.
            app.Server.Stop();

            app.SignIn();

            Assert.Equal("content: Aucune connexion Internet. Vérifiez votre connexion et réessayez.", app.Line("content"));
            Assert.StartsWith("== LoginView", app.Run("tap acceptButton"));
        }

        [Fact]
        public void ForgottenPasswordOpensTheLocalizedPageInTheBrowser()
        {
            using var app = new AppSession();

            app.Run("tap LoginView_ButtonForgottenPassword");

            // The browser line comes before the login screen: the page opens outside the app and
            // login stays on top.
            Assert.StartsWith("browser: http://www.training-app.example/fr/mot-de-passe-oublie\n== LoginView", app.Screen);
        }

        [Fact]
        public void TermsShowTheAssetPageAndBothWaysBackReturnToLogin()
        {
            using var app = new AppSession();

            app.Run("tap LoginView_ButtonCGU");
            Assert.StartsWith("== CGUView", app.Screen);
            Assert.Equal("WebView_Title: Conditions générales d'utilisation", app.Line("WebView_Title"));
            Assert.Contains("Conditions générales d'utilisation", app.Line("webview"));
            // The loading view must be gone once the page is shown.
            Assert.DoesNotContain("method_loading_view", app.Screen);

            Assert.StartsWith("== LoginView", app.Run("back"));
            app.Run("tap LoginView_ButtonCGU", "tap WebView_Toolbar");
            Assert.StartsWith("== LoginView", app.Screen);
            // One activity after both ways back means the terms page was closed, not left under
            // login.
            Assert.Single(Host.Activities);
        }

        [Fact]
        public void LicencesShowEachNoticeWithItsLicenceText()
        {
            using var app = new AppSession();

            var page = app.Run("tap LoginView_ButtonLicences");

            Assert.StartsWith("== LicencesView", page);
            Assert.Equal("WebView_Title: Licences", app.Line("WebView_Title"));
            var text = app.Line("webview");
            Assert.Contains("MvvmCross: Licence MS-PL", text);
            // The notice line and the text read from its licence file both appear in the page.
            Assert.Contains("MvvmCross is distributed under the terms of the Microsoft Public License (MS-PL).", text);
            Assert.Contains("PCLCrypto", text);
            Assert.StartsWith("== LoginView", app.Run("back"));
        }
    }
}
