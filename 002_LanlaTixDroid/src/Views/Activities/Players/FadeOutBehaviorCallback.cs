/*
 * Links a view's opacity to a bottom sheet's slide: while the sheet moves, the target's alpha is
 * set to the slide offset, so an offset of 0.5 gives half opacity. State changes are ignored.
 */
using System;
using Android.Runtime;
using Android.Views;
using Google.Android.Material.BottomSheet;

namespace LanlaTix.Droid.Views.Activities.Players
{
    public class FadeOutBehaviorCallback : BottomSheetBehavior.BottomSheetCallback
    {
        private readonly View _target;

        protected FadeOutBehaviorCallback(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public FadeOutBehaviorCallback(View target)
        {
            _target = target;
        }

        public override void OnSlide(View bottomSheet, float slideOffset)
        {
            _target.Alpha = slideOffset;
        }

        public override void OnStateChanged(View bottomSheet, int newState) { }
    }
}
