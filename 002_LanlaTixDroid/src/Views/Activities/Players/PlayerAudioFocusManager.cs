/*
 * Connects Android audio focus to the player service. RequestFocus asks the AudioManager for music
 * focus with this object as listener, then acquires a full Wi-Fi lock, which keeps the Wi-Fi radio
 * awake. Later focus changes drive the service: permanent loss stops it, transient loss pauses it
 * while keeping ManuallyPaused unchanged, ducking lowers the volume to 0.1, and regaining focus
 * resumes only a pause caused by transient loss, then restores full volume. The Wi-Fi lock is
 * dropped only by ReleaseWifiLock; Dispose just clears references.
 */
using Android.Content;
using Android.Media;
using Android.Net;
using Android.Net.Wifi;
using Android.Runtime;
using System;
using System.Threading.Tasks;

namespace LanlaTix.Droid.Views.Activities.Players
{
    public class PlayerAudioFocusManager : Java.Lang.Object, AudioManager.IOnAudioFocusChangeListener
    {
        public static string LOG_TAG = LocalizedStrings.ApplicationName;

        public IPlayerService _player { get; set; }

        AudioManager _audioManager;
        WifiManager _wifiManager;
        WifiManager.WifiLock _wifiLock;

        protected PlayerAudioFocusManager(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public PlayerAudioFocusManager(IPlayerService playerService)
        {
            _player = playerService;
        }

        /// <summary>
        /// Declared async void, so the system callback returns at the first await while the service
        /// call completes later.
        /// </summary>
        public async void OnAudioFocusChange([GeneratedEnum] AudioFocus focusChange)
        {
            if (_player != null)
                switch (focusChange)
                {
                    case AudioFocus.Loss:
                        await _player.Stop();
                        break;

                    case AudioFocus.LossTransient:
                        // TransientPaused is set before pausing so that the Gain case can
                        // recognise this pause as one it may resume.
                        _player.TransientPaused = true;
                        var manuallyPaused = _player.ManuallyPaused;
                        await _player.Pause();
                        // This pause is not the user's, so the flag keeps the value it had before.
                        _player.ManuallyPaused = manuallyPaused;
                        break;

                    case AudioFocus.LossTransientCanDuck:
                        // Lowers the volume to 10%; the Gain case sets it back to 1.
                        await _player.SetVolume(0.1f);
                        break;

                    case AudioFocus.Gain:
                        // Example: the user paused, then a call took transient focus.
                        // TransientPaused and ManuallyPaused are both true, so Gain does not
                        // resume, but it still restores the volume and clears TransientPaused.
                        if (_player.TransientPaused && !_player.ManuallyPaused)
                            await _player.Resume();

                        await _player.SetVolume(1f);
                        _player.TransientPaused = false;
                        break;
                }
        }

        public async Task<AudioFocusRequest> RequestFocus(Context context)
        {
            _audioManager = context.GetSystemService(Context.AudioService) as AudioManager;

            // The result is returned even when focus is not granted, and the Wi-Fi lock is
            // acquired either way.
            var audioResult = _audioManager.RequestAudioFocus(this,
                                 Stream.Music,
                                 Android.Media.AudioFocus.Gain);

            if (audioResult != Android.Media.AudioFocusRequest.Granted)
                Android.Util.Log.Error(LOG_TAG, "BasePlayerView -> RequestFocus : Could not get audio focus");

            AquireWifiLock(context);

            return audioResult;
        }

        /// <summary>
        /// Creates the lock once and reuses it. Without reference counting, a single Release frees
        /// it however many times Acquire was called; the IsHeld check skips a second Acquire.
        /// </summary>
        void AquireWifiLock(Context context)
        {
            if (_wifiLock == null)
            {
                _wifiManager = (WifiManager)context.GetSystemService(Context.WifiService);
                _wifiLock = _wifiManager.CreateWifiLock(WifiMode.Full, "lanlatix_wifi_lock");
                _wifiLock.SetReferenceCounted(false);
            }

            if (!_wifiLock.IsHeld)
                _wifiLock.Acquire();
        }

        public void ReleaseWifiLock()
        {
            try
            {
                // A null or unheld lock returns early and keeps the field. After a release, or an
                // exception that is logged, the field is set to null, so the next RequestFocus
                // creates a new lock.
                if (_wifiLock == null || !_wifiLock.IsHeld)
                    return;

                _wifiLock.Release();
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error(LOG_TAG, "BasePlayerView -> ReleaseWifiLock : " + ex.Message);
            }

            _wifiLock = null;
        }

        /// <summary>
        /// This clears the references without releasing the Wi-Fi lock; ReleaseWifiLock has to be
        /// called before it to drop the lock.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _player = null;
                _audioManager = null;
                _wifiManager = null;
                _wifiLock = null;
            }

            base.Dispose(disposing);
        }
    }
}
