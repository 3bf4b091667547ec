// Plain stand-in for Material Components (bottom sheet behaviour, text input): written from this project's calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Google.Android.Material.BottomSheet
{
    public partial class BottomSheetBehavior : Java.Lang.Object
    {
        public const int StateExpanded = 3;
        public const int StateCollapsed = 4;
        public const int StateHidden = 5;
        static readonly ConditionalWeakTable<View, BottomSheetBehavior> _all = new ConditionalWeakTable<View, BottomSheetBehavior>();
        readonly View _view;
        readonly List<BottomSheetCallback> _callbacks = new List<BottomSheetCallback>();
        int _state = StateCollapsed;

        BottomSheetBehavior(View view)
        {
            _view = view;
            var peek = view.Attributes?.GetAttributeValue(null, "behavior_peekHeight");
            // Only the leading digits and dot of behavior_peekHeight count, taken as pixels, so
            // "64dp" gives 64 and "auto" gives 0; Material converts the dimension to pixels.
            PeekHeight = (int)double.Parse("0" + Regex.Match(peek ?? "", @"^[\d.]*").Value, CultureInfo.InvariantCulture);
            Apply();
        }

        public int PeekHeight { get; set; }

        public static BottomSheetBehavior From(View view) => _all.GetValue(view, v => new BottomSheetBehavior(v));

        public int State
        {
            get => _state;
            set
            {
                if (_state == value)
                {
                    return;
                }
                _state = value;
                Apply();
                foreach (var c in _callbacks.ToArray())
                {
                    c.OnStateChanged(_view, value);
                    // Callbacks run at once with the final state and a fixed offset; Material
                    // settles with an animation and reports intermediate offsets.
                    c.OnSlide(_view, value == StateExpanded ? 1f : value == StateHidden ? -1f : 0f);
                }
            }
        }

        public void AddBottomSheetCallback(BottomSheetCallback callback) => _callbacks.Add(callback);

        void Apply() => _view.Visibility = _state == StateHidden || (_state == StateCollapsed && PeekHeight == 0) ? ViewStates.Invisible : ViewStates.Visible;

        public abstract partial class BottomSheetCallback : Java.Lang.Object
        {
            public BottomSheetCallback()
            {
            }

            public BottomSheetCallback(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
            {
            }

            public abstract void OnSlide(View bottomSheet, float slideOffset);

            public abstract void OnStateChanged(View bottomSheet, int newState);
        }
    }
}

namespace Google.Android.Material.TextField
{
    public partial class TextInputEditText : EditText
    {
        public TextInputEditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
