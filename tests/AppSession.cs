using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;
using LanlaTix.Server;
using Xamarin.Essentials;
using Xunit;

namespace LanlaTix.Tests
{
    // Test helper: the server stand-in in process on a free loopback port, and the app started
    // through the device program, as `bash stubs/run-app.sh` does by hand.
    public sealed class AppSession : IDisposable
    {
        public const string Email = "camille.martin@example.com";
        public const string Password = "Ballon-2024";

        public LanlaTixServer Server { get; }
        public Device Device { get; private set; }
        public string Screen { get; private set; }

        // Only test code may say that the account has orders.
        public AppSession(bool hasOrders = false)
        {
            Preferences.Clear();
            Server = new LanlaTixServer();
            Server.HasOrders = email => hasOrders;
            Server.Start();
            Environment.SetEnvironmentVariable("LANLATIX_API_URL", Server.BaseAddress.ToString());
            Restart();
        }

        // A new start of the app on the same phone: what Preferences keep stays.
        public string Restart()
        {
            Device?.Dispose();
            Device = new Device();
            return Screen = Device.Start();
        }

        public string Run(params string[] commands)
        {
            foreach (var command in commands)
            {
                Screen = Device.Run(command);
                Assert.DoesNotContain("error:", Screen);
            }
            return Screen;
        }

        // Something the phone's user cannot do by hand, run on the app's UI thread.
        public string Do(Action action)
        {
            Device.Invoke(action);
            return Screen = Device.Screen();
        }

        public string SignIn() => Run("type LoginView_InputLogin " + Email, "type LoginView_InputPassword " + Password, "tap LoginView_ButtonLogin");

        // The signed-in list, then item N of it opened.
        public string OpenVideo(int item) => Run("item VideoListView_Videos " + item);

        public string Line(string id) => Screen.Split('\n').FirstOrDefault(l => l.StartsWith(id + ":")) ?? "";

        // The item lines of a list on the screen, in the order they are shown.
        public List<string> Items(string id) =>
            Screen.Split('\n').SkipWhile(l => l != id + ":").Skip(1).TakeWhile(l => l.StartsWith("  ")).Select(l => l.Trim()).ToList();

        public T Top<T>() where T : class => Device.Invoke(() => Host.TopWindow as T);

        public void Dispose()
        {
            Device?.Dispose();
            Server.Dispose();
            Preferences.Clear();
        }
    }
}
