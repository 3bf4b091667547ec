// Plain stand-in for the Android framework (Android.Media audio focus, Android.Net.Wifi locks): written from this project's calls.
using Android.Runtime;

namespace Android.Media
{
    public enum AudioFocus
    {
        LossTransientCanDuck = -3,
        LossTransient = -2,
        Loss = -1,
        None = 0,
        Gain = 1
    }

    public enum AudioFocusRequest
    {
        Granted = 1
    }

    public enum Stream
    {
        Music = 3
    }

    public partial class AudioManager : Java.Lang.Object
    {
        public const string ActionAudioBecomingNoisy = "android.media.AUDIO_BECOMING_NOISY";

        /// <summary>
        /// Always granted here, with the listener kept on Host; Android may refuse.
        /// </summary>
        public AudioFocusRequest RequestAudioFocus(IOnAudioFocusChangeListener l, Stream streamType, AudioFocus durationHint)
        {
            Host.FocusListener = l;
            return AudioFocusRequest.Granted;
        }

        public partial interface IOnAudioFocusChangeListener
        {
            void OnAudioFocusChange([GeneratedEnum] AudioFocus focusChange);
        }
    }
}

namespace Android.Net.Wifi
{
    public enum WifiMode
    {
        Full = 1
    }

    public partial class WifiManager : Java.Lang.Object
    {
        public WifiLock CreateWifiLock(WifiMode lockType, string tag) => new WifiLock();

        public partial class WifiLock : Java.Lang.Object
        {
            bool _counted = true;
            int _count;

            public bool IsHeld => _count > 0;

            public void SetReferenceCounted(bool value) => _counted = value;

            public void Acquire() => _count = _counted ? _count + 1 : 1;

            /// <summary>
            /// Extra releases stop at zero; Android throws for an under-locked counted lock.
            /// </summary>
            public void Release() => _count = _counted && _count > 0 ? _count - 1 : 0;
        }
    }
}
