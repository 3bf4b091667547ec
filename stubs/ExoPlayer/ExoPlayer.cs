// Plain stand-in for ExoPlayer (Com.Google.Android.Exoplayer2.*): the player records what it is prepared with; nothing is played.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.Content;
using Android.Util;
using Android.Widget;
using Com.Google.Android.Exoplayer2.Source;
using Com.Google.Android.Exoplayer2.Text;
using Com.Google.Android.Exoplayer2.Trackselection;
using Com.Google.Android.Exoplayer2.Upstream;

namespace Com.Google.Android.Exoplayer2
{
    public static class Player
    {
        public const int StateIdle = 1;
        public const int StateBuffering = 2;
        public const int StateReady = 3;
        public const int StateEnded = 4;
    }

    public static class C
    {
        public const long TimeUnset = long.MinValue + 1;
    }

    public interface IPlayerEventListener
    {
        void OnLoadingChanged(bool isLoading);
        void OnPositionDiscontinuity(int reason);
        void OnTimelineChanged(Timeline timeline, int reason);
        void OnTracksChanged(TrackGroupArray trackGroups, TrackSelectionArray trackSelections);
        void OnPlayerStateChanged(bool playWhenReady, int playbackState);
        void OnPlayerError(ExoPlaybackException error);
        void OnIsPlayingChanged(bool isPlaying);
        void OnSeekProcessed();
    }

    // Only a source error has a source exception; asking another type for it throws, as ExoPlayer does.
    public class ExoPlaybackException : Exception
    {
        public const int TypeSource = 0;
        public const int TypeRenderer = 1;

        ExoPlaybackException(int type, string message, Exception cause) : base(message, cause)
        {
            Type = type;
        }

        public int Type { get; }

        public Java.IO.IOException SourceException => Type == TypeSource ? (Java.IO.IOException)InnerException : throw new Java.Lang.IllegalStateException("Not a source error");

        public static ExoPlaybackException CreateForSource(Java.IO.IOException cause) => new ExoPlaybackException(TypeSource, "Source error", cause);

        public static ExoPlaybackException CreateForRenderer(Exception cause) => new ExoPlaybackException(TypeRenderer, "Renderer error", cause);
    }

    public class Timeline
    {
        public int PeriodCount { get; set; }
    }

    public class Format
    {
        public const int NoValue = -1;

        /// <summary>
        /// Every argument is ignored and an empty Format is returned. ExoPlayer's factory builds a
        /// format that carries the given id, sample MIME type, selection flags and language.
        /// </summary>
        public static Format CreateTextSampleFormat(string id, string sampleMimeType, int selectionFlags, string language, object drmInitData)
            => new Format();
    }

    public class DefaultLoadControl
    {
        public class Builder
        {
            /// <summary>
            /// The four durations are neither kept nor checked, so the load control built next is
            /// the same whatever is passed. ExoPlayer's builder stores them for the load control it
            /// creates.
            /// </summary>
            public Builder SetBufferDurationsMs(int minBufferMs, int maxBufferMs, int bufferForPlaybackMs, int bufferForPlaybackAfterRebufferMs) => this;

            public DefaultLoadControl CreateDefaultLoadControl() => new DefaultLoadControl();
        }
    }

    public class DefaultRenderersFactory
    {
        public const int ExtensionRendererModePrefer = 2;

        public DefaultRenderersFactory(Context context)
        {
        }

        public DefaultRenderersFactory SetExtensionRendererMode(int mode) => this;
    }

    // The player is used on the thread that built it: stopping or releasing it from another thread throws.
    public class SimpleExoPlayer
    {
        readonly List<IPlayerEventListener> _listeners = new List<IPlayerEventListener>();
        readonly Thread _thread = Thread.CurrentThread;
        bool _playWhenReady;

        public string VideoUrl { get; private set; }
        public string SubtitleUrl { get; private set; }
        public int PlaybackState { get; private set; } = Player.StateIdle;
        public float Volume { get; set; } = 1f;
        public bool IsReleased { get; private set; }

        public bool PlayWhenReady
        {
            get => _playWhenReady;
            set
            {
                if (_playWhenReady != value)
                {
                    _playWhenReady = value;
                    Notify(l => l.OnPlayerStateChanged(value, PlaybackState));
                }
            }
        }

        public void AddListener(IPlayerEventListener listener) => _listeners.Add(listener);

        // Reads the URLs from the source chain; the player is ready at once.
        public void Prepare(IMediaSource mediaSource, bool resetPosition, bool resetState)
        {
            var sources = mediaSource is MergingMediaSource merging ? merging.Sources : new[] { mediaSource };
            VideoUrl = sources.OfType<ProgressiveMediaSource>().FirstOrDefault()?.Uri?.ToString();
            SubtitleUrl = sources.OfType<SingleSampleMediaSource>().FirstOrDefault()?.Uri?.ToString();
            SetState(Player.StateReady);
        }

        /// <summary>
        /// The position is dropped, and OnSeekProcessed reaches the listeners during this call. In
        /// ExoPlayer the seek moves the playback position, and the callback comes once the player
        /// has processed the seek.
        /// </summary>
        public void SeekTo(long positionMs)
        {
            Notify(l => l.OnSeekProcessed());
        }

        public void Stop()
        {
            OnOwnThread();
            SetState(Player.StateIdle);
        }

        public void Release()
        {
            OnOwnThread();
            IsReleased = true;
            PlaybackState = Player.StateIdle;
        }

        // Stub only: delivers an error to every listener, as the real player does on a failure.
        public void RaiseError(ExoPlaybackException error)
        {
            SetState(Player.StateIdle);
            Notify(l => l.OnPlayerError(error));
        }

        void OnOwnThread()
        {
            if (Thread.CurrentThread != _thread)
                throw new Java.Lang.IllegalStateException("Player is accessed on the wrong thread");
        }

        void SetState(int state)
        {
            PlaybackState = state;
            Notify(l => l.OnPlayerStateChanged(_playWhenReady, state));
        }

        void Notify(Action<IPlayerEventListener> action)
        {
            foreach (var listener in _listeners.ToArray())
                action(listener);
        }

        public class Builder
        {
            public Builder(Context context, DefaultRenderersFactory renderersFactory)
            {
            }

            public Builder SetLoadControl(DefaultLoadControl loadControl) => this;

            public Builder SetTrackSelector(TrackSelector trackSelector) => this;

            /// <summary>
            /// The built player is a plain new object that never uses the context, renderers
            /// factory, load control or track selector given to this builder. ExoPlayer's builder
            /// hands all of them to the player.
            /// </summary>
            public SimpleExoPlayer Build() => new SimpleExoPlayer();
        }
    }
}

namespace Com.Google.Android.Exoplayer2.Source
{
    public interface IMediaSource
    {
    }

    public class TrackGroupArray
    {
    }

    public class ExtractorMediaSource
    {
        public interface IEventListener
        {
            void OnLoadError(Java.IO.IOException exception);
        }
    }

    public class MergingMediaSource : IMediaSource
    {
        public MergingMediaSource(params IMediaSource[] mediaSources)
        {
            Sources = mediaSources;
        }

        public IMediaSource[] Sources { get; }
    }

    public class ProgressiveMediaSource : IMediaSource
    {
        public global::Android.Net.Uri Uri { get; private set; }

        public class Factory
        {
            public Factory(IDataSourceFactory dataSourceFactory)
            {
            }

            public ProgressiveMediaSource CreateMediaSource(global::Android.Net.Uri uri)
                => new ProgressiveMediaSource { Uri = uri };
        }
    }

    public class SingleSampleMediaSource : IMediaSource
    {
        public global::Android.Net.Uri Uri { get; private set; }

        public class Factory
        {
            public Factory(IDataSourceFactory dataSourceFactory)
            {
            }

            public SingleSampleMediaSource CreateMediaSource(global::Android.Net.Uri uri, Format format, long durationUs)
                => new SingleSampleMediaSource { Uri = uri };
        }
    }
}

namespace Com.Google.Android.Exoplayer2.Trackselection
{
    public abstract class TrackSelector
    {
        public interface IInvalidationListener
        {
            void OnTrackSelectionsInvalidated();
        }
    }

    public class TrackSelectionArray
    {
    }

    public class DefaultTrackSelector : TrackSelector
    {
        public DefaultTrackSelector(Context context)
        {
        }

        public ParametersBuilder Parameters { get; private set; } = new ParametersBuilder();

        public ParametersBuilder BuildUponParameters() => new ParametersBuilder { PreferredTextLanguage = Parameters.PreferredTextLanguage };

        public void SetParameters(ParametersBuilder builder) => Parameters = builder;

        public class ParametersBuilder
        {
            public string PreferredTextLanguage { get; set; }

            public ParametersBuilder SetPreferredTextLanguage(string language)
            {
                PreferredTextLanguage = language;
                return this;
            }
        }
    }
}

namespace Com.Google.Android.Exoplayer2.Upstream
{
    public interface IDataSource
    {
    }

    public interface IDataSourceFactory
    {
        IDataSource CreateDataSource();
    }

    public class DefaultBandwidthMeter
    {
        public class Builder
        {
            public Builder(Context context)
            {
            }

            public DefaultBandwidthMeter Build() => new DefaultBandwidthMeter();
        }
    }

    public class DefaultHttpDataSource : IDataSource
    {
        /// <summary>
        /// The header is dropped. ExoPlayer's data source sends each request property set here with
        /// its HTTP requests.
        /// </summary>
        public void SetRequestProperty(string name, string value)
        {
        }
    }

    public class DefaultHttpDataSourceFactory : IDataSourceFactory
    {
        public DefaultHttpDataSourceFactory(string userAgent, DefaultBandwidthMeter listener)
        {
        }

        public IDataSource CreateDataSource() => new DefaultHttpDataSource();
    }
}

namespace Com.Google.Android.Exoplayer2.Util
{
    public static class Util
    {
        /// <summary>
        /// The context is ignored, and the text differs from ExoPlayer's. ExoPlayer joins the
        /// application name with the app version, the Android release and the library version.
        /// </summary>
        public static string GetUserAgent(Context context, string applicationName) => (applicationName ?? "ExoPlayer") + " (ExoPlayer stand-in)";
    }

    public static class MimeTypes
    {
        public const string TextVtt = "text/vtt";
    }
}

namespace Com.Google.Android.Exoplayer2.Text
{
    public class Cue
    {
        public string Text { get; set; }
    }

    public interface ITextOutput
    {
        void OnCues(IList<Cue> cues);
    }
}

namespace Com.Google.Android.Exoplayer2.UI
{
    public static class AspectRatioFrameLayout
    {
        public const int ResizeModeFit = 0;
        public const int ResizeModeFixedWidth = 1;
    }

    public static class PlayerControlView
    {
        public class VisibilityEventArgs : EventArgs
        {
            public VisibilityEventArgs(int visibility)
            {
                Visibility = visibility;
            }

            public int Visibility { get; }
        }
    }

    // Turning the controller on shows it (visibility 0, as ExoPlayer does once something can play); off hides it (8).
    public class SimpleExoPlayerView : FrameLayout
    {
        bool _useController = true;

        public SimpleExoPlayerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public SimpleExoPlayer Player { get; set; }
        public int ResizeMode { get; set; }

        public bool UseController
        {
            get => _useController;
            set
            {
                if (_useController != value)
                {
                    _useController = value;
                    ControllerVisibility?.Invoke(this, new PlayerControlView.VisibilityEventArgs(value ? 0 : 8));
                }
            }
        }

        public event EventHandler<PlayerControlView.VisibilityEventArgs> ControllerVisibility;
    }
}
