/*
 * Shared ExoPlayer plumbing for player activities: Play builds the player if there is none, asks
 * the subclass through SetMediaPlayerDataSource to load the media, and then requests audio focus
 * through PlayerAudioFocusManager. GetSource turns a video URL and an optional subtitle URL into
 * one media source, and every HTTP request goes through GetHttpFactory so RequestHeaders are
 * attached. Headset-unplug and phone-state receivers, both given this activity, are registered on
 * resume and removed on pause. Stop releases the player and clears the field, so Play must run
 * again before Resume or SetVolume can reach a player.
 */
using Android.Content;
using Android.Media;
using Android.Util;
using MvvmCross;
using MvvmCross.Base;
using LanlaTix.Core.ViewModels;
using LanlaTix.Droid.Views.Activities.Bases;
using System;
using System.Threading.Tasks;
using Com.Google.Android.Exoplayer2;
using Com.Google.Android.Exoplayer2.Source;
using Com.Google.Android.Exoplayer2.Trackselection;
using Com.Google.Android.Exoplayer2.Upstream;
using Com.Google.Android.Exoplayer2.UI;
using Com.Google.Android.Exoplayer2.Util;
using Java.Net;
using LanlaTix.Core.Services.Contracts;
using Xmf2.Commons.MvxExtends.ViewModels;

namespace LanlaTix.Droid.Views.Activities.Players
{
    /// <summary>
    /// Generic over the view model and its navigation parameter; implementing IPlayerService lets
    /// callers drive playback through that interface.
    /// </summary>
    public abstract class BasePlayerView<ViewModel, TParameter>
        : BaseActivity<ViewModel, TParameter>, IPlayerService
        where ViewModel : LanlaTixViewModel<TParameter>
        where TParameter : class
    {
        /// <summary>
        /// Tag used by every Log call in this class, taken from the localized application name.
        /// </summary>
        public static string LOG_TAG = LocalizedStrings.ApplicationName;

        private IDialogService _dialogService;
        public bool UseNativeControls;

        /// <summary>
        /// Null until InitializePlayer first runs and again after Stop; IsPlaying, Resume, Stop and
        /// SetVolume all allow for null.
        /// </summary>
        private SimpleExoPlayer _mediaPlayer;
        private ExoPlayerEventsListener _exoPlayerEventsListener;
        private PlayerAudioFocusManager _playerAudioFocusManager;

        private BroadcastReceiver _headphoneReceiver;
        private PhoneStateBroadcastReceiver _phoneStateReceiver;

        /// <summary>
        /// Each subclass builds and prepares the media for the current player here; Play treats
        /// false or an exception as failure and then skips the audio focus request.
        /// </summary>
        public abstract Task<bool> SetMediaPlayerDataSource(string videoUrl, string subtitleUrl);

        /// <summary>
        /// When a subclass returns a view, InitializePlayer attaches each newly built player to it;
        /// null means the base class attaches nothing.
        /// </summary>
        protected virtual SimpleExoPlayerView ExoPlayerView { get; }

        /// <summary>
        /// Resolved from the MvvmCross IoC container on first use and cached in _dialogService.
        /// </summary>
        protected IDialogService DialogService => _dialogService ?? (_dialogService = Mvx.IoCProvider.Resolve<IDialogService>());

        public BasePlayerView() { }
        protected BasePlayerView(IntPtr ptr, Android.Runtime.JniHandleOwnership handle) : base(ptr, handle) { }

        /// <summary>
        /// Extra HTTP headers for video and subtitle requests; GetHttpFactory reads them each time
        /// it runs, so set them before Play.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, string> RequestHeaders { get; set; }

        protected SimpleExoPlayer Player => _mediaPlayer;

        protected override void OnResume()
        {
            base.OnResume();
            // Runs on every resume; the null checks inside RegisterBrodcastReceivers turn a second
            // registration into a no-op.
            RegisterBrodcastReceivers();
        }

        protected override void OnPause()
        {
            // Unregistering before base.OnPause keeps headset and call broadcasts from reaching a
            // paused activity.
            UnRegisterBrodcastReceivers();
            base.OnPause();
        }

        /// <summary>
        /// Set true by Pause and false by Resume and PlayerView.Play, recording whether playback
        /// was paused through Pause.
        /// </summary>
        public bool ManuallyPaused { get; set; }
        public bool TransientPaused { get; set; }

        /// <summary>
        /// True only in the ready state, whatever PlayWhenReady is, so a loaded player that is
        /// paused still reports true; false when there is no player.
        /// </summary>
        public bool IsPlaying => _mediaPlayer?.PlaybackState == Com.Google.Android.Exoplayer2.Player.StateReady;
        public bool CanResume => _mediaPlayer.PlaybackState == Com.Google.Android.Exoplayer2.Player.StateBuffering;

        public virtual async Task<bool> Play(string videoUrl = null, string subtitleUrl = null)
        {
            // Only null fails at once without building a player; an empty string is passed on to
            // the subclass.
            if (videoUrl == null)
            {
                return await Task.FromResult(false);
            }

            var success = false;

            try
            {
                // The player is built once and reused until Stop releases it; later calls only
                // rebuild the track selector, which the existing player does not pick up.
                InitializePlayer();
                // ConfigureAwait(false) means the rest of Play, including the audio focus request,
                // may continue off the UI thread.
                success = await SetMediaPlayerDataSource(videoUrl, subtitleUrl).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // Exceptions from building the player or loading the source are logged and become
                // a false result instead of propagating.
                success = false;
                Log.Debug(LOG_TAG, ex.Message);
            }

            if (success)
            {
                try
                {
                    // Created on the first successful load and reused by every later Play.
                    _playerAudioFocusManager ??= new PlayerAudioFocusManager(this);

                    var result = await _playerAudioFocusManager.RequestFocus(ApplicationContext);
                    // Play reports true only when the media loaded and focus was granted; if focus
                    // is refused, the loaded source is left in place.
                    return await Task.FromResult(result == AudioFocusRequest.Granted);
                }
                catch (Exception ex)
                {
                    Log.Debug(LOG_TAG, "Could not get audio focus : " + ex.Message);
                    return await Task.FromResult(false);
                }
            }

            return false;
        }

        public async Task<bool> Seek(TimeSpan position)
        {
            // Position is converted to whole milliseconds, so 1.5 seconds becomes 1500; nothing
            // happens without a player.
            Player?.SeekTo((long)position.TotalMilliseconds);
            return await Task.FromResult(false);
        }

        public async Task<bool> Resume()
        {
            if (_mediaPlayer == null)
            {
                return await Task.FromResult(false);
            }

            // PlayWhenReady starts playback as soon as the player is ready; the returned value is
            // read back from the player.
            _mediaPlayer.PlayWhenReady = true;
            ManuallyPaused = false;

            return await Task.FromResult(_mediaPlayer.PlayWhenReady);
        }

        public virtual Task Pause()
        {
            _mediaPlayer.PlayWhenReady = false;
            ManuallyPaused = true;

            return Task.CompletedTask;
        }

        public virtual async Task Stop()
        {
            // Stop and release run on the player's own thread, and the field is cleared so a later
            // Play builds a new player.
            Player?.Stop();
            Player?.Release();
            _mediaPlayer = null;

            // Only the wifi lock is released; the focus manager itself is kept, so a later Play
            // reuses it.
            _playerAudioFocusManager?.ReleaseWifiLock();
        }

        public async Task SetVolume(float volume)
        {
            // Without a player the volume is dropped, not stored for a player built later.
            if (_mediaPlayer != null)
            {
                _mediaPlayer.Volume = volume;
            }
        }

        /// <summary>
        /// Builds a new track selector on each call, but the player is built with it only when none
        /// exists.
        /// </summary>
        private void InitializePlayer()
        {
            var trackSelector = new DefaultTrackSelector(this);
            var parametersBuilder = trackSelector.BuildUponParameters();
            // When the source offers several text tracks, the one whose language matches
            // LocalizedStrings.CurrentIsoCode is preferred.
            parametersBuilder.SetPreferredTextLanguage(LocalizedStrings.CurrentIsoCode);
            trackSelector.SetParameters(parametersBuilder);

            if (_mediaPlayer == null)
            {
                // Buffer durations in milliseconds: keep at least 25 s and at most 50 s buffered,
                // start playback once 1.5 s are loaded, and resume after a stall once 2 s are
                // loaded.
                var loadControl = new DefaultLoadControl.Builder()
                    .SetBufferDurationsMs(25000, 50000, 1500, 2000)
                    .CreateDefaultLoadControl();

                // Extension renderers are used in preference to the platform's own renderers when
                // both can handle a format.
                var renderersFactory = new DefaultRenderersFactory(ApplicationContext)
                    .SetExtensionRendererMode(DefaultRenderersFactory.ExtensionRendererModePrefer);

                _mediaPlayer = new SimpleExoPlayer.Builder(ApplicationContext, renderersFactory)
                    .SetLoadControl(loadControl)
                    .SetTrackSelector(trackSelector)
                    .Build();

                // The listener receives the player, this activity and HandlePlayBackackException,
                // which turns playback errors into a dialog.
                _exoPlayerEventsListener = new ExoPlayerEventsListener(_mediaPlayer, this, HandlePlayBackackException);
                _mediaPlayer.AddListener(_exoPlayerEventsListener);


                if (ExoPlayerView != null)
                {
                    // This assignment happens only when a new player is built, so ExoPlayerView
                    // must already return its view at that point.
                    ExoPlayerView.Player = _mediaPlayer;
                }
            }
        }

        /// <summary>
        /// Returns null for a null or empty video URL, the video source alone when the subtitle URL
        /// is null or empty, and otherwise both sources merged into one.
        /// </summary>
        protected async Task<IMediaSource> GetSource(string videoUrl, string subtitleUrl)
        {
            if (String.IsNullOrEmpty(videoUrl))
            {
                return null;
            }

            var videoSource = await GetVideoSource(videoUrl).ConfigureAwait(false);

            if (!string.IsNullOrEmpty(subtitleUrl))
            {
                var subtitleSource = await GetSubtitleSource(subtitleUrl).ConfigureAwait(false);
                // MergingMediaSource plays both sources together, so the VTT file shows up as a
                // text track next to the video's own tracks.
                var mergedSource = new MergingMediaSource(new IMediaSource[] { videoSource, subtitleSource });

                return mergedSource;
            }

            return videoSource;
        }

        protected async Task<IMediaSource> GetVideoSource(string url)
        {
            Android.Util.Log.Error(LOG_TAG, "BasePlayerView -> Create MediaSource for Video : " + url);

            var mediaUri = Android.Net.Uri.Parse(url);
            // ProgressiveMediaSource loads the URL as a single media file, not as an adaptive
            // stream manifest.
            return new ProgressiveMediaSource.Factory(GetHttpFactory())
                .CreateMediaSource(mediaUri);
        }

        protected async Task<IMediaSource> GetSubtitleSource(string url)
        {
            Android.Util.Log.Error(LOG_TAG, "BasePlayerView -> Create MediaSource for Subtitle : " + url);

            // The subtitle format is declared as WebVTT, with the URL as its id and "fr" as its
            // language, which is the value the track selector compares with the preferred text
            // language.
            var subtitle = Com.Google.Android.Exoplayer2.Format.CreateTextSampleFormat(url, MimeTypes.TextVtt, Com.Google.Android.Exoplayer2.Format.NoValue, "fr", null);

            // C.TimeUnset leaves the subtitle's duration unknown.
            var subtitleSource = new SingleSampleMediaSource.Factory(GetHttpFactory())
                                        .CreateMediaSource(Android.Net.Uri.Parse(url), subtitle, C.TimeUnset);

            return subtitleSource;
        }

        /// <summary>
        /// Builds a new bandwidth meter and HTTP factory on every call, so the video source and the
        /// subtitle source each get their own; the user agent comes from ApplicationInfo.Name.
        /// </summary>
        protected IDataSourceFactory GetHttpFactory()
        {

            var bandwidthMeter = new DefaultBandwidthMeter.Builder(ApplicationContext)
                .Build();

            var httpDataSourceFactory =
                new DefaultHttpDataSourceFactory(Com.Google.Android.Exoplayer2.Util.Util.GetUserAgent(ApplicationContext, ApplicationInfo.Name), bandwidthMeter);

            // HttpSourceFactory receives RequestHeaders as they are at this call.
            return new HttpSourceFactory(httpDataSourceFactory, RequestHeaders);
        }

        private void HandlePlayBackackException(Exception ex)
        {
            // Only an UnknownHostException that is the direct inner exception counts as no
            // connection; a timeout, or a null exception, leads to the generic error dialog
            // instead.
            var isNetworkError = ex?.InnerException as UnknownHostException;

            if (isNetworkError != null)
            {
                // Both dialogs run the view model's CloseCommand as their OK action, so any
                // playback error ends by leaving the screen.
                DialogService.ShowDialog(LocalizedStrings.DialogTitle_NoInternetConnection, LocalizedStrings.DialogContent_NoInternetConnection, LocalizedStrings.Common_Ok, () => base.ViewModel.CloseCommand?.Execute(), true);
            }
            else
            {
                DialogService.ShowDialog(LocalizedStrings.DialogTitle_Error, LocalizedStrings.DialogContent_GenericError, LocalizedStrings.Common_Ok, () => base.ViewModel.CloseCommand?.Execute(), true);
            }
        }

        protected void RegisterBrodcastReceivers()
        {
            if (_headphoneReceiver == null)
            {
                _headphoneReceiver = new HeadSetBroadcastReceiver(this);
                var headphoneFilter = new IntentFilter();
                // AUDIO_BECOMING_NOISY is broadcast when audio is about to move to the speaker,
                // for example when headphones are unplugged.
                headphoneFilter.AddAction("android.media.AUDIO_BECOMING_NOISY");
                RegisterReceiver(_headphoneReceiver, headphoneFilter);
            }

            if (_phoneStateReceiver == null)
            {
                _phoneStateReceiver = new PhoneStateBroadcastReceiver(this);
                RegisterReceiver(_phoneStateReceiver, new IntentFilter("android.intent.action.PHONE_STATE"));
            }
        }

        protected void UnRegisterBrodcastReceivers()
        {
            if (_headphoneReceiver != null)
            {
                // Each receiver is unregistered, disposed and nulled, so the next register call
                // creates a new one and repeated calls here, from OnPause and disposal, do
                // nothing.
                UnregisterReceiver(_headphoneReceiver);
                _headphoneReceiver?.DisposeIfDisposable();
                _headphoneReceiver = null;
            }

            if (_phoneStateReceiver != null)
            {
                UnregisterReceiver(_phoneStateReceiver);
                _phoneStateReceiver?.DisposeIfDisposable();
                _phoneStateReceiver = null;
            }
        }

        /// <summary>
        /// Removes the receivers and disposes the events listener and the focus manager before the
        /// base disposal; releasing the player is left to Stop.
        /// </summary>
        protected override void DisposeManagedObjects()
        {
            UnRegisterBrodcastReceivers();

            _exoPlayerEventsListener?.Dispose();
            _exoPlayerEventsListener = null;

            _playerAudioFocusManager?.Dispose();
            _playerAudioFocusManager = null;

            base.DisposeManagedObjects();
        }

    }

}
