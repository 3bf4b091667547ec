/*
 * Holds three small helpers for the player. HttpSourceFactory wraps ExoPlayer's default HTTP data
 * source factory and sets a fixed set of request headers on each data source it creates. The two
 * broadcast receivers pause the player service, but only while it is playing: one when audio is
 * about to become noisy, such as when headphones are unplugged, and one when the phone starts
 * ringing.
 */
using Android.Content;
using Android.Media;
using Android.Telephony;
using System.Linq;

namespace LanlaTix.Droid.Views.Activities.Players
{
    public class HttpSourceFactory : Java.Lang.Object, Com.Google.Android.Exoplayer2.Upstream.IDataSourceFactory
    {
        Com.Google.Android.Exoplayer2.Upstream.DefaultHttpDataSourceFactory _httpFactory;

        System.Collections.Generic.Dictionary<string, string> _headers;

        protected HttpSourceFactory(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public HttpSourceFactory(Com.Google.Android.Exoplayer2.Upstream.DefaultHttpDataSourceFactory httpFactory, System.Collections.Generic.Dictionary<string, string> headers)
        {
            _httpFactory = httpFactory;
            _headers = headers;
        }

        public HttpSourceFactory() : base()
        {
            // This constructor sets neither field, so _httpFactory and _headers stay null.
            Android.Util.Log.Debug("LanlaTix", "HttpSourceFactory called");
        }

        public Com.Google.Android.Exoplayer2.Upstream.IDataSource CreateDataSource()
        {
            // The as cast yields null if the created source is not a DefaultHttpDataSource; the ?.
            // below then skips the headers and null is returned.
            var ds = _httpFactory.CreateDataSource() as Com.Google.Android.Exoplayer2.Upstream.DefaultHttpDataSource;

            // A null or empty dictionary returns the source unchanged.
            if (_headers == null || !_headers.Any())
                return ds;

            // Each entry becomes one request property on the same source. For example, two entries
            // cause two SetRequestProperty calls.
            foreach (System.Collections.Generic.KeyValuePair<string, string> header in _headers)
                ds?.SetRequestProperty(header.Key, header.Value);

            return ds;
        }

        protected override void Dispose(bool disposing)
        {
            // This empties the caller's dictionary, since the field holds the same instance that
            // was passed in; it runs whether or not disposing is true.
            _headers?.Clear();
            _headers = null;

            base.Dispose(disposing);
        }
    }

    public class HeadSetBroadcastReceiver : BroadcastReceiver
    {
        readonly IPlayerService _playerService;

        protected HeadSetBroadcastReceiver(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public HeadSetBroadcastReceiver(IPlayerService playerService)
        {
            _playerService = playerService;
        }

        public override void OnReceive(Context context, Intent intent)
        {
            var action = intent.Action;

            // Other broadcasts delivered to this receiver are ignored, and nothing here resumes
            // playback afterwards.
            if (action == AudioManager.ActionAudioBecomingNoisy
                && _playerService.IsPlaying)
                _playerService?.Pause();
        }
    }

    public class PhoneStateBroadcastReceiver : BroadcastReceiver
    {
        readonly IPlayerService _playerService;

        protected PhoneStateBroadcastReceiver(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public PhoneStateBroadcastReceiver(IPlayerService playerService)
        {
            _playerService = playerService;
        }

        public override void OnReceive(Context context, Intent intent)
        {
            // The phone state comes from the EXTRA_STATE extra. Only the ringing state pauses;
            // off-hook and idle do nothing.
            var action = intent.GetStringExtra(TelephonyManager.ExtraState);

            if (action == TelephonyManager.ExtraStateRinging
                && _playerService.IsPlaying)
                _playerService?.Pause();
        }
    }
}
