// Plain stand-in for FFImageLoading: loading a URL into a view records it on the view (ImageView.SetImageURI); nothing is downloaded.
using Android.Content;
using Android.Util;
using FFImageLoading.Views;

namespace FFImageLoading
{
    public class ImageService
    {
        public static ImageService Instance { get; } = new ImageService();

        public TaskParameter LoadUrl(string url) => new TaskParameter(url);
    }

    public class TaskParameter
    {
        public TaskParameter(string url)
        {
            Url = url;
        }

        public string Url { get; }

        public void Into(ImageViewAsync imageView) => imageView?.SetImageURI(Android.Net.Uri.Parse(Url));
    }
}

namespace FFImageLoading.Views
{
    public class ImageViewAsync : Android.Widget.ImageView
    {
        public ImageViewAsync(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
