/*
 * Target binding behind the "BackgroundDrawable" name that puts a bound drawable, such as the one
 * from the level icon converter, onto a view's background.
 */
using System;
using Android.Graphics.Drawables;
using Android.Views;
using MvvmCross.Binding.Bindings.Target;

namespace LanlaTix.Droid.TargetsBindings
{
    public class BackgroundDrawableTargetBinding : MvxConvertingTargetBinding
    {
        public override Type TargetType => typeof(Drawable);

        public BackgroundDrawableTargetBinding(View target)
            : base(target)
        { }

        protected override void SetValueImpl(object target, object value)
        {
            var drawable = (Drawable)value;
            var view = (View)target;

            // A null drawable leaves the existing background in place instead of clearing it.
            if (view is null || drawable is null)
                return;

            view.Background = drawable;
        }
    }
}
