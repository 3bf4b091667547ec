/*
 * Opens a link outside the app by firing an ActionView intent from the current activity, so
 * whichever installed app handles the URI shows it.
 */
using Android.App;
using Android.Content;
using LanlaTix.Core.Services.Contracts;
using Xamarin.Essentials;
using Uri = Android.Net.Uri;

namespace LanlaTix.Droid.Plugins
{
    public class WebViewService : IWebViewService
    {
      
        public Activity CurrentActivity => Xamarin.Essentials.Platform.CurrentActivity;

        public void Open(string url)
        {
            Intent intent = new Intent(Intent.ActionView);
            intent.SetData(Uri.Parse(url));
            CurrentActivity.StartActivity(intent);
        }
    }
}
