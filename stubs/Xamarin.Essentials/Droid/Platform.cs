// Stand-in for Xamarin.Essentials (Platform on Android): CurrentActivity follows the created/resumed activity through the application's lifecycle callbacks.
using Android.App;
using Android.OS;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        static Application _registeredOn;

        /// <summary>
        /// The activity is held by a strong reference. Xamarin.Essentials keeps the current
        /// activity in a weak reference.
        /// </summary>
        public static Activity CurrentActivity { get; private set; }

        public static void Init(Activity activity, Bundle bundle)
        {
            CurrentActivity = activity;
            var application = activity?.Application;
            if (application != null && application != _registeredOn)
            {
                _registeredOn = application;
                application.RegisterActivityLifecycleCallbacks(new Callbacks());
            }
        }

        class Callbacks : Java.Lang.Object, IActivityLifecycleCallbacks
        {
            public void OnActivityCreated(Activity activity, Bundle savedInstanceState) => CurrentActivity = activity;

            public void OnActivityResumed(Activity activity) => CurrentActivity = activity;

            public void OnActivityDestroyed(Activity activity)
            {
                if (CurrentActivity == activity)
                    CurrentActivity = null;
            }

            public void OnActivityPaused(Activity activity)
            {
            }

            public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
            {
            }

            public void OnActivityStarted(Activity activity)
            {
            }

            public void OnActivityStopped(Activity activity)
            {
            }
        }
    }
}
