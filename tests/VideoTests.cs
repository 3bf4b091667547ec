/*
 * Checks the video screens through AppSession with an account the server says has orders: what
 * sign-in opens, the kept session at restart, the list and its level filters, the detail,
 * sign-out, and the dialogs and log levels of a lost session or server. Each test reads the
 * screen's lines and list items. Restart starts the app again on the same Preferences, so it shows
 * what the app stored. One test swaps Serilog's static logger for a sink that collects events into
 * a list.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;
using LanlaTix.Droid.Views.Activities;
using LanlaTix.Droid.Views.Activities.VideoList;
using Serilog;
using Serilog.Core;
using Serilog.Events;
using Xunit;

namespace LanlaTix.Tests
{
    // The video screens, for an account that test code says has orders.
    public class VideoTests
    {
        [Fact]
        public void SignInWithOrdersOpensTheListAloneAndClearsThePassword()
        {
            using var app = new AppSession(hasOrders: true);
            // The login view model is taken before sign-in, while login is on top, so its password
            // can be read after the list replaces it.
            var login = app.Top<LoginView>().ViewModel;

            app.SignIn();

            Assert.StartsWith("== VideoListView", app.Screen);
            // The list replaces login instead of stacking on it.
            Assert.Single(Host.Activities);
            Assert.Equal(string.Empty, login.Password);
        }

        [Fact]
        public void AKeptSessionOpensTheListAtTheNextStart()
        {
            using var app = new AppSession(hasOrders: true);
            app.SignIn();

            // Restart keeps Preferences, so the stored session skips login.
            Assert.StartsWith("== VideoListView", app.Restart());
            Assert.Single(Host.Activities);
        }

        [Fact]
        public void TheListShowsTheInstructionVideoApartAndEachVideoWithItsLevel()
        {
            using var app = new AppSession(hasOrders: true);

            app.SignIn();

            // The instruction video is shown by its image, apart from the list, whose seven items
            // each carry the level in capitals.
            Assert.Equal("VideoListView_InstructionImage: http://www.training-app.example/img/videos/notice.jpg", app.Line("VideoListView_InstructionImage"));
            Assert.Equal(new[] { "DÉBUTANT | Le quotidien", "DÉBUTANT | Opinions et témoignages", "FACILE | Balancer le ballon autour de soi",
                "MOYEN | Contrôler sa synchronisation", "MOYEN | Enchaîner les passes", "DIFFICILE | Contrôler sa synchronisation en équipe",
                "EXPERT | Garder l'équilibre contre vents et marées" }, app.Items("VideoListView_Videos"));
        }

        [Fact]
        public void AFilterShowsOneLevelMarksOnlyItselfAndAllShowsEverything()
        {
            using var app = new AppSession(hasOrders: true);
            app.SignIn();

            // Filter 3 then filter 1: only the last pick applies, and item 1 is the Débutant
            // level, item 0 being all levels.
            app.Run("item VideoListView_Filters 3", "item VideoListView_Filters 1");
            Assert.Equal(new[] { "DÉBUTANT | Le quotidien", "DÉBUTANT | Opinions et témoignages" }, app.Items("VideoListView_Videos"));
            Assert.Equal(new[] { "Tous les niveaux", "Débutant | ✓", "Facile", "Moyen", "Difficile", "Expert" }, app.Items("VideoListView_Filters"));

            app.Run("item VideoListView_Filters 0");
            // Going back to all levels brings back all seven videos.
            Assert.Equal(7, app.Items("VideoListView_Videos").Count);
            Assert.Equal("Tous les niveaux | ✓", app.Items("VideoListView_Filters")[0]);
        }

        [Fact]
        public void TappingAVideoOrTheInstructionOpensItsDetail()
        {
            using var app = new AppSession(hasOrders: true);
            app.SignIn();

            app.OpenVideo(2);
            Assert.StartsWith("== VideoDetailView", app.Screen);
            Assert.Equal("VideoDetailView_Title: Balancer le ballon autour de soi", app.Line("VideoDetailView_Title"));
            Assert.Equal("VideoDetailView_Label: FACILE", app.Line("VideoDetailView_Label"));
            Assert.StartsWith("VideoDetailView_ListTotal: Faire tourner le ballon", app.Line("VideoDetailView_ListTotal"));
            // The detail text shows no markup tag opening character.
            Assert.DoesNotContain("<", app.Line("VideoDetailView_ListTotal"));

            // Back from the detail to the list, then the instruction opens its own detail.
            app.Run("back", "tap VideoListView_Instruction");
            Assert.Equal("VideoDetailView_Title: 0. Notice d'utilisation", app.Line("VideoDetailView_Title"));
        }

        [Fact]
        public void SignOutAsksFirstThenOpensLoginAloneForGood()
        {
            using var app = new AppSession(hasOrders: true);
            app.SignIn();

            app.Run("tap VideoListView_ButtonLogout");
            Assert.Equal("title: Déconnexion", app.Line("title"));
            Assert.Equal("leftButton: Non", app.Line("leftButton"));
            // The left button, Non, cancels and keeps the list.
            Assert.StartsWith("== VideoListView", app.Run("tap leftButton"));

            app.Run("tap VideoListView_ButtonLogout", "tap rightButton");
            Assert.StartsWith("== LoginView", app.Screen);
            Assert.Single(Host.Activities);
            // After sign-out a restart still opens login, so the stored session is gone.
            Assert.StartsWith("== LoginView", app.Restart());
        }

        [Fact]
        public void AnUnknownSessionAndAStoppedServerGiveTheirDialogsAndLogLevels()
        {
            using var app = new AppSession(hasOrders: true);
            app.SignIn();
            // The server forgets every session, so the one the app kept is now unknown and the
            // restart gets the expired dialog.
            app.Server.ForgetSessions();

            app.Restart();
            Assert.Equal("content: Votre session a expiré. Veuillez vous reconnecter.", app.Line("content"));

            var events = new List<LogEvent>();
            // Set after the first dialog, so the events counted come only from the next Initialize
            // calls; the debug level lets every level through.
            Log.Logger = new LoggerConfiguration().MinimumLevel.Debug().WriteTo.Sink(new Capture(events)).CreateLogger();
            app.Run("tap acceptButton");
            app.Do(() => app.Top<VideoListView>().ViewModel.Initialize());
            Assert.Equal("content: Votre session a expiré. Veuillez vous reconnecter.", app.Line("content"));
            // An expired session logs exactly one event, at Warning.
            Assert.Equal(LogEventLevel.Warning, events.Single().Level);

            app.Run("tap acceptButton");
            events.Clear();
            // Events are cleared and the server stopped, so the next Initialize fails on the
            // connection.
            app.Server.Stop();
            app.Do(() => app.Top<VideoListView>().ViewModel.Initialize());
            Assert.Equal("content: Aucune connexion Internet. Vérifiez votre connexion et réessayez.", app.Line("content"));
            // No connection logs one event, at Information.
            Assert.Equal(LogEventLevel.Information, events.Single().Level);
        }

        /// <summary>
        /// Sink that adds each event to the list the test reads.
        /// </summary>
        sealed class Capture : ILogEventSink
        {
            readonly List<LogEvent> _events;
            public Capture(List<LogEvent> events) => _events = events;
            public void Emit(LogEvent logEvent) => _events.Add(logEvent);
        }
    }
}
