/*
 * Target binding behind the "BackgroundColor" name that sets a view's background to a bound
 * Android color.
 */
using System;
using Android.Graphics;
using Android.Views;
using AndroidX.AppCompat.Widget;
using MvvmCross.Binding.Bindings.Target;

namespace LanlaTix.Droid.TargetsBindings
{
    public class BackgroundColorTargetBinding : MvxConvertingTargetBinding
    {
        public override Type TargetType => typeof(Color);

        public BackgroundColorTargetBinding(View target)
            : base(target)
        { }

        protected override void SetValueImpl(object target, object value)
        {
            // Unboxing a null value throws NullReferenceException before the null check on the
            // view is reached.
            var color = (Color)value;
            var view = (View)target;
            view?.SetBackgroundColor(color);
        }
    }
}
