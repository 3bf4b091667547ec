/*
 * Target binding behind the "Show" name that shows or hides a view from a bound boolean by
 * changing its alpha.
 */
using System;
using Android.Views;
using MvvmCross.Binding.Bindings.Target;

namespace LanlaTix.Droid.TargetsBindings
{
    public class ShowViewTargetBinding : MvxConvertingTargetBinding
    {
        public override Type TargetType => typeof(bool);
        

        public ShowViewTargetBinding(View target)
            : base(target)
        { }

        protected override void SetValueImpl(object target, object value)
        {
            var show = (bool)value;
            var view = (View)target;

            if (view is null)
                return;

            // Alpha 0 leaves the view in the layout and still able to receive touches, unlike
            // setting Visibility.
            view.Alpha = show ? 1f : 0.0f;

        }
    }
}
