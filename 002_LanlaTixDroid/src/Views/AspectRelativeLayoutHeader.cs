/*
 * RelativeLayout whose height is always 16:9 of the width it is offered, whatever the height spec.
 * OnMeasure reports that size, replaces its own LinearLayout parameters when they differ, then
 * measures children with exact specs.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using System;

namespace LanlaTix.Droid.Views
{
    public class AspectRelativeLayoutHeader : RelativeLayout
    {
        public AspectRelativeLayoutHeader(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public AspectRelativeLayoutHeader(Context context) : base(context)
        {
        }

        protected AspectRelativeLayoutHeader(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            int width = MeasureSpec.GetSize(widthMeasureSpec);

            // For a width of 1080 px, 1080 × 0.5625 = 607.5, which rounds to 608.
            int height = (int)Math.Round(width * (9.0f / 16.0f));

            SetMeasuredDimension(width, height);

            // New parameters are set only when the size changed, as setting them requests another
            // layout; they assume the parent is a LinearLayout.
            if (LayoutParameters == null || LayoutParameters.Width != width || LayoutParameters.Height != height)
            {
                this.LayoutParameters = new LinearLayout.LayoutParams(width, height);
            }

            // The exact specs make the base class lay out the children inside the computed 16:9
            // box.
            base.OnMeasure(MeasureSpec.MakeMeasureSpec(width, MeasureSpecMode.Exactly), MeasureSpec.MakeMeasureSpec(height, MeasureSpecMode.Exactly));
        }
        
    }
}
