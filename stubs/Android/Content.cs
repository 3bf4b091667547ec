// Plain stand-in for the Android framework (Android.Content, Android.Content.Res, Android.Net, Android.Util, Android.Telephony): written from this project's calls.
using System;
using System.Collections.Generic;
using System.IO;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Net.Wifi;
using Android.Runtime;
using Android.Util;

namespace Android.Content
{
    public partial class Context : Java.Lang.Object
    {
        public const string AudioService = "audio";
        public const string WifiService = "wifi";
        static Android.Media.AudioManager _audio;
        static WifiManager _wifi;

        public Context()
        {
        }

        public Context(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public virtual Resources Resources => Resources.Shared;

        public AssetManager Assets => new AssetManager();

        public PackageManager PackageManager => new PackageManager();

        public string PackageName => (string)ResTable.Manifest?.Attribute("package") ?? "";

        public virtual Context ApplicationContext => (Context)Host.Application ?? this;

        public ApplicationInfo ApplicationInfo => new ApplicationInfo { Name = Host.Application?.GetType().FullName };

        public string GetString(int resId) => ResTable.String(resId);

        /// <summary>
        /// Only the audio and wifi names give a manager here, one per process and shared by every
        /// context; other services Android offers, such as connectivity, give null.
        /// </summary>
        public Java.Lang.Object GetSystemService(string name) => name switch
        {
            AudioService => _audio ??= new Android.Media.AudioManager(),
            WifiService => _wifi ??= new WifiManager(),
            _ => null
        };

        public virtual void StartActivity(Intent intent) => Host.Start(intent);

        /// <summary>
        /// Always returns null, where Android returns the current sticky broadcast matching the
        /// filter, if there is one.
        /// </summary>
        public Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (Host.Receivers)
            {
                Host.Receivers.Add((receiver, filter, this));
            }
            return null;
        }

        /// <summary>
        /// A receiver that was never registered is silently ignored here, while Android throws
        /// IllegalArgumentException.
        /// </summary>
        public void UnregisterReceiver(BroadcastReceiver receiver)
        {
            lock (Host.Receivers)
            {
                Host.Receivers.RemoveAll(r => r.Receiver == receiver);
            }
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTask = 0x8000,
        NewTask = 0x10000000,
        NoHistory = 0x40000000
    }

    public partial class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        readonly Dictionary<string, object> _extras = new Dictionary<string, object>();

        public Intent(string action)
        {
            Action = action;
        }

        /// <summary>
        /// The package context is ignored, and the type alone picks the activity.
        /// </summary>
        public Intent(Context packageContext, Type type)
        {
            ActivityType = type;
        }

        public string Action { get; set; }

        public Android.Net.Uri Data { get; set; }

        public ActivityFlags Flags { get; set; }

        public Type ActivityType { get; set; }

        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            return this;
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            _extras[name] = value;
            return this;
        }

        public string GetStringExtra(string name) => _extras.TryGetValue(name, out var v) ? v as string : null;
    }

    public partial class IntentFilter : Java.Lang.Object
    {
        readonly List<string> _actions = new List<string>();

        public IntentFilter()
        {
        }

        public IntentFilter(string action)
        {
            AddAction(action);
        }

        public void AddAction(string action) => _actions.Add(action);

        public bool HasAction(string action) => _actions.Contains(action);
    }

    public abstract partial class BroadcastReceiver : Java.Lang.Object
    {
        public BroadcastReceiver()
        {
        }

        public BroadcastReceiver(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public abstract void OnReceive(Context context, Intent intent);
    }

    public partial interface IDialogInterface
    {
    }

    public partial interface IDialogInterfaceOnDismissListener
    {
        void OnDismiss(IDialogInterface dialog);
    }
}

namespace Android.Content.Res
{
    public enum Orientation
    {
        Portrait = 1
    }

    public partial class Configuration : Java.Lang.Object
    {
        public Orientation Orientation { get; set; } = Orientation.Portrait;
    }

    public partial class Resources : Java.Lang.Object
    {
        internal static readonly Resources Shared = new Resources();

        public Configuration Configuration { get; } = new Configuration();

        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();

        public Color GetColor(int id) => new Color(ResTable.Color(id));

        /// <summary>
        /// Ids that are not colors give an empty ShapeDrawable instead of the drawable Android
        /// would load from the resource.
        /// </summary>
        public Drawable GetDrawable(int id, Theme theme)
        {
            GetResourceEntryName(id);
            return ResTable.IsColor(id) ? new ColorDrawable(GetColor(id)) : new ShapeDrawable();
        }

        public string GetResourceEntryName(int resid) => ResTable.Name(resid) ?? throw new NotFoundException("Unable to find resource ID #0x" + resid.ToString("x"));

        public int GetIdentifier(string name, string defType, string defPackage) => ResTable.Id(defType, name);

        public partial class Theme : Java.Lang.Object
        {
        }

        public partial class NotFoundException : Java.Lang.Exception
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }
    }

    public partial class ColorStateList : Java.Lang.Object
    {
        /// <summary>
        /// The color is dropped, where Android returns a list holding it.
        /// </summary>
        public static ColorStateList ValueOf(Color color) => new ColorStateList();
    }

    public partial class AssetManager : Java.Lang.Object
    {
        public Stream Open(string fileName)
        {
            var path = ResTable.Base("Assets", fileName);
            return File.Exists(path) ? File.OpenRead(path) : throw new Java.IO.IOException(fileName);
        }
    }
}

namespace Android.Net
{
    public sealed partial class Uri : Java.Lang.Object
    {
        readonly string _value;

        Uri(string value)
        {
            _value = value;
        }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public override string ToString() => _value;
    }
}

namespace Android.Util
{
    public static partial class Log
    {
        /// <summary>
        /// Nothing is logged and 0 is returned, while Android writes to logcat and returns the
        /// number of bytes written.
        /// </summary>
        public static int Debug(string tag, string msg) => 0;
        public static int Error(string tag, string msg) => 0;
        public static int Wtf(string tag, string msg) => 0;
    }

    public partial interface IAttributeSet
    {
        string GetAttributeValue(string namespaceURI, string name);
    }

    public enum DisplayMetricsDensity
    {
        Default = 160,
        Xxhigh = 480
    }

    public partial class DisplayMetrics : Java.Lang.Object
    {
        public DisplayMetricsDensity DensityDpi { get; set; } = DisplayMetricsDensity.Xxhigh;
    }
}

namespace Android.Telephony
{
    public partial class TelephonyManager : Java.Lang.Object
    {
        public const string ActionPhoneStateChanged = "android.intent.action.PHONE_STATE";
        public const string ExtraState = "state";
        public const string ExtraStateRinging = "RINGING";
    }
}
