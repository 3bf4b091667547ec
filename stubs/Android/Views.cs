// Plain stand-in for the Android framework (Android.Views: views, view groups, windows, the layout inflater): written from this project's calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    public enum SoftInput
    {
        StateAlwaysHidden = 3
    }

    public enum FocusSearchDirection
    {
        Down = 130
    }

    public enum MeasureSpecMode
    {
        Exactly = 0x40000000
    }

    [Flags]
    public enum WindowManagerFlags
    {
        KeepScreenOn = 128,
        Fullscreen = 1024,
        TranslucentStatus = 0x4000000,
        DrawsSystemBarBackgrounds = int.MinValue
    }

    public partial class View : Java.Lang.Object
    {
        public const int NoId = -1;

        public View(Context context)
        {
            Context = context;
        }

        public View(Context context, IAttributeSet attrs) : this(context)
        {
            Attributes = attrs;
        }

        public View(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public Context Context { get; }

        public IAttributeSet Attributes { get; }

        public int Id { get; set; } = NoId;

        public ViewStates Visibility { get; set; }

        public float Alpha { get; set; } = 1f;

        public Drawable Background { get; set; }

        public bool Enabled { get; set; } = true;

        public string ContentDescription { get; set; }

        public ViewGroup Parent { get; internal set; }

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public event EventHandler Click;

        /// <summary>
        /// Long-click handlers are dropped here and never fire, unlike Android.
        /// </summary>
        public event EventHandler LongClick { add { } remove { } }

        public bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }

        public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);

        /// <summary>
        /// No drawing or focus tracking happens in this stub, so these calls do nothing.
        /// </summary>
        public void Invalidate()
        {
        }

        public void ClearFocus()
        {
        }

        /// <summary>
        /// A view with NoId matches a lookup for NoId here; Android returns null for that id.
        /// </summary>
        public virtual View FindViewById(int id) => Id == id ? this : null;

        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) => SetMeasuredDimension(MeasureSpec.GetSize(widthMeasureSpec), MeasureSpec.GetSize(heightMeasureSpec));

        /// <summary>
        /// Measured sizes are discarded here; Android stores them for MeasuredWidth and
        /// MeasuredHeight.
        /// </summary>
        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight)
        {
        }

        public static partial class MeasureSpec
        {
            public static int GetSize(int measureSpec) => measureSpec & 0x3fffffff;

            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => (size & 0x3fffffff) | (int)mode;
        }
    }

    public partial class ViewGroup : View
    {
        readonly List<View> _children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ViewGroup(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public int ChildCount => _children.Count;

        public View GetChildAt(int index) => index >= 0 && index < _children.Count ? _children[index] : null;

        public void AddView(View child) => AddView(child, -1);

        /// <summary>
        /// A child that already has a parent is moved here; Android throws IllegalStateException
        /// instead.
        /// </summary>
        public virtual void AddView(View child, int index)
        {
            child.Parent?.RemoveView(child);
            _children.Insert(index < 0 ? _children.Count : index, child);
            child.Parent = this;
        }

        public virtual void RemoveView(View view)
        {
            if (_children.Remove(view))
            {
                view.Parent = null;
            }
        }

        public virtual void RemoveAllViews()
        {
            _children.ForEach(c => c.Parent = null);
            _children.Clear();
        }

        public override View FindViewById(int id) => base.FindViewById(id) ?? _children.Select(c => c.FindViewById(id)).FirstOrDefault(v => v != null);

        public partial class LayoutParams : Java.Lang.Object
        {
            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }
            public int Height { get; set; }
        }

        public partial class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height)
            {
            }

            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }
        }
    }

    public partial class Window : Java.Lang.Object
    {
        public Window(Context context)
        {
            // The decor view is itself the content frame here, with no system bars or title around
            // it.
            DecorView = new FrameLayout(context) { Id = Android.Resource.Id.Content };
        }

        public View DecorView { get; }

        /// <summary>
        /// Window flags, status bar colour and soft input mode are ignored by this stub.
        /// </summary>
        public void AddFlags(WindowManagerFlags flags)
        {
        }

        public void ClearFlags(WindowManagerFlags flags)
        {
        }

        public void SetStatusBarColor(Color color)
        {
        }

        public void SetSoftInputMode(SoftInput mode)
        {
        }

        internal void SetContentView(View view)
        {
            var content = (ViewGroup)DecorView;
            content.RemoveAllViews();
            content.AddView(view);
        }
    }

    public partial class LayoutInflater : Java.Lang.Object
    {
        const string AndroidNs = "http://schemas.android.com/apk/res/android";
        static Dictionary<string, Type> _types;

        public LayoutInflater(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot) => Inflate(resource, root, attachToRoot, null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot, Action<View, IAttributeSet> onViewCreated)
        {
            // Layouts are read as XML files looked up by resource name, not compiled binary; when
            // not attaching, root gives no layout parameters here, unlike Android.
            var name = ResTable.Name(resource) ?? throw new Resources.NotFoundException("Unable to find layout #0x" + resource.ToString("x"));
            var view = Build(XDocument.Load(ResTable.File("layout", name)).Root, root, attachToRoot, onViewCreated);
            return attachToRoot && root != null ? root : view;
        }

        View Build(XElement e, ViewGroup parent, bool attach, Action<View, IAttributeSet> hook)
        {
            if (e.Name.LocalName == "include")
            {
                return Inflate(ResTable.Ref((string)e.Attribute("layout")), parent, attach, hook);
            }
            var attrs = new XmlAttributes(e);
            var type = Find(e.Name.LocalName);
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            var view = (View)(type.GetConstructor(all, null, new[] { typeof(Context), typeof(IAttributeSet) }, null) is ConstructorInfo c
                ? c.Invoke(new object[] { Context, attrs })
                : Activator.CreateInstance(type, all, null, new object[] { Context }, null));
            string A(string n) => (string)e.Attribute(XName.Get(n, AndroidNs));
            if (A("id") is string id)
            {
                var i = ResTable.Ref(id);
                view.Id = i != 0 ? i : ResTable.NewId(id.Substring(id.IndexOf('/') + 1));
            }
            if (view is TextView t)
            {
                // Only id, text, hint, bold textStyle, visibility, alpha and enabled are applied;
                // every other attribute is left to the view's own constructor.
                if (A("text") is string text)
                {
                    t.Text = ResTable.Text(text);
                }
                t.Hint = ResTable.Text(A("hint")) ?? t.Hint;
                t.Typeface = A("textStyle")?.Contains("bold") == true ? Typeface.DefaultBold : t.Typeface;
            }
            if (A("visibility") is string v)
            {
                view.Visibility = v == "gone" ? ViewStates.Gone : v == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
            }
            if (A("alpha") is string a)
            {
                view.Alpha = float.Parse(a, CultureInfo.InvariantCulture);
            }
            view.Enabled &= A("enabled") != "false";
            if (attach && parent != null)
            {
                parent.AddView(view);
            }
            hook?.Invoke(view, attrs);
            if (view is ViewGroup g)
            {
                foreach (var child in e.Elements())
                {
                    Build(child, g, true, hook);
                }
            }
            return view;
        }

        static Type Find(string name)
        {
            // Tags match class names case-insensitively, and a dotted name also matches without a
            // leading com.; Android needs the exact class name.
            var key = name.ToLowerInvariant();
            var keys = name.Contains('.')
                ? new[] { key, key.StartsWith("com.") ? key.Substring(4) : key }
                : new[] { "android.widget." + key, "android.views." + key, "android.webkit." + key };
            for (var pass = 0; pass < 2; pass++)
            {
                if (_types == null || pass == 1)
                {
                    _types = Scan(pass == 1);
                }
                foreach (var k in keys)
                {
                    if (_types.TryGetValue(k, out var t))
                    {
                        return t;
                    }
                }
            }
            throw new InvalidOperationException("Binary XML file: Error inflating class " + name);
        }

        static Dictionary<string, Type> Scan(bool loadReferences)
        {
            bool Skip(string n) => n.StartsWith("System") || n.StartsWith("Microsoft") || n.StartsWith("xunit") || n == "netstandard" || n == "mscorlib";
            if (loadReferences)
            {
                foreach (var r in AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetReferencedAssemblies()).Where(r => !Skip(r.Name)).ToList())
                {
                    try
                    {
                        Assembly.Load(r);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            var map = new Dictionary<string, Type>();
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic && !Skip(a.GetName().Name)))
            {
                Type[] types;
                try
                {
                    types = a.GetTypes();
                }
                catch (ReflectionTypeLoadException x)
                {
                    types = x.Types.Where(t => t != null).ToArray();
                }
                foreach (var t in types.Where(t => typeof(View).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters))
                {
                    map.TryAdd(t.FullName.ToLowerInvariant(), t);
                }
            }
            return map;
        }

        sealed partial class XmlAttributes : Java.Lang.Object, IAttributeSet
        {
            readonly List<XAttribute> _a;

            public XmlAttributes(XElement e)
            {
                _a = e.Attributes().Where(a => !a.IsNamespaceDeclaration).ToList();
            }

            public string GetAttributeValue(string namespaceURI, string name) => _a.FirstOrDefault(a => a.Name.LocalName == name && (namespaceURI == null || a.Name.NamespaceName == namespaceURI))?.Value;
        }
    }
}
