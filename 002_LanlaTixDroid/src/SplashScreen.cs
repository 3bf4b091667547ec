/*
 * Launcher activity that shows the splash theme in portrait while MvvmCross runs Setup, then
 * starts crash reporting. NoHistory keeps it off the back stack once the first view opens.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using MvvmCross.Platforms.Android.Views;
using LanlaTix.Core;

namespace LanlaTix.Droid
{
    [Activity(Theme = "@style/Theme.Splash"
        , MainLauncher = true
        , NoHistory = true
        , ScreenOrientation = ScreenOrientation.Portrait
        , Icon = "@mipmap/icon")]
    public class SplashScreen : MvxSplashScreenActivity<Setup, App>
    {
        /// <summary>
        /// Passing 0 means no layout resource, so only the splash theme is drawn.
        /// </summary>
        public SplashScreen() : base(0)
        { }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Xamarin.Essentials must be initialized with an activity before
            // Platform.CurrentActivity, which the converters and helpers read, can return one.
            Xamarin.Essentials.Platform.Init(this, bundle);

            // Accepting every report means each crash is sent without further filtering.
            Microsoft.AppCenter.Crashes.Crashes.ShouldProcessErrorReport = report => true;

            Microsoft.AppCenter.AppCenter.Start("APP_CENTER_APP_SECRET",
                   typeof(Microsoft.AppCenter.Crashes.Crashes));
        }
    }
}
