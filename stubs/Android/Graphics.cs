// Plain stand-in for the Android framework (Android.Graphics, drawables, animators, interpolators): written from this project's calls; drawing does nothing, animators jump to their end value.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.Animation;
using Android.Graphics;
using Android.Runtime;

namespace Android.Graphics
{
    public enum Format
    {
        Translucent = -3
    }

    public partial struct Color
    {
        readonly int _argb;

        public Color(int argb)
        {
            _argb = argb;
        }

        public Color(int r, int g, int b, int a)
        {
            _argb = (a & 255) << 24 | (r & 255) << 16 | (g & 255) << 8 | (b & 255);
        }

        public static Color Transparent => new Color(0);
        public static Color Black => new Color(unchecked((int)0xff000000));

        public static implicit operator int(Color color) => color._argb;

        public static Color Argb(int alpha, int red, int green, int blue) => new Color(red, green, blue, alpha);

        public static int GetRedComponent(int color) => (color >> 16) & 255;
        public static int GetGreenComponent(int color) => (color >> 8) & 255;
        public static int GetBlueComponent(int color) => color & 255;

        public static Color ParseColor(string colorString)
        {
            var h = colorString?.TrimStart('#') ?? "";
            // Only #RRGGBB and #AARRGGBB pass, while Android's parseColor also takes names such as
            // red and throws IllegalArgumentException rather than ArgumentException.
            if (!colorString.StartsWith("#") || (h.Length != 6 && h.Length != 8) || !uint.TryParse(h, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var v))
            {
                throw new ArgumentException("Unknown color " + colorString);
            }
            return new Color(unchecked((int)(h.Length == 6 ? v | 0xff000000 : v)));
        }
    }

    public partial class Paint : Java.Lang.Object
    {
        public Color Color { get; set; }
    }

    public partial class Rect : Java.Lang.Object
    {
    }

    public partial class Canvas : Java.Lang.Object
    {
        public Rect ClipBounds => new Rect();

        public void DrawRect(Rect r, Paint paint)
        {
        }
    }

    public partial class ColorFilter : Java.Lang.Object
    {
    }

    public partial class PorterDuff : Java.Lang.Object
    {
        public enum Mode
        {
            SrcIn = 5
        }
    }

    public partial class Typeface : Java.Lang.Object
    {
        Typeface(bool bold)
        {
            IsBold = bold;
        }

        public static Typeface DefaultBold { get; } = new Typeface(true);

        public bool IsBold { get; }
    }
}

namespace Android.Graphics.Drawables
{
    public partial class Drawable : Java.Lang.Object
    {
        public Drawable()
        {
        }

        public Drawable(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public virtual int Opacity => -3;

        public virtual void SetAlpha(int alpha)
        {
        }

        public virtual void SetColorFilter(ColorFilter colorFilter)
        {
        }

        /// <summary>
        /// The color and mode are dropped, where Android installs a PorterDuff color filter built
        /// from them.
        /// </summary>
        public void SetColorFilter(Color color, PorterDuff.Mode mode) => SetColorFilter(new ColorFilter());

        public virtual void Draw(Canvas canvas)
        {
        }

        public virtual Drawable Mutate() => this;

        public virtual void SetTint(int tintColor)
        {
        }

        public virtual void SetTintMode(PorterDuff.Mode tintMode)
        {
        }
    }

    public partial class ColorDrawable : Drawable
    {
        /// <summary>
        /// The color is not stored, unlike Android's ColorDrawable.
        /// </summary>
        public ColorDrawable(Color color)
        {
        }
    }

    public partial class ShapeDrawable : Drawable
    {
    }
}

namespace Android.Animation
{
    public partial interface ITimeInterpolator
    {
    }

    public partial interface ITypeEvaluator
    {
    }

    public partial class ArgbEvaluator : Java.Lang.Object, ITypeEvaluator
    {
    }

    public enum ValueAnimatorRepeatMode
    {
        Reverse = 2
    }

    public abstract partial class Animator : Java.Lang.Object
    {
        readonly List<IAnimatorListener> _listeners = new List<IAnimatorListener>();

        public bool IsRunning { get; protected set; }

        public void AddListener(IAnimatorListener listener) => _listeners.Add(listener);

        protected void Notify(Action<IAnimatorListener> call) => _listeners.ToList().ForEach(call);

        public virtual void Cancel()
        {
            if (IsRunning)
            {
                IsRunning = false;
                Notify(l => l.OnAnimationCancel(this));
                Notify(l => l.OnAnimationEnd(this));
            }
        }

        public partial interface IAnimatorListener
        {
            void OnAnimationCancel(Animator animation);
            void OnAnimationEnd(Animator animation);
            void OnAnimationStart(Animator animation);
        }
    }

    public partial class AnimatorListenerAdapter : Java.Lang.Object, Animator.IAnimatorListener
    {
        public AnimatorListenerAdapter()
        {
        }

        public AnimatorListenerAdapter(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public virtual void OnAnimationCancel(Animator animation)
        {
        }

        public virtual void OnAnimationEnd(Animator animation)
        {
        }

        public virtual void OnAnimationStart(Animator animation)
        {
        }
    }

    public partial class ValueAnimator : Animator
    {
        private protected object[] Values;

        public const int Infinite = -1;

        public int RepeatCount { get; set; }

        public ValueAnimatorRepeatMode RepeatMode { get; set; }

        public long StartDelay { get; set; }

        public object AnimatedValue { get; private set; }

        public event EventHandler<AnimatorUpdateEventArgs> Update;

        public static ValueAnimator OfInt(params int[] values) => new ValueAnimator { Values = values.Cast<object>().ToArray() };

        /// <summary>
        /// The duration is ignored, as are the evaluator, the interpolator and StartDelay, all of
        /// which Android honors.
        /// </summary>
        public ValueAnimator SetDuration(long duration)
        {
            return this;
        }

        public void SetEvaluator(ITypeEvaluator value)
        {
        }

        public void SetInterpolator(ITimeInterpolator value)
        {
        }

        public virtual void Start()
        {
            IsRunning = true;
            Notify(l => l.OnAnimationStart(this));
            AnimatedValue = Values[^1];
            OnUpdate();
            Update?.Invoke(this, new AnimatorUpdateEventArgs(this));
            // An infinite animator stays running until Cancel yet updates only once, and a finite
            // repeat count also gives a single update, where Android repeats.
            if (RepeatCount != Infinite)
            {
                IsRunning = false;
                Notify(l => l.OnAnimationEnd(this));
            }
        }

        private protected virtual void OnUpdate()
        {
        }

        public partial class AnimatorUpdateEventArgs : EventArgs
        {
            public AnimatorUpdateEventArgs(ValueAnimator animation)
            {
                Animation = animation;
            }

            public ValueAnimator Animation { get; }
        }
    }

    public partial class ObjectAnimator : ValueAnimator
    {
        object _target;
        string _property;

        public static ObjectAnimator OfFloat(Java.Lang.Object target, string propertyName, params float[] values) =>
            new ObjectAnimator { _target = target, _property = propertyName, Values = values.Cast<object>().ToArray() };

        /// <summary>
        /// The property is found by case-insensitive name among the target's writable .NET
        /// properties, not through a Java setter as ObjectAnimator does, and a name that matches
        /// nothing is ignored.
        /// </summary>
        private protected override void OnUpdate() => _target.GetType().GetProperties()
            .FirstOrDefault(p => p.CanWrite && string.Equals(p.Name, _property, StringComparison.OrdinalIgnoreCase))?.SetValue(_target, AnimatedValue);
    }
}

namespace Android.Views.Animations
{
    public partial class LinearInterpolator : Java.Lang.Object, ITimeInterpolator
    {
    }

    public partial class AccelerateInterpolator : Java.Lang.Object, ITimeInterpolator
    {
    }
}
