/*
 * Saves what a view looked like before the grey placeholder and puts it back afterwards. The base
 * class has empty hooks and maps the two fade callbacks to Restore and RestoreBackground. The
 * generic class saves and restores the background and installs a GreyDrawable, while the text and
 * image subclasses also save the text colors or the image drawable. BeforeStart must run before
 * Start, because Start replaces what BeforeStart saves.
 */
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;

namespace Lansario.FiftyShadesOf.ViewStates
{
  public class ViewState : Object, GreyDrawable.Callback
  {
    protected bool Darker { get; set; }

    protected ViewState(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
    {
    }

    public ViewState()
    {
    }

    public virtual void Restore()
    {
    }

    public virtual void RestoreBackground()
    {
    }

    public virtual void BeforeStart()
    {
    }

    public virtual void Start(bool fadein)
    {
    }

    public virtual void Stop()
    {
    }

    public virtual void OnFadeOutFinished()
    {
      RestoreBackground();
    }

    public virtual void OnFadeOutStarted()
    {
      Restore();
    }
  }

  public class ViewState<V> : ViewState where V : View
  {
    protected V View { get; }

    private Drawable _background;

    protected ViewState(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
    {
    }

    public ViewState(V view)
    {
      View = view;
    }

    public override void RestoreBackground()
    {
      View.Background = _background;
    }

    public override void BeforeStart()
    {
      _background = View.Background;
    }

    public override void Start(bool fadein)
    {
      var grayDrawable = new GreyDrawable();
      View.Background = grayDrawable;
      grayDrawable.SetFadein(fadein);
      grayDrawable.Start(View, Darker);
    }

    public override void Stop()
    {
      var background = View.Background;
      // If the background is no longer a GreyDrawable, only Restore runs, and the saved background
      // is not put back.
      if (background is GreyDrawable)
      {
        var grayDrawable = (GreyDrawable)background;
        grayDrawable.Stop(this);
      }
      else
      {
        Restore();
      }
    }
  }

  public class TextViewState : ViewState<TextView>
  {
    private ColorStateList _textColor;

    protected TextViewState(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
    {
    }

    public TextViewState(TextView textView) : base(textView)
    {

    }

    public override void BeforeStart()
    {
      base.BeforeStart();
      _textColor = View.TextColors;
      // Bold text switches the drawable to the darker pair of colors; this is set here because
      // Start reads Darker.
      Darker = View.Typeface != null && View.Typeface.IsBold;
    }

    public override void Restore()
    {
      View.SetTextColor(_textColor);
    }

    public override void Start(bool fadein)
    {
      base.Start(fadein);
      // Runs after the drawable is installed and hides the text, so only the grey block shows.
      View.SetTextColor(Color.Transparent);
    }
  }

  public class ImageViewState : ViewState<ImageView>
  {
    private Drawable _source;

    protected ImageViewState(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
    {
    }

    public ImageViewState(ImageView imageView) : base(imageView)
    {
    }

    public override void BeforeStart()
    {
      base.BeforeStart();
      _source = View.Drawable;
      // The image is hidden here in BeforeStart rather than in Start, so it disappears during the
      // first pass.
      View.SetImageDrawable(new ColorDrawable(Color.Transparent));
    }

    public override void Restore()
    {
      View.SetImageDrawable(_source);
    }
  }
}
