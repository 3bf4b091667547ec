/*
 * Target binding behind the "HtmlText" name that shows a bound value as text after parsing it as
 * HTML. It picks the parser call that matches the device's Android version.
 */
using System;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding;
using MvvmCross.Binding.Bindings.Target;
using Object = Java.Lang.Object;

namespace LanlaTix.Droid.TargetsBindings
{
    public class HtmlTextTargetBinding : MvxConvertingTargetBinding
    {
        public HtmlTextTargetBinding(TextView view) : base(view)
        { }

        public override Type TargetType => typeof(string);

        protected override void SetValueImpl(object target, object value)
        {
            // Null becomes an empty string and other values go through ToString, so non-string
            // sources can be bound too.
            var text = value == null ? string.Empty : value.ToString();
            var textView = target as TextView;

            if (textView is not null)
            {
                var spanned = text;

                if (Build.VERSION.SdkInt >= BuildVersionCodes.N)
                {
                    // ToString on the Spanned result drops the spans, so tags such as bold leave
                    // no styling; only the plain text, with entities decoded, reaches the view.
                    spanned = Html.FromHtml(text, FromHtmlOptions.ModeLegacy)
                        .ToString();
                }
                else
                {
#pragma warning disable 618
                    spanned = Html.FromHtml(text).ToString();
#pragma warning restore 618
                }

                textView.Text = spanned;
            }
        }
    }
}
