using Android.Content;
using Android.Graphics.Drawables;
using AndroidX.Core.Content.Resources;
using AndroidX.RecyclerView.Widget;

namespace LanlaTix.Droid.Views.Activities.VideoList.Decorators
{
    /// <summary>
    /// Divider drawn between the items of a list, in the given orientation.
    /// </summary>
    public class DividerItemDecoration : RecyclerView.ItemDecoration
    {
        public DividerItemDecoration(Context context, int orientation, int dividerDrawableId)
        {
            Orientation = orientation;
            Divider = ResourcesCompat.GetDrawable(context.Resources, dividerDrawableId, null);
        }

        public int Orientation { get; }

        public Drawable Divider { get; }
    }
}
