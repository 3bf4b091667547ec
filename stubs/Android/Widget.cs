// Plain stand-in for the Android framework (Android.Widget, Android.Webkit, Android.Text): written from this project's calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public partial class TextView : View
    {
        string _text = "";

        public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;

        /// <summary>
        /// Editor-action handlers are dropped and never fire here.
        /// </summary>
        public event EventHandler<EditorActionEventArgs> EditorAction { add { } remove { } }

        public string Text
        {
            get => _text;
            set
            {
                _text = value ?? "";
                // The event arguments here carry no text or counts, unlike Xamarin.Android's.
                TextChanged?.Invoke(this, new TextChangedEventArgs());
                AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs());
            }
        }

        public string Hint { get; set; }

        public ColorStateList TextColors { get; private set; } = ColorStateList.ValueOf(Color.Black);

        public Typeface Typeface { get; set; }

        public void SetTextColor(Color color) => TextColors = ColorStateList.ValueOf(color);

        public void SetTextColor(ColorStateList colors) => TextColors = colors;

        public partial class EditorActionEventArgs : EventArgs
        {
        }
    }

    public partial class EditText : TextView
    {
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public partial class CheckedTextView : TextView
    {
        public CheckedTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public partial class Button : TextView
    {
        public Button(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public partial class CompoundButton : Button
    {
        bool _checked;

        public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public bool Checked
        {
            get => _checked;
            set
            {
                if (_checked != value)
                {
                    _checked = value;
                    CheckedChange?.Invoke(this, new CheckedChangeEventArgs());
                }
            }
        }

        public partial class CheckedChangeEventArgs : EventArgs
        {
        }
    }

    public partial class CheckBox : CompoundButton
    {
        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public partial class Switch : CompoundButton
    {
        public Switch(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public partial class ProgressBar : View
    {
        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public bool Indeterminate { get; set; }

        public Drawable IndeterminateDrawable { get; set; } = new Drawable();

        public virtual int Progress { get; set; }
    }

    public partial class SeekBar : ProgressBar
    {
        int _progress;

        public SeekBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        public override int Progress
        {
            get => _progress;
            set
            {
                // Any value is stored and reported, even out of range or unchanged; Android clamps
                // to 0..Max and reports only changes.
                _progress = value;
                ProgressChanged?.Invoke(this, new ProgressChangedEventArgs());
            }
        }

        public partial class ProgressChangedEventArgs : EventArgs
        {
        }
    }

    public partial class ImageView : View
    {
        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public Android.Net.Uri ImageUri { get; private set; }

        public Drawable Drawable { get; private set; }

        public void SetImageURI(Android.Net.Uri uri) => ImageUri = uri;

        public void SetImageDrawable(Drawable drawable) => Drawable = drawable;
    }

    public partial class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public partial class ScrollView : FrameLayout
    {
        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// Nothing scrolls; the result is always true, whereas Android reports whether scrolling
        /// happened.
        /// </summary>
        public bool FullScroll(FocusSearchDirection direction) => true;
    }

    public partial class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public new partial class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }
        }
    }

    public partial class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context)
        {
        }

        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public RelativeLayout(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }
    }
}

namespace Android.Webkit
{
    public partial class WebView : View
    {
        const string Asset = "file:///android_asset/";
        readonly Stack<(string, string)> _back = new Stack<(string, string)>();
        WebChromeClient _chrome;

        public WebView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public WebSettings Settings { get; } = new WebSettings();

        public string Url { get; private set; }

        public string PageText { get; private set; }

        public void SetWebChromeClient(WebChromeClient client) => _chrome = client;

        public void LoadUrl(string url)
        {
            string text = null;
            // Only asset URLs are read, from an Assets folder on disk; any other URL loads nothing
            // and leaves the page text null.
            if (url.StartsWith(Asset))
            {
                var path = ResTable.Base("Assets", System.Uri.UnescapeDataString(url.Substring(Asset.Length)));
                text = File.Exists(path) ? HtmlText.Strip(File.ReadAllText(path)) : "Web page not available";
            }
            Show(url, text);
        }

        /// <summary>
        /// historyUrl is ignored and the page is kept in history under baseUrl, or about:blank when
        /// that is null; Android records historyUrl.
        /// </summary>
        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl) => Show(baseUrl ?? "about:blank", HtmlText.Strip(data));

        void Show(string url, string text)
        {
            if (Url != null)
            {
                _back.Push((Url, PageText));
            }
            (Url, PageText) = (url, text);
            // Every page here loads at once, so the first progress reported is already 100.
            _chrome?.OnProgressChanged(this, 100);
        }

        public bool CanGoBack() => _back.Count > 0;

        public void GoBack()
        {
            if (_back.Count > 0)
            {
                (Url, PageText) = _back.Pop();
            }
        }
    }

    public partial class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
    }

    public partial class WebChromeClient : Java.Lang.Object
    {
        public WebChromeClient()
        {
        }

        public WebChromeClient(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public virtual void OnProgressChanged(WebView view, int newProgress)
        {
        }
    }
}

namespace Android.Text
{
    public enum FromHtmlOptions
    {
        ModeLegacy = 0
    }

    public static partial class Html
    {
        /// <summary>
        /// A plain string with tags stripped is returned; Android returns styled text that keeps
        /// line breaks.
        /// </summary>
        public static string FromHtml(string source) => HtmlText.Strip(source);

        public static string FromHtml(string source, FromHtmlOptions flags) => HtmlText.Strip(source);
    }

    internal static partial class HtmlText
    {
        internal static string Strip(string html)
        {
            var s = Regex.Replace(html ?? "", @"<(script|style|head)\b.*?</\1\s*>|<!--.*?-->", " ", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @"</?(br|p|div|li|h\d|tr|td|th|pre|ul|ol|table|hr)\b[^>]*>", " ", RegexOptions.IgnoreCase);
            s = WebUtility.HtmlDecode(Regex.Replace(s, @"<[^>]*>", ""));
            return Regex.Replace(s, @"\s+", " ").Trim();
        }
    }

    public partial class TextChangedEventArgs : EventArgs
    {
    }

    public partial class AfterTextChangedEventArgs : EventArgs
    {
    }
}
