// Plain stand-in for the Android framework (the host's part: activity stack, windows, broadcasts, audio focus, resource tables): written from this project's calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Media;
using Android.Views;

namespace Android.Runtime
{
    public static partial class Host
    {
        internal static readonly List<Activity> activities = new List<Activity>();
        internal static readonly List<Dialog> dialogs = new List<Dialog>();
        internal static readonly List<(BroadcastReceiver Receiver, IntentFilter Filter, Context Context)> Receivers = new List<(BroadcastReceiver, IntentFilter, Context)>();
        internal static AudioManager.IOnAudioFocusChangeListener FocusListener;

        public static IReadOnlyList<Activity> Activities => activities;

        public static object TopWindow => dialogs.Count > 0 ? dialogs[^1] : activities.LastOrDefault();

        public static View TopContent => TopWindow is Dialog d ? d.Window.DecorView : (TopWindow as Activity)?.Window.DecorView;

        public static List<string> OpenedUrls { get; } = new List<string>();

        public static event Action<string> UrlOpened;

        public static SynchronizationContext UiContext { get; set; }

        public static Application Application { get; set; }

        /// <summary>
        /// Receivers run synchronously on the calling thread in registration order, over a snapshot
        /// so they may unregister during delivery, while Android delivers broadcasts later on the
        /// main thread.
        /// </summary>
        public static void Broadcast(Intent intent)
        {
            (BroadcastReceiver Receiver, IntentFilter Filter, Context Context)[] all;
            lock (Receivers)
            {
                all = Receivers.ToArray();
            }
            foreach (var r in all)
            {
                if (r.Filter.HasAction(intent.Action))
                {
                    r.Receiver.OnReceive(r.Context, intent);
                }
            }
        }

        public static void ChangeAudioFocus(AudioFocus change) => FocusListener?.OnAudioFocusChange(change);

        public static void Back()
        {
            if (dialogs.Count > 0)
            {
                dialogs[^1].OnBackPressed();
            }
            else
            {
                activities.LastOrDefault()?.OnBackPressed();
            }
        }

        public static void Reset()
        {
            foreach (var a in activities.AsEnumerable().Reverse().ToList())
            {
                try
                {
                    a.Move(0);
                }
                catch (System.Exception)
                {
                }
            }
            activities.Clear();
            dialogs.Clear();
            Receivers.Clear();
            FocusListener = null;
            OpenedUrls.Clear();
            Application = null;
        }

        static Queue<Action> _later;

        internal static void OnUi(Action action)
        {
            var ui = UiContext;
            if (ui != null && SynchronizationContext.Current != ui)
            {
                ui.Post(_ => action(), null);
            }
            else
            {
                action();
            }
        }

        /// <summary>
        /// A view intent with data is only recorded and announced, not resolved to a browser
        /// activity as Android would.
        /// </summary>
        internal static void Start(Intent intent)
        {
            if (intent.Action == Intent.ActionView && intent.Data != null)
            {
                var url = intent.Data.ToString();
                OpenedUrls.Add(url);
                UrlOpened?.Invoke(url);
                return;
            }
            // Android throws ActivityNotFoundException here, while this stub throws
            // InvalidOperationException.
            var type = intent.ActivityType ?? throw new InvalidOperationException("No activity found to handle " + intent.Action);
            // Without a UI context the launch runs before Start returns, and launches started from
            // inside it are queued and run afterwards, whereas Android never creates the activity
            // inside startActivity.
            if (UiContext != null)
            {
                UiContext.Post(_ => Launch(type, intent), null);
            }
            else if (_later != null)
            {
                _later.Enqueue(() => Launch(type, intent));
            }
            else
            {
                _later = new Queue<Action>(new Action[] { () => Launch(type, intent) });
                try
                {
                    while (_later.Count > 0)
                    {
                        _later.Dequeue()();
                    }
                }
                finally
                {
                    _later = null;
                }
            }
        }

        static void Launch(Type type, Intent intent)
        {
            var activity = (Activity)Activator.CreateInstance(type, true);
            activity.Intent = intent;
            activity.NoHistory = type.GetCustomAttribute<ActivityAttribute>()?.NoHistory == true || (intent.Flags & ActivityFlags.NoHistory) != 0;
            var below = activities.LastOrDefault();
            below?.Move(2);
            activities.Add(activity);
            activity.Move(3);
            // ClearTask takes effect here even without NewTask, which Android requires alongside
            // it.
            if ((intent.Flags & ActivityFlags.ClearTask) != 0)
            {
                foreach (var a in activities.Where(a => a != activity).Reverse().ToList())
                {
                    Finish(a);
                }
            }
            else if (below != null && below.NoHistory)
            {
                Finish(below);
            }
            else
            {
                below?.Move(1);
            }
        }

        internal static void Finish(Activity a)
        {
            var i = activities.IndexOf(a);
            if (i < 0)
            {
                return;
            }
            a.Move(Math.Min(a.Stage, 2));
            activities.RemoveAt(i);
            if (i == activities.Count && i > 0)
            {
                activities[^1].Move(3);
            }
            a.Move(0);
            dialogs.RemoveAll(d => d.Context == a);
        }
    }

    internal static partial class ResTable
    {
        static Dictionary<string, int> ids;
        static Dictionary<int, string> names;
        static Dictionary<string, string> values;
        static int next = 0x7f7f0000;

        internal static string Base(params string[] parts) => Path.Combine(AppContext.BaseDirectory, Path.Combine(parts));

        /// <summary>
        /// Resource ids come from reflection over the Resource classes, not from a compiled table;
        /// until an application Resource class is found, results go to temporary maps and loading
        /// is tried again on the next call.
        /// </summary>
        static void Load()
        {
            if (ids != null)
            {
                return;
            }
            var map = new Dictionary<string, int>();
            var back = new Dictionary<int, string>();
            void Add(Type t, string prefix)
            {
                foreach (var n in t.GetNestedTypes())
                {
                    foreach (var f in n.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                    {
                        var name = prefix == "" ? f.Name : f.Name.ToLowerInvariant();
                        var id = (int)f.GetValue(null);
                        map[prefix + n.Name.ToLowerInvariant() + "/" + name] = id;
                        back.TryAdd(id, name);
                    }
                }
            }
            var app = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(a => a.GetCustomAttributes<ResourceDesignerAttribute>().Where(r => r.IsApplication).Select(r => a.GetType(r.FullName)))
                .FirstOrDefault(t => t != null);
            Add(typeof(Android.Resource), "android:");
            if (app != null)
            {
                Add(app, "");
                (ids, names) = (map, back);
            }
            else
            {
                (tmpIds, tmpNames) = (map, back);
            }
        }

        static Dictionary<string, int> tmpIds;
        static Dictionary<int, string> tmpNames;

        static Dictionary<string, int> Ids
        {
            get
            {
                Load();
                return ids ?? tmpIds;
            }
        }

        static Dictionary<int, string> Names => Ids == ids ? names : tmpNames;

        internal static int Id(string kind, string name)
        {
            var key = kind + "/" + name;
            if (Ids.TryGetValue(key, out var id))
            {
                return id;
            }
            return Ids.FirstOrDefault(p => string.Equals(p.Key, key, StringComparison.OrdinalIgnoreCase)).Value;
        }

        internal static int NewId(string name)
        {
            var id = next++;
            Ids["id/" + name] = id;
            Names[id] = name;
            return id;
        }

        internal static string Name(int id)
        {
            return Names.TryGetValue(id, out var n) ? n : null;
        }

        internal static int Ref(string value)
        {
            var m = Regex.Match(value ?? "", @"^@\+?(android:)?(\w+)/(.+)$");
            return m.Success ? Id(m.Groups[1].Value + m.Groups[2].Value, m.Groups[3].Value) : 0;
        }

        /// <summary>
        /// Values are parsed at run time from XML files under Resources/values beside the binary,
        /// with no qualifier folders such as values-night, unlike Android's compiled resources.
        /// </summary>
        static Dictionary<string, string> Values()
        {
            if (values == null)
            {
                var v = new Dictionary<string, string>();
                var dir = Base("Resources", "values");
                foreach (var f in Directory.Exists(dir) ? Directory.GetFiles(dir, "*.xml") : new string[0])
                {
                    foreach (var e in XDocument.Load(f).Root.Elements())
                    {
                        var n = (string)e.Attribute("name");
                        if (n != null)
                        {
                            v[e.Name.LocalName + "/" + n] = e.Value;
                        }
                    }
                }
                values = v;
            }
            return values;
        }

        static Exception NotFound(object what) => new Resources.NotFoundException("Resource not found: " + what);

        internal static string Text(string value)
        {
            var m = Regex.Match(value ?? "", @"^@(?:android:)?string/(.+)$");
            return m.Success ? String(m.Groups[1].Value) : value;
        }

        internal static string String(string name)
        {
            if (!Values().TryGetValue("string/" + name, out var s))
            {
                throw NotFound("string/" + name);
            }
            s = s.Length > 1 && s[0] == '"' && s[^1] == '"' ? s[1..^1] : Regex.Replace(s.Trim(), @"\s+", " ");
            return Regex.Replace(s, @"\\(.)", m => m.Groups[1].Value == "n" ? "\n" : m.Groups[1].Value == "t" ? "\t" : m.Groups[1].Value);
        }

        internal static string String(int id) => String(Name(id) ?? throw NotFound(id));

        internal static int Color(string value)
        {
            value = value.Trim();
            if (value.StartsWith("#"))
            {
                var h = value.Substring(1);
                if (h.Length <= 4)
                {
                    h = string.Concat(h.Select(c => new string(c, 2)));
                }
                return Android.Graphics.Color.ParseColor("#" + h);
            }
            var m = Regex.Match(value, @"^@(android:)?color/(.+)$");
            if (m.Success && m.Groups[1].Success)
            {
                return Color(Id("android:color", m.Groups[2].Value));
            }
            if (m.Success && Values().TryGetValue("color/" + m.Groups[2].Value, out var v))
            {
                return Color(v);
            }
            throw NotFound(value);
        }

        /// <summary>
        /// Of the framework colors only transparent and white are known, and others throw, where
        /// Android resolves them all.
        /// </summary>
        internal static int Color(int id)
        {
            if (id == Android.Resource.Color.Transparent)
            {
                return 0;
            }
            if (id == Android.Resource.Color.White)
            {
                return -1;
            }
            return Color("@color/" + (Name(id) ?? throw NotFound(id)));
        }

        internal static bool IsColor(int id) => Name(id) is string n && Values().ContainsKey("color/" + n);

        internal static string File(string folder, string name)
        {
            var dir = Base("Resources", folder);
            var p = Path.Combine(dir, name + ".xml");
            if (System.IO.File.Exists(p) || !Directory.Exists(dir))
            {
                return p;
            }
            return Directory.GetFiles(dir, "*.xml").FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase)) ?? p;
        }

        internal static XElement Manifest => System.IO.File.Exists(Base("AndroidManifest.xml")) ? XDocument.Load(Base("AndroidManifest.xml")).Root : null;
    }
}

namespace Android
{
    public static partial class Resource
    {
        public static partial class Id
        {
            public const int Content = 0x01020002;
        }

        public static partial class Color
        {
            public const int Transparent = 0x0106000d;
            public const int White = 0x0106000b;
        }
    }
}
