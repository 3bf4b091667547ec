/*
 * Receives ExoPlayer callbacks for playback state, timeline, tracks, text cues, track-selection
 * invalidation and extractor load errors, and mostly writes them to the Android log under the
 * application-name tag. Two callbacks act on the app: when playback ends, it seeks the player
 * service back to zero and then pauses it, in that order; on a player error, it reports the
 * exception and passes the source exception, or null, to the handler given at construction. In the
 * ready state, the service's ManuallyPaused and TransientPaused flags decide whether the log says
 * Playing or Paused. Dispose drops the references to the service, the player and the handler.
 */
using Android.Util;
using Com.Google.Android.Exoplayer2;
using Com.Google.Android.Exoplayer2.Source;
using Com.Google.Android.Exoplayer2.Text;
using Com.Google.Android.Exoplayer2.Trackselection;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LanlaTix.Droid.Views.Activities.Players
{
    public class ExoPlayerEventsListener : Java.Lang.Object, ITextOutput, Com.Google.Android.Exoplayer2.IPlayerEventListener, TrackSelector.IInvalidationListener,
                                           ExtractorMediaSource.IEventListener
    {
        /// <summary>
        /// Static, so every instance shares this tag; it is read from LocalizedStrings once, when
        /// the type is first used.
        /// </summary>
        public static string LOG_TAG = LocalizedStrings.ApplicationName;

        public IPlayerService _player { get; set; }

        public SimpleExoPlayer _mediaPlayer { get; set; }

        /// <summary>
        /// May be null: it is only ever called through ?.Invoke.
        /// </summary>
        Action<Exception> _errorHandler;

        public ExoPlayerEventsListener(SimpleExoPlayer mediaPlayer, IPlayerService playerService, Action<Exception> errorHandler)
        {
            _mediaPlayer = mediaPlayer;
            _player = playerService;
            _errorHandler = errorHandler;
        }

        /// <summary>
        /// Constructor used by the Xamarin.Android runtime to wrap an existing Java peer; it sets
        /// no fields, so _player stays null and OnPlayerStateChanged only logs playWhenReady.
        /// </summary>
        protected ExoPlayerEventsListener(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        void ExtractorMediaSource.IEventListener.OnLoadError(Java.IO.IOException exception)
            => Log.Error(LOG_TAG, "BasePlayerView : " + exception.Message);


        void TrackSelector.IInvalidationListener.OnTrackSelectionsInvalidated()
           => Log.Debug(LOG_TAG, "BasePlayerView -> TrackSelector : OnTrackSelectionsInvalidated called");

        void ITextOutput.OnCues(IList<Cue> cues)
        {
            Log.Debug(LOG_TAG, "OnCues : " + cues?.ToString());

            // Logs each cue's text on its own line, after the summary line above; Text is read
            // with ?. so a cue without text logs an empty suffix.
            foreach (var cue in cues)
                Log.Debug(LOG_TAG, "Cue : " + cue.Text?.ToString());
        }

        void IPlayerEventListener.OnLoadingChanged(bool isLoading)
            => Log.Error(LOG_TAG, "BasePlayerView -> OnLoadingChanged : isLoading = " + isLoading);

        void IPlayerEventListener.OnPositionDiscontinuity(int reason)
        {
            Log.Debug(LOG_TAG, "BasePlayerView -> OnPositionDiscontinuity");

            // Reads the player's state at the moment of the discontinuity, not the state the
            // reason refers to.
            if (_mediaPlayer.PlaybackState == Player.StateIdle)
                Log.Debug(LOG_TAG, "BasePlayerView -> PlaybackState : Stopped");
        }

        void IPlayerEventListener.OnTimelineChanged(Timeline timeline, int reason)
        {
            if (timeline != null)
                Log.Debug(LOG_TAG, "BasePlayerView -> OnTimelineChanged : timeline PeriodCount =" + timeline.PeriodCount);

            Log.Debug(LOG_TAG, "BasePlayerView -> OnTimelineChanged : reason = " + reason);
        }

        void IPlayerEventListener.OnTracksChanged(TrackGroupArray trackGroups, TrackSelectionArray trackSelections)
            => Log.Debug(LOG_TAG, "OnTracksChanged : " + trackGroups?.ToString());

        /// <summary>
        /// Declared async void, so ExoPlayer's call returns at the first await in the ended case
        /// while the seek and pause finish later on the captured context.
        /// </summary>
        async void IPlayerEventListener.OnPlayerStateChanged(bool playWhenReady, int playbackState)
        {
            Log.Debug(LOG_TAG, "BasePlayerView -> OnPlayerStateChanged : playWhenReady = " + playWhenReady);

            // With no player service, the state is not logged at all.
            if (_player != null)
                switch (playbackState)
                {
                    case Player.StateIdle: //STATE_IDLE
                        Log.Debug(LOG_TAG, "BasePlayerView -> OnPlayerStateChanged : playbackState = Loading/Idle");
                        break;
                    case Player.StateBuffering: //STATE_BUFFERING
                        Log.Debug(LOG_TAG, "BasePlayerView -> OnPlayerStateChanged : playbackState = StateBuffering");

                        break;
                    case Player.StateReady: // STATE_READY
                        // The ready state counts as Playing only when neither the user nor a
                        // transient focus loss paused the service; PlayerAudioFocusManager sets
                        // both flags.
                        if (!_player.ManuallyPaused && !_player.TransientPaused)
                            Log.Debug(LOG_TAG, "BasePlayerView -> OnPlayerStateChanged : playbackState = Playing");
                        else
                            Log.Debug(LOG_TAG, "BasePlayerView -> OnPlayerStateChanged : playbackState = Paused");

                        break;
                    case Player.StateEnded: //STATE_ENDED
                        Log.Debug(LOG_TAG, "BasePlayerView -> OnPlayerStateChanged : playbackState = Finished");

                        // The seek runs before the pause, so the player waits at position zero
                        // instead of at the end. If the service or its returned task is null, ??
                        // substitutes a completed task so the await does not throw.
                        await (_player?.Seek(TimeSpan.FromMilliseconds(0)) ?? Task.FromResult(false));
                        await (_player?.Pause() ?? Task.CompletedTask);

                        break;
                    // Any playbackState value not matched above is logged as Failed.
                    default:
                        Log.Debug(LOG_TAG, "BasePlayerView -> OnPlayerStateChanged : playbackState = Failed");
                        break;
                }
        }

        void IPlayerEventListener.OnPlayerError(ExoPlaybackException error)
        {
            Log.Error(LOG_TAG, "BasePlayerView -> OnPlayerError : " + error.ToString());
           
            // Sends the full ExoPlaybackException to App Center, while the handler receives only
            // the source exception, or null for non-source errors.
            Microsoft.AppCenter.Crashes.Crashes.TrackError(error);
            _errorHandler?.Invoke(error.Type == ExoPlaybackException.TypeSource ? error.SourceException : null);
        }

        void IPlayerEventListener.OnIsPlayingChanged(bool isPlaying)
            => Log.Error(LOG_TAG, "BasePlayerView -> OnIsPlayingChanged : " + isPlaying);

        void IPlayerEventListener.OnSeekProcessed()
            => Log.Error(LOG_TAG, "BasePlayerView -> OnSeekProcessed");

        /// <summary>
        /// References are cleared only on an explicit Dispose (disposing is true); the base call
        /// then releases the Java peer in both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _player = null;
                _mediaPlayer = null;
                _errorHandler = null;
            }

            base.Dispose(disposing);
        }
    }
}
