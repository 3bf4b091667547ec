/*
 * Defines the Android application object, which registers itself for activity lifecycle callbacks
 * when the process starts and unregisters when it terminates. Each callback except the save-state
 * one logs under the tag TEST. A UI-hidden trim-memory notice marks the app as backgrounded, and
 * the next resumed activity clears that mark.
 */
using Android.App;
using Android.Content;
using Android.OS;

using Microsoft.Extensions.Logging;

using LanlaTix.Core;

namespace LanlaTix.Droid
{
	[Application(Icon = "@drawable/icon",
		RoundIcon = "@drawable/iconround",
		Banner = "@drawable/banner",
		Logo = "@drawable/banner",
		AllowBackup = false,
		FullBackupContent = false,
		SupportsRtl = true,
		Debuggable = false)]
	public class LanlaTixApplication : Application, IActivityLifecycleCallbacks
	{
		/// <summary>
		/// Set by OnTrimMemory at UiHidden and reset by the next OnActivityResumed.
		/// </summary>
		private bool _isBackground = false;

		/// <summary>
		/// The Android runtime binding uses this handle constructor to wrap the Java-side
		/// application object.
		/// </summary>
		public LanlaTixApplication(System.IntPtr handle, global::Android.Runtime.JniHandleOwnership transer)
			: base(handle, transer)
		{
		}

		public override void OnCreate()
		{
			base.OnCreate();
			// Registering here delivers every activity's lifecycle events in this process to this
			// instance.
			RegisterActivityLifecycleCallbacks(this);
			Android.Util.Log.Wtf("TEST", "Application.OnCreate");
		}

		public override void OnTerminate()
		{
			base.OnTerminate();
			UnregisterActivityLifecycleCallbacks(this);
			Android.Util.Log.Wtf("TEST", "Application.OnTerminate");
		}

		public override void OnTrimMemory(TrimMemory level)
		{
			base.OnTrimMemory(level);
			Android.Util.Log.Wtf("TEST", $"OnTrimMemory: {level}");
			// Android reports UiHidden once all of the app's UI is no longer visible, so this
			// level serves as the background signal.
			if (level == TrimMemory.UiHidden)
			{
				_isBackground = true;
			}
		}

		public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
		{
			Android.Util.Log.Wtf("TEST", "Application.OnActivityCreated");
		}

		public void OnActivityDestroyed(Activity activity)
		{
			Android.Util.Log.Wtf("TEST", "Application.OnActivityDestroyed");
		}

		public void OnActivityPaused(Activity activity)
		{
			Android.Util.Log.Wtf("TEST", "Application.OnActivityPaused");
		}

		public void OnActivityResumed(Activity activity)
		{
			Android.Util.Log.Wtf("TEST", "Application.OnActivityResumed");
			if (_isBackground)
			{
				_isBackground = false;
			}
		}

		public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
		{
			
		}

		public void OnActivityStarted(Activity activity)
		{
			Android.Util.Log.Wtf("TEST", "Application.OnActivityStarted");
		}

		public void OnActivityStopped(Activity activity)
		{
			Android.Util.Log.Wtf("TEST", "Application.OnActivityStopped");
		}
	}
}
