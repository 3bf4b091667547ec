/*
 * Target binding behind the "FFImageUrl" name that loads an image from a bound URL into an async
 * image view through FFImageLoading.
 */
using System;
using FFImageLoading;
using FFImageLoading.Views;
using MvvmCross.Binding.Bindings.Target;

namespace LanlaTix.Droid.TargetsBindings
{
    public class FFImageUrlTargetBinding : MvxConvertingTargetBinding
    {
        public override Type TargetType => typeof(string);

        public FFImageUrlTargetBinding(ImageViewAsync target)
            : base(target)
        { }

        protected override void SetValueImpl(object target, object value)
        {
            var url = (string)value;
            var imageView = (ImageViewAsync)target;

            // A null or empty URL returns early, so the view keeps whatever image it already shows
            // instead of being cleared.
            if (imageView is null || string.IsNullOrEmpty(url))
                return;

            // LoadUrl queues the download, and Into places the result in the view once it is
            // loaded.
            ImageService.Instance.LoadUrl(url).Into(imageView);
        }
    }
}
