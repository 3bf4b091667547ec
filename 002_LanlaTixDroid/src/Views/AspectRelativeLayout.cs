using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using System;

namespace LanlaTix.Droid.Views
{
    /// <summary>
    /// Relative layout whose height always follows its width in a 16:9 ratio, with a fixed 13dp
    /// margin on each side.
    /// </summary>
    public class AspectRelativeLayout : RelativeLayout
    {
        public AspectRelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public AspectRelativeLayout(Context context) : base(context)
        {
        }

        protected AspectRelativeLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Converts dp to pixels from the density, where Default is the 160 dpi baseline. For
        /// example, 13dp at 480 dpi gives 39px.
        /// </summary>
        private float ConvertDpToPixel(float dp, Context context)
        {
            var resources = context.Resources;
            var metrics = resources.DisplayMetrics;
            float px = dp * ((int)metrics.DensityDpi / (float)Android.Util.DisplayMetricsDensity.Default);
            return px;
        }

        #region Overrides

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            int width = MeasureSpec.GetSize(widthMeasureSpec);
            // The result is cast to int, which truncates fractional pixels.
            int marginInPixels = (int)ConvertDpToPixel(13, base.Context);

            // Height is width times 9/16, rounded. For example, a width of 1080 gives a height of
            // 608.
            int height = (int)Math.Round(width * (9.0f / 16.0f));

            SetMeasuredDimension(width, height);

            // New layout parameters are set only when the size changed, as setting them requests
            // another layout; they assume the parent is a LinearLayout.
            if (LayoutParameters == null || LayoutParameters.Width != width || LayoutParameters.Height != height)
            {
                this.LayoutParameters = new LinearLayout.LayoutParams(width, height)
                {
                    TopMargin = marginInPixels,
                    RightMargin = marginInPixels,
                    BottomMargin = marginInPixels,
                    LeftMargin = marginInPixels,
                };
            }

            // The base measure runs last with the 16:9 size, so it keeps that size for the layout
            // and its children.
            base.OnMeasure(MeasureSpec.MakeMeasureSpec(width, MeasureSpecMode.Exactly), MeasureSpec.MakeMeasureSpec(height, MeasureSpecMode.Exactly));
        }

        #endregion
    }
}
