// Plain stand-in for AndroidX (AppCompat, Toolbar, RecyclerView, core compat helpers, ConstraintLayout): written from this project's calls.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.AppCompat.App
{
    public partial class AppCompatActivity : Activity
    {
        public AppCompatActivity()
        {
        }

        public AppCompatActivity(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }
    }
}

namespace AndroidX.AppCompat.Widget
{
    public partial class Toolbar : ViewGroup
    {
        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler<NavigationClickEventArgs> NavigationClick;

        public void PerformNavigationClick() => NavigationClick?.Invoke(this, new NavigationClickEventArgs());

        public partial class NavigationClickEventArgs : EventArgs
        {
        }
    }
}

namespace AndroidX.RecyclerView.Widget
{
    public partial class RecyclerView : ViewGroup
    {
        LayoutManager _layout;

        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public bool HasFixedSize { get; set; }

        public List<ItemDecoration> ItemDecorations { get; } = new List<ItemDecoration>();

        public LayoutManager GetLayoutManager() => _layout;

        public virtual void SetLayoutManager(LayoutManager layout) => _layout = layout;

        public void AddItemDecoration(ItemDecoration decor) => ItemDecorations.Add(decor);

        public abstract partial class ViewHolder : Java.Lang.Object
        {
            /// <summary>
            /// ItemView is always null in this stub, unlike AndroidX, where it is the view passed
            /// to the ViewHolder.
            /// </summary>
            public View ItemView { get; }
        }

        public abstract partial class LayoutManager : Java.Lang.Object
        {
        }

        public abstract partial class ItemDecoration : Java.Lang.Object
        {
        }
    }

    public partial class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Vertical = 1;

        /// <summary>
        /// The context and orientation are ignored here, unlike AndroidX, which keeps the
        /// orientation.
        /// </summary>
        public LinearLayoutManager(Context context, int orientation, bool reverseLayout)
        {
            ReverseLayout = reverseLayout;
        }

        public bool ReverseLayout { get; set; }
    }
}

namespace AndroidX.Core.Content.Resources
{
    using R = global::Android.Content.Res.Resources;

    public static partial class ResourcesCompat
    {
        public static global::Android.Graphics.Drawables.Drawable GetDrawable(R res, int id, R.Theme theme) => res.GetDrawable(id, theme);

        /// <summary>
        /// The theme is ignored here, whereas AndroidX passes it on from API 23.
        /// </summary>
        public static int GetColor(R res, int id, R.Theme theme) => res.GetColor(id);
    }
}

namespace AndroidX.Core.Graphics.Drawable
{
    using D = global::Android.Graphics.Drawables.Drawable;

    public static partial class DrawableCompat
    {
        public static D Wrap(D drawable) => drawable;

        public static void SetTint(D drawable, int tint) => drawable.SetTint(tint);

        public static void SetTintMode(D drawable, global::Android.Graphics.PorterDuff.Mode tintMode) => drawable.SetTintMode(tintMode);
    }
}

namespace AndroidX.ConstraintLayout.Widget
{
    public partial class ConstraintLayout : ViewGroup
    {
        public ConstraintLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
