// Plain stand-in for the Android framework (Android.App, Android.OS, Android.Content.PM): written from this project's calls.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    public partial interface IActivityLifecycleCallbacks
    {
        void OnActivityCreated(Activity activity, Bundle savedInstanceState);
        void OnActivityDestroyed(Activity activity);
        void OnActivityPaused(Activity activity);
        void OnActivityResumed(Activity activity);
        void OnActivitySaveInstanceState(Activity activity, Bundle outState);
        void OnActivityStarted(Activity activity);
        void OnActivityStopped(Activity activity);
    }

    public enum TrimMemory
    {
        UiHidden = 20
    }

    public partial class Application : Context
    {
        internal readonly List<IActivityLifecycleCallbacks> Callbacks = new List<IActivityLifecycleCallbacks>();

        public Application(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
            Host.Application = this;
        }

        public virtual void OnCreate()
        {
        }

        public virtual void OnTerminate()
        {
        }

        public virtual void OnTrimMemory(TrimMemory level)
        {
        }

        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => Callbacks.Add(callback);

        public void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => Callbacks.Remove(callback);
    }

    public partial class Activity : Context
    {
        internal bool NoHistory;
        internal int Stage;

        public Activity()
        {
            Window = new Window(this);
        }

        public Activity(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
            Window = new Window(this);
        }

        public Intent Intent { get; set; }

        public string Title { get; set; }

        public Window Window { get; }

        public ScreenOrientation RequestedOrientation { get; set; }

        public bool IsDestroyed { get; private set; }

        public Application Application => Host.Application;

        public LayoutInflater LayoutInflater => new LayoutInflater(this);

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        public virtual void OnConfigurationChanged(Configuration newConfig)
        {
        }

        public virtual void OnBackPressed() => Finish();

        public virtual void Finish()
        {
            Host.Finish(this);
        }

        public virtual void SetContentView(int layoutResID) => SetContentView(LayoutInflater.Inflate(layoutResID, (ViewGroup)Window.DecorView, false));

        public virtual void SetContentView(View view) => Window.SetContentView(view);

        public virtual View FindViewById(int id) => Window.DecorView.FindViewById(id);

        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        public void RunOnUiThread(Action action) => Host.OnUi(action);

        internal void Move(int stage)
        {
            // This stub never dispatches OnActivitySaveInstanceState, which Android calls when an
            // activity is stopped.
            var cbs = Host.Application?.Callbacks.ToArray() ?? new IActivityLifecycleCallbacks[0];
            void Each(Action<IActivityLifecycleCallbacks> f) => Array.ForEach(cbs, f);
            while (Stage < stage && !IsDestroyed)
            {
                switch (++Stage)
                {
                    case 1:
                        // The bundle is always null here, whereas Android passes the saved state
                        // when it recreates an activity.
                        OnCreate(null);
                        // Here the callbacks fire after the whole override has run, so after any
                        // code that follows base.OnCreate. On Android they fire from within the
                        // base onCreate, before that code.
                        Each(c => c.OnActivityCreated(this, null));
                        break;
                    case 2:
                        OnStart();
                        Each(c => c.OnActivityStarted(this));
                        break;
                    default:
                        OnResume();
                        Each(c => c.OnActivityResumed(this));
                        break;
                }
            }
            while (Stage > stage)
            {
                switch (Stage--)
                {
                    case 3:
                        OnPause();
                        Each(c => c.OnActivityPaused(this));
                        break;
                    case 2:
                        OnStop();
                        Each(c => c.OnActivityStopped(this));
                        break;
                    default:
                        IsDestroyed = true;
                        OnDestroy();
                        Each(c => c.OnActivityDestroyed(this));
                        break;
                }
            }
        }
    }

    public partial class Dialog : Java.Lang.Object, IDialogInterface
    {
        bool _created;
        IDialogInterfaceOnDismissListener _dismissListener;

        public Dialog(Context context)
        {
            Context = context;
            Window = new Window(context);
        }

        public Dialog(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
            Window = new Window(null);
        }

        public Context Context { get; }

        public Window Window { get; }

        public bool IsShowing => Host.dialogs.Contains(this);

        public bool Cancelable { get; private set; } = true;

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnStop()
        {
        }

        public void SetContentView(int layoutResID) => SetContentView(new LayoutInflater(Context).Inflate(layoutResID, (ViewGroup)Window.DecorView, false));

        public void SetContentView(View view) => Window.SetContentView(view);

        public View FindViewById(int id) => Window.DecorView.FindViewById(id);

        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        public void SetCancelable(bool flag) => Cancelable = flag;

        public void SetCanceledOnTouchOutside(bool cancel)
        {
            Cancelable |= cancel;
        }

        public void SetOnDismissListener(IDialogInterfaceOnDismissListener listener) => _dismissListener = listener;

        public virtual void Show()
        {
            if (IsShowing)
            {
                return;
            }
            if (!_created)
            {
                _created = true;
                OnCreate(null);
            }
            Host.dialogs.Add(this);
            OnStart();
        }

        public virtual void Dismiss()
        {
            if (Host.dialogs.Remove(this))
            {
                OnStop();
                // The listener is called at once in this stub, whereas Android posts a dismiss
                // message to a handler, so the listener runs later.
                _dismissListener?.OnDismiss(this);
            }
        }

        public virtual void Cancel() => Dismiss();

        public virtual void OnBackPressed()
        {
            if (Cancelable)
            {
                Cancel();
            }
        }
    }

    public partial class AlertDialog : Dialog
    {
        public AlertDialog(Context context) : base(context)
        {
        }

        public AlertDialog(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public partial class ActivityAttribute : Attribute
    {
        public string Theme { get; set; }
        public string Icon { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public partial class ApplicationAttribute : Attribute
    {
        public string Icon { get; set; }
        public string RoundIcon { get; set; }
        public string Banner { get; set; }
        public string Logo { get; set; }
        public bool AllowBackup { get; set; }
        public bool FullBackupContent { get; set; }
        public bool SupportsRtl { get; set; }
        public bool Debuggable { get; set; }
    }
}

namespace Android.OS
{
    public partial class Bundle : Java.Lang.Object
    {
    }

    public static partial class Build
    {
        public static partial class VERSION
        {
            /// <summary>
            /// Always Q (29) in this stub, whatever the device, whereas Android reports the running
            /// device's level.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Q;
        }
    }

    public enum BuildVersionCodes
    {
        N = 24,
        Q = 29
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation
    {
        Portrait = 1,
        Sensor = 4
    }

    public enum LaunchMode
    {
        SingleTask = 2,
        SingleInstance = 3
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 128,
        ScreenSize = 1024
    }

    public partial class PackageManager : Java.Lang.Object
    {
        /// <summary>
        /// The packageName and flags are ignored, so any name gives this app's version; Android
        /// throws NameNotFoundException for a package that is not installed.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, int flags)
        {
            var m = ResTable.Manifest;
            return new PackageInfo
            {
                VersionName = (string)m?.Attribute(System.Xml.Linq.XName.Get("versionName", "http://schemas.android.com/apk/res/android"))
            };
        }
    }

    public partial class PackageInfo : Java.Lang.Object
    {
        public string VersionName { get; set; }
    }

    public partial class ApplicationInfo : Java.Lang.Object
    {
        public string Name { get; set; }
    }
}
