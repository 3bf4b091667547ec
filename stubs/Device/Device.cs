// Device stand-in: the phone host's part for LanlaTix (creates the [Application], starts the MainLauncher activity, delivers commands on a single UI thread and prints the screen).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Media;
using Android.Runtime;
using Android.Telephony;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using Com.Google.Android.Exoplayer2.UI;
using ModernHttpClient;

namespace LanlaTix
{
    public sealed class Device : IDisposable
    {
        readonly UiLoop _ui = new UiLoop();
        readonly Assembly _app;
        readonly List<string> _notes = new List<string>();

        public Device(Assembly app = null)
        {
            _app = app ?? typeof(LanlaTix.Droid.Resource).Assembly;
            _ui.Crashed = e => Note("error: crash: " + e.GetType().Name + ": " + e.Message);
        }

        public TimeSpan MaxWait { get; set; } = TimeSpan.FromSeconds(10);

        public string Start()
        {
            Host.UiContext = _ui;
            Host.UrlOpened += OnUrlOpened;
            Invoke(() =>
            {
                Host.Reset();
                var types = _app.GetTypes();
                var appType = types.First(t => t.GetCustomAttribute<ApplicationAttribute>() != null);
                var application = (Application)Activator.CreateInstance(appType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                    new object[] { IntPtr.Zero, JniHandleOwnership.DoNotTransfer }, null);
                Host.Application = application;
                application.OnCreate();
                var launcher = types.First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
                application.StartActivity(new Intent(application, launcher).SetFlags(ActivityFlags.NewTask));
            });
            return Output();
        }

        public string Run(string command)
        {
            var m = Regex.Match(command ?? "", @"^\s*(\S*)(?:\s+(\S+))?(?:\s(.*))?$");
            string error;
            try
            {
                error = OnUi(() => Execute(m.Groups[1].Value, m.Groups[2].Success ? m.Groups[2].Value : null, m.Groups[3].Success ? m.Groups[3].Value : null));
            }
            catch (Exception e)
            {
                error = "crash: " + e.GetType().Name + ": " + e.Message;
            }
            if (error != null)
            {
                Pump();
                return Notes() + "error: " + error + "\n";
            }
            return Output();
        }

        public string Screen() => OnUi(Render);

        public void Invoke(Action action)
        {
            OnUi(() =>
            {
                action();
                return 0;
            });
            Pump();
        }

        public T Invoke<T>(Func<T> func)
        {
            var result = OnUi(func);
            Pump();
            return result;
        }

        public void Pump()
        {
            // Called on the UI thread (an Invoke inside another), it could only wait for itself: the outer call waits.
            if (SynchronizationContext.Current == _ui)
            {
                return;
            }
            var end = DateTime.UtcNow + MaxWait;
            while (!_ui.Quiet(100) && DateTime.UtcNow < end)
            {
                Thread.Sleep(10);
            }
        }

        public void Dispose()
        {
            try
            {
                OnUi(() =>
                {
                    Host.Reset();
                    return 0;
                });
            }
            catch (Exception)
            {
            }
            Host.UrlOpened -= OnUrlOpened;
            if (Host.UiContext == _ui)
            {
                Host.UiContext = null;
            }
            _ui.Dispose();
        }

        T OnUi<T>(Func<T> func)
        {
            T result = default;
            _ui.Send(_ => result = func(), null);
            return result;
        }

        void OnUrlOpened(string url) => Note("browser: " + url);

        void Note(string line)
        {
            lock (_notes)
            {
                _notes.Add(line);
            }
        }

        string Notes()
        {
            lock (_notes)
            {
                var s = string.Concat(_notes.Select(n => n + "\n"));
                _notes.Clear();
                return s;
            }
        }

        string Output()
        {
            Pump();
            var screen = Screen();
            return Notes() + screen;
        }

        string Execute(string verb, string id, string rest)
        {
            string error;
            View view;
            switch (verb)
            {
                case "tap":
                    if ((view = Find(id, out error)) == null)
                    {
                        return error;
                    }
                    if (view is Toolbar toolbar)
                    {
                        toolbar.PerformNavigationClick();
                    }
                    else
                    {
                        view.PerformClick();
                    }
                    return null;
                case "type":
                    if ((view = Find(id, out error)) == null)
                    {
                        return error;
                    }
                    if (!(view is EditText text))
                    {
                        return id + " is not a text field";
                    }
                    text.Text = rest ?? "";
                    return null;
                case "item":
                    if ((view = Find(id, out error)) == null)
                    {
                        return error;
                    }
                    if (!(view is RecyclerView list))
                    {
                        return id + " is not a list";
                    }
                    var items = Items(list);
                    if (!int.TryParse(rest, out var n) || n < 0 || n >= items.Count)
                    {
                        return "no item " + rest + " in " + id;
                    }
                    items[n].PerformClick();
                    return null;
                case "back":
                    Host.Back();
                    return null;
                case "broadcast":
                    if (id == "noisy")
                    {
                        Host.Broadcast(new Intent(AudioManager.ActionAudioBecomingNoisy));
                        return null;
                    }
                    if (id == "ringing")
                    {
                        Host.Broadcast(new Intent(TelephonyManager.ActionPhoneStateChanged).PutExtra(TelephonyManager.ExtraState, TelephonyManager.ExtraStateRinging));
                        return null;
                    }
                    return "unknown broadcast " + id + " (noisy, ringing)";
                case "focus":
                    var focus = id switch
                    {
                        "loss" => AudioFocus.Loss,
                        "transient" => AudioFocus.LossTransient,
                        "duck" => AudioFocus.LossTransientCanDuck,
                        "gain" => AudioFocus.Gain,
                        _ => AudioFocus.None
                    };
                    if (focus == AudioFocus.None)
                    {
                        return "unknown focus change " + id + " (loss, transient, duck, gain)";
                    }
                    Host.ChangeAudioFocus(focus);
                    return null;
                default:
                    return "unknown command " + verb + " (tap, type, item, back, broadcast, focus, quit)";
            }
        }

        View Find(string name, out string error)
        {
            var id = name == null ? 0 : Host.Application.Resources.GetIdentifier(name, "id", null);
            var view = id == 0 ? null : Host.TopContent?.FindViewById(id);
            error = id == 0 ? "unknown id " + name
                : view == null ? "no view " + name + " on screen"
                : !Shown(view) ? name + " is not shown"
                : !view.Enabled ? name + " is disabled"
                : null;
            return error == null ? view : null;
        }

        /// <summary>
        /// Alpha at or below zero also counts as hidden here, which Android's View.IsShown does not
        /// check.
        /// </summary>
        static bool Shown(View view)
        {
            for (; view != null; view = view.Parent)
            {
                if (view.Visibility != ViewStates.Visible || view.Alpha <= 0)
                {
                    return false;
                }
            }
            return true;
        }

        static List<View> Items(RecyclerView list)
        {
            var items = Enumerable.Range(0, list.ChildCount).Select(list.GetChildAt).Where(v => v.Visibility == ViewStates.Visible && v.Alpha > 0).ToList();
            if (list.GetLayoutManager() is LinearLayoutManager { ReverseLayout: true })
            {
                items.Reverse();
            }
            return items;
        }

        string Render()
        {
            var sb = new StringBuilder("== " + (Host.TopWindow?.GetType().Name ?? "(none)") + "\n");
            if (Host.TopContent != null)
            {
                Walk(Host.TopContent, sb);
            }
            return sb.ToString();
        }

        void Walk(View view, StringBuilder sb)
        {
            if (view.Visibility != ViewStates.Visible || view.Alpha <= 0)
            {
                return;
            }
            var name = Name(view.Id);
            if (name != null)
            {
                var text = Line(Describe(view));
                sb.Append(text.Length > 0 ? name + ": " + text : name + ":").Append('\n');
            }
            if (view is RecyclerView list)
            {
                foreach (var item in name == null ? new List<View>() : Items(list))
                {
                    var texts = new List<string>();
                    Texts(item, texts);
                    sb.Append("  ").Append(string.Join(" | ", texts)).Append('\n');
                }
            }
            else if (view is ViewGroup group)
            {
                for (var i = 0; i < group.ChildCount; i++)
                {
                    Walk(group.GetChildAt(i), sb);
                }
            }
        }

        static void Texts(View view, List<string> texts)
        {
            if (view.Visibility != ViewStates.Visible || view.Alpha <= 0)
            {
                return;
            }
            if (view is TextView t && Line(t.Text).Length > 0)
            {
                texts.Add(Line(t.Text));
            }
            for (var i = 0; view is ViewGroup g && i < g.ChildCount; i++)
            {
                Texts(g.GetChildAt(i), texts);
            }
        }

        static string Name(int id)
        {
            if (((uint)id >> 24) != 0x7f)
            {
                return null;
            }
            try
            {
                return Host.Application?.Resources.GetResourceEntryName(id);
            }
            catch (Exception)
            {
                return null;
            }
        }

        static string Line(string text) => Regex.Replace(text ?? "", @"\s*[\r\n]+\s*", " ").Trim();

        static string Describe(View view)
        {
            switch (view)
            {
                case SimpleExoPlayerView playerView:
                    var p = playerView.Player;
                    var state = p == null || p.IsReleased || p.PlaybackState == Com.Google.Android.Exoplayer2.Player.StateIdle ? "stopped"
                        : p.PlayWhenReady ? "playing" : "paused";
                    return "video=" + (p?.VideoUrl ?? "none") + " subtitle=" + (p?.SubtitleUrl ?? "none") + " " + state
                        + " volume=" + (p?.Volume ?? 1f).ToString("0.##", CultureInfo.InvariantCulture);
                case WebView web:
                    return web.PageText ?? web.Url ?? "";
                case TextView text:
                    return text.Text;
                case ImageView image:
                    return image.ImageUri?.ToString() ?? "";
                default:
                    return "";
            }
        }

        sealed class UiLoop : SynchronizationContext, IDisposable
        {
            readonly BlockingCollection<(SendOrPostCallback, object)> _queue = new BlockingCollection<(SendOrPostCallback, object)>();
            readonly Thread _thread;
            int _pending;
            long _last;

            public UiLoop()
            {
                _thread = new Thread(Loop) { IsBackground = true, Name = "ui" };
                _thread.Start();
            }

            public Action<Exception> Crashed;

            void Loop()
            {
                SetSynchronizationContext(this);
                foreach (var (callback, state) in _queue.GetConsumingEnumerable())
                {
                    try
                    {
                        callback(state);
                    }
                    catch (Exception e)
                    {
                        Crashed?.Invoke(e);
                    }
                    finally
                    {
                        Volatile.Write(ref _last, Environment.TickCount64);
                        Interlocked.Decrement(ref _pending);
                    }
                }
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                Interlocked.Increment(ref _pending);
                Volatile.Write(ref _last, Environment.TickCount64);
                try
                {
                    _queue.Add((d, state));
                }
                catch (InvalidOperationException)
                {
                    Interlocked.Decrement(ref _pending);
                }
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                if (Thread.CurrentThread == _thread)
                {
                    d(state);
                    return;
                }
                using var done = new ManualResetEventSlim();
                ExceptionDispatchInfo error = null;
                Post(s =>
                {
                    try
                    {
                        d(s);
                    }
                    catch (Exception e)
                    {
                        error = ExceptionDispatchInfo.Capture(e);
                    }
                    finally
                    {
                        done.Set();
                    }
                }, state);
                done.Wait();
                error?.Throw();
            }

            public override SynchronizationContext CreateCopy() => this;

            public bool Quiet(int ms) => Volatile.Read(ref _pending) == 0 && NativeMessageHandler.InFlight == 0
                && Environment.TickCount64 - Volatile.Read(ref _last) >= ms;

            public void Dispose() => _queue.CompleteAdding();
        }
    }
}
