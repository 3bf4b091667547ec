/*
 * Recolors a progress bar's indeterminate spinner; calls on any view that is not a ProgressBar do
 * nothing.
 */
using Android.Graphics;
using LanlaTix.Droid.Presenters;
using Xamarin.Essentials;
using Android.Views;
using Android.Widget;

namespace LanlaTix.Droid.Helpers
{
    public static class ProgressBarHelper
    {
        public static void SetColorFilter(View view, Color color)
        {
            if (view is ProgressBar progressBar)
            {
                // Switched to indeterminate first so that the drawable being tinted is the one the
                // bar shows.
                progressBar.Indeterminate = true;
                progressBar.IndeterminateDrawable.SetColorFilter(color, PorterDuff.Mode.SrcIn);
            }
        }

        public static void SetWhiteColorFilter(this View view)
        {
            // White is read through the current activity's resources, so Xamarin.Essentials must
            // already have a current activity.
            var color = Platform.CurrentActivity.Resources.GetColor(Android.Resource.Color.White);
            SetColorFilter(view, color);
        }
    }
}
