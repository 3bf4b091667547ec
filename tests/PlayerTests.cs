/*
 * Checks the video player through AppSession: each test signs in an account with orders, opens a
 * video from the list and taps play, then reads the exoplayer line, which gives the video address,
 * the subtitle address or none, whether it plays, and the volume. Quality and subtitle lists are
 * opened with their buttons and read as item lines, the chosen one marked with a check. Errors and
 * audio interruptions that no tap can cause are raised through Do on the UI thread or through the
 * broadcast and focus commands.
 */
using System.Linq;
using Android.Runtime;
using Com.Google.Android.Exoplayer2;
using Com.Google.Android.Exoplayer2.UI;
using Java.Net;
using LanlaTix.Droid;
using LanlaTix.Droid.Views.Activities.Players;
using Xunit;

namespace LanlaTix.Tests
{
    // The player, opened from a video's detail by an account that test code says has orders.
    public class PlayerTests
    {
        /// <summary>
        /// Base of every video and subtitle address expected on the exoplayer line.
        /// </summary>
        const string Videos = "http://videos.training-app.example/";

        /// <summary>
        /// Item 2 of the list is the FACILE video whose files sit under balancer/; the caller owns
        /// the returned session and disposes it.
        /// </summary>
        static AppSession OpenPlayer(int item)
        {
            var app = new AppSession(hasOrders: true);
            app.SignIn();
            app.OpenVideo(item);
            app.Run("tap VideoDetailView_ButtonPlay");
            return app;
        }

        static string Player(AppSession app) => app.Line("exoplayer");

        static string After(AppSession app, string command)
        {
            app.Run(command);
            return Player(app);
        }

        /// <summary>
        /// Leaves the list open, so a caller closes it with back or by picking an item.
        /// </summary>
        static string[] List(AppSession app, string button, string list)
        {
            app.Run("tap " + button);
            return app.Items(list).ToArray();
        }

        [Fact]
        public void OpeningPlaysTheLowestRenditionWithoutSubtitleAndListsTheChoices()
        {
            using var app = OpenPlayer(2);

            Assert.StartsWith("== PlayerView", app.Screen);
            Assert.Equal("exoplayer: video=" + Videos + "balancer/360p.mp4 subtitle=none playing volume=1", Player(app));
            // Qualities are listed from highest to lowest, and opening checks the lowest, 360p,
            // which is what plays.
            Assert.Equal(new[] { "1080p", "720p", "360p | ✓" }, List(app, "exo_quality", "list_select_video_qualities"));
            app.Run("back");
            // Sans sous-titres comes first in the subtitle list and is the one checked at opening.
            Assert.Equal(new[] { "Sans sous-titres | ✓", "Français", "Espagnol" }, List(app, "exo_subtitle", "list_select_video_subtitles"));
        }

        [Fact]
        public void ChoicesPlayAtOnceAndTheNextVideoOpensWithThem()
        {
            using var app = OpenPlayer(2);

            List(app, "exo_quality", "list_select_video_qualities");
            app.Run("item list_select_video_qualities 0");
            // A pick applies at once to the running player without going back to the detail.
            Assert.Equal("exoplayer: video=" + Videos + "balancer/1080p.mp4 subtitle=none playing volume=1", Player(app));
            List(app, "exo_subtitle", "list_select_video_subtitles");
            app.Run("item list_select_video_subtitles 1");
            Assert.Equal("exoplayer: video=" + Videos + "balancer/1080p.mp4 subtitle=" + Videos + "balancer/fr.vtt playing volume=1", Player(app));

            app.Run("back", "back", "item VideoListView_Videos 3", "tap VideoDetailView_ButtonPlay");
            // Item 3 opens on the 1080p and French choices made for the previous video.
            Assert.Equal("exoplayer: video=" + Videos + "synchro/1080p.mp4 subtitle=" + Videos + "synchro/fr.vtt playing volume=1", Player(app));

            app.Run("back", "back", "item VideoListView_Videos 4", "tap VideoDetailView_ButtonPlay");
            // Item 4 opens on 360p with no subtitle and offers an empty subtitle list.
            Assert.Equal("exoplayer: video=" + Videos + "passes/360p.mp4 subtitle=none playing volume=1", Player(app));
            Assert.Empty(List(app, "exo_subtitle", "list_select_video_subtitles"));
        }

        [Fact]
        public void BackClosesAnOpenListFirstAndCloseReturnsToTheDetail()
        {
            using var app = OpenPlayer(2);

            List(app, "exo_quality", "list_select_video_qualities");
            // The first back only closes the open list; the player stays.
            Assert.DoesNotContain("list_select_video_qualities", app.Run("back"));
            Assert.StartsWith("== PlayerView", app.Screen);
            // After the subtitle button is tapped twice, the quality list still takes a pick, and
            // the pick closes it.
            app.Run("tap exo_quality", "tap exo_subtitle", "tap exo_subtitle", "item list_select_video_qualities 0");
            Assert.DoesNotContain("list_select_video_qualities", app.Screen);
            Assert.Equal("exoplayer: video=" + Videos + "balancer/1080p.mp4 subtitle=none playing volume=1", Player(app));
            // With no list open, back leaves the player for the detail, as the close button does.
            Assert.StartsWith("== VideoDetailView", app.Run("back"));

            app.Run("tap VideoDetailView_ButtonPlay", "tap exo_close_player");
            Assert.StartsWith("== VideoDetailView", app.Screen);
        }

        [Theory]
        [InlineData("source", "content: Une erreur est survenue. Veuillez réessayer.")]
        [InlineData("host", "content: Aucune connexion Internet. Vérifiez votre connexion et réessayez.")]
        [InlineData("renderer", "content: Une erreur est survenue. Veuillez réessayer.")]
        public void APlayerErrorShowsItsDialogWhoseButtonClosesThePlayer(string cause, string content)
        {
            using var app = OpenPlayer(2);
            // Three failures: a source error from a plain IOException, a source error whose
            // IOException wraps UnknownHostException, which the test expects as no connection, and
            // a renderer error.
            var error = cause == "renderer" ? ExoPlaybackException.CreateForRenderer(new System.InvalidOperationException("decoder"))
                : ExoPlaybackException.CreateForSource(cause == "host" ? new Java.IO.IOException("no host", new UnknownHostException()) : new Java.IO.IOException("broken"));

            // The error is raised on the player held by the exoplayer view of the top content, on
            // the UI thread.
            app.Do(() => ((SimpleExoPlayerView)Host.TopContent.FindViewById(Resource.Id.exoplayer)).Player.RaiseError(error));

            Assert.Equal(content, app.Line("content"));
            // Accepting the dialog closes the player and returns to the detail.
            Assert.StartsWith("== VideoDetailView", app.Run("tap acceptButton"));
        }

        [Fact]
        public void InterruptionsPauseStopDuckAndResumeOnlyWhatTheyPaused()
        {
            using var app = OpenPlayer(2);

            // A noisy broadcast pauses; picking a quality afterwards starts playback again.
            Assert.EndsWith("paused volume=1", After(app, "broadcast noisy"));
            app.Run("tap exo_quality", "item list_select_video_qualities 1");
            Assert.EndsWith("playing volume=1", Player(app));
            Assert.EndsWith("paused volume=1", After(app, "broadcast ringing"));
            app.Run("tap exo_quality", "item list_select_video_qualities 0");

            // Ducking keeps playing at volume 0.1, and gain brings it back to 1.
            Assert.EndsWith("playing volume=0.1", After(app, "focus duck"));
            Assert.EndsWith("playing volume=1", After(app, "focus gain"));
            Assert.EndsWith("paused volume=1", After(app, "focus transient"));
            Assert.EndsWith("playing volume=1", After(app, "focus gain"));

            // A pause made by the user is not undone by focus gain: gain resumes only a pause that
            // the transient loss made.
            app.Do(() => app.Top<PlayerView>().Pause());
            app.Run("focus transient", "focus gain");
            Assert.EndsWith("paused volume=1", Player(app));

            // A full focus loss stops the player; a quality pick then plays the new rendition.
            Assert.Contains(" stopped ", After(app, "focus loss"));
            app.Run("tap exo_quality", "item list_select_video_qualities 1");
            Assert.Equal("exoplayer: video=" + Videos + "balancer/720p.mp4 subtitle=none playing volume=1", Player(app));
        }
    }
}
