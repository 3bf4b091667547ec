/*
 * Draws a grey rectangle whose color pulses as a loading placeholder and, when stopped, fades out
 * before handing control back through a Callback. Start runs an endless color animation; each
 * update stores the current color and invalidates the view, and Draw then paints that color over
 * the whole clip area. Stop cancels the pulse and then either fades the view's alpha to zero or
 * fades the grey's own alpha to zero; the listener adapters then call the callback and bring the
 * view's alpha back to 1. The view is held only weakly. Start must run before Stop or Cancel,
 * because Start creates both the animator and the reference.
 */
using Android.Animation;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Android.Views.Animations;
using System;

namespace Lansario.FiftyShadesOf
{
  public class GreyDrawable : Drawable
  {
    private const String VIEW_ALPHA = "alpha";
    /// <summary>
    /// Colors are packed ARGB ints. The bold pair gives a stronger placeholder: the normal pulse
    /// runs alpha from 50 to 160, the bold one from 50 to 180.
    /// </summary>
    public static int DEFAULT_GREY = Color.Argb(50,200,200,200);
    public static int DARKER_GREY = Color.Argb(160,180,180,180);
    public static int DEFAULT_GREY_BOLD = Color.Argb(50,180,180,180);
    public static int DARKER_GREY_BOLD = Color.Argb(180,150,150,150);
    public static int DURATION = 750;
    public static int STOP_DURATION = 200;
    /// <summary>
    /// The current animated color, written by the animator updates and read by Draw.
    /// </summary>
    private int _grayColor = DEFAULT_GREY;
    private bool _fadein;

    private ValueAnimator _valueAnimator;
    private Paint _paint;

    private WeakReference<View> _viewWeakReference;

    protected GreyDrawable(IntPtr javaReference, JniHandleOwnership transfer)
      : base(javaReference, transfer)
    {
    }

    public GreyDrawable()
      : base()
    {
      _paint = new Paint();
    }

    public override int Opacity
    {
      get { return (int)Format.Translucent; }
    }

    /// <summary>
    /// Alpha and color filters set from outside are ignored; the drawn color comes only from
    /// _grayColor.
    /// </summary>
    public override void SetAlpha(int alpha)
    {
    }

    public override void SetColorFilter(ColorFilter colorFilter)
    {
    }

    public override void Draw(Canvas canvas)
    {
      _paint.Color = new Color(_grayColor);
      // Fills the canvas clip bounds rather than the drawable's own bounds.
      canvas.DrawRect(canvas.ClipBounds, _paint);
    }

    public bool IsFadein()
    {
      return _fadein;
    }

    public void SetFadein(bool fadein)
    {
      _fadein = fadein;
    }

    public void Start(View view, bool darker)
    {
      _viewWeakReference = new WeakReference<View>(view);

      var colorStart = darker ? DEFAULT_GREY_BOLD : DEFAULT_GREY;
      var colorEnd = darker ? DARKER_GREY_BOLD : DARKER_GREY;
      _valueAnimator = ValueAnimator.OfInt(colorStart, colorEnd);
      // With Reverse mode one full pulse takes 2 x 750 = 1500 ms, and it never ends on its own.
      _valueAnimator.RepeatCount = ValueAnimator.Infinite;
      _valueAnimator.SetDuration(DURATION);
      _valueAnimator.SetEvaluator(new ArgbEvaluator());
      _valueAnimator.RepeatMode = ValueAnimatorRepeatMode.Reverse;
      _valueAnimator.SetInterpolator(new LinearInterpolator());
      _valueAnimator.Update += delegate (object sender, ValueAnimator.AnimatorUpdateEventArgs e)
      {
        _grayColor = (int)e.Animation.AnimatedValue;
        // The weak reference lets the view be collected while the animation is still running;
        // after that, updates still change the color but redraw nothing.
        if (_viewWeakReference.TryGetTarget(out var view))
        {
          view.Invalidate();
        }
      };
      _valueAnimator.Start();
    }

    public void Cancel()
    {
      _valueAnimator.Cancel();
    }

    public void Stop(Callback callback)
    {
      // The pulse is cancelled first so it stops writing the color that StopGray fades from.
      _valueAnimator.Cancel();
      if (_fadein)
        StopFadeIn(callback);
      else
        StopGray(callback);

    }
    public void StopFadeIn(Callback callback)
    {
      // With a null callback or a collected view, nothing is animated and no callback runs, so the
      // view keeps its grey background.
      if (callback != null && _viewWeakReference.TryGetTarget(out View view))
      {
        var objectAnimator = ObjectAnimator.OfFloat(view, VIEW_ALPHA, 0);
        objectAnimator.SetDuration(400);
        objectAnimator.AddListener(new StopFadeInAnimatorListenerAdapter()
        {
          Callback = callback,
          ViewWeakReference = this._viewWeakReference
        });
        objectAnimator.Start();
      }
    }

    public void StopGray(Callback callback)
    {
      // Keeps the current red, green and blue and sets alpha to 0, so only the transparency
      // changes; for example (120,190,190,190) fades to (0,190,190,190).
      var grayColor = Color.Argb(0, Color.GetRedComponent(_grayColor), Color.GetGreenComponent(_grayColor), Color.GetBlueComponent(_grayColor));
      _valueAnimator = ValueAnimator.OfInt(_grayColor, grayColor);
      _valueAnimator.SetDuration(STOP_DURATION);
      _valueAnimator.SetEvaluator(new ArgbEvaluator());
      _valueAnimator.SetInterpolator(new AccelerateInterpolator());
      _valueAnimator.Update += delegate (object sender, ValueAnimator.AnimatorUpdateEventArgs e)
      {
        _grayColor = (int)e.Animation.AnimatedValue;
        if (_viewWeakReference.TryGetTarget(out var view))
        {
          view.Invalidate();
        }
      };
      _valueAnimator.AddListener(new StopGreyAnimatorListenerAdapter()
      {
        Callback = callback,
        ViewWeakReference = this._viewWeakReference
      });
      _valueAnimator.StartDelay = 50;
      // This later call makes the effective duration 400 ms, replacing STOP_DURATION; the fade
      // begins after a 50 ms delay.
      _valueAnimator.SetDuration(400);
      _valueAnimator.Start();

    }

    public class StopFadeInAnimatorListenerAdapter : AnimatorListenerAdapter
    {
      public WeakReference<View> ViewWeakReference { get; set; }
      public Callback Callback { get; set; }

      protected StopFadeInAnimatorListenerAdapter(IntPtr javaReference, JniHandleOwnership transfer)
        : base(javaReference, transfer)
      {
      }

      public StopFadeInAnimatorListenerAdapter()
      {
      }

      public override void OnAnimationCancel(Android.Animation.Animator animation)
      {
        OnAnimationEnd(animation);
      }

      /// <summary>
      /// The order matters: the callback restores the content and the background while the view is
      /// still at alpha 0, and only then does alpha animate back to 1, so the real content fades
      /// in.
      /// </summary>
      public override void OnAnimationEnd(Android.Animation.Animator animation)
      {
        Callback.OnFadeOutStarted();
        Callback.OnFadeOutFinished();
        if (ViewWeakReference.TryGetTarget(out var view))
        {
          var objectAnimator = ObjectAnimator.OfFloat(view, VIEW_ALPHA, 1);
          objectAnimator.Start();
        }
      }
    }

    public class StopGreyAnimatorListenerAdapter : AnimatorListenerAdapter
    {
      public WeakReference<View> ViewWeakReference { get; set; }
      public Callback Callback { get; set; }

      protected StopGreyAnimatorListenerAdapter(IntPtr javaReference, JniHandleOwnership transfer)
        : base(javaReference, transfer)
      {
      }

      public StopGreyAnimatorListenerAdapter()
      {
      }

      /// <summary>
      /// On cancel, only the finished step is reported; unlike OnAnimationEnd, it neither calls
      /// OnFadeOutStarted nor restores alpha.
      /// </summary>
      public override void OnAnimationCancel(Android.Animation.Animator animation)
      {
        base.OnAnimationCancel(animation);
        Callback?.OnFadeOutFinished();
      }

      public override void OnAnimationEnd(Android.Animation.Animator animation)
      {
        // A null callback skips all restoration, including the alpha animation.
        if (Callback != null)
        {
          Callback.OnFadeOutStarted();
          Callback.OnFadeOutFinished();
          if (ViewWeakReference.TryGetTarget(out var view))
          {
            var objectAnimator = ObjectAnimator.OfFloat(view, VIEW_ALPHA, 1);
            objectAnimator.Start();
          }
        }
      }
    }

    /// <summary>
    /// Implemented by ViewState: the started step restores the content, and the finished step
    /// restores the background.
    /// </summary>
    public interface Callback
    {
      void OnFadeOutStarted();
      void OnFadeOutFinished();
    }
  }
}
