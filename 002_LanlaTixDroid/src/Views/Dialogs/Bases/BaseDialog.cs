/*
 * Base for custom alert dialogs: on creation it inflates the layout the subclass names, then calls
 * BindUIControls so subclasses can find their views. Text set beforehand is kept in fields until
 * BindDataOnView copies it into the views.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace LanlaTix.Droid.Views.Dialogs.Bases
{
    public abstract class BaseDialog : AlertDialog
    {
        private string _titleText;

        public BaseDialog(Context context) : base(context)
        {
        }

        protected BaseDialog(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Subclasses return their layout resource here; a negative value makes OnCreate throw.
        /// </summary>
        public abstract int GetLayoutResId();

        protected TextView Title { set; get; }

        public string TitleText
        {
            set
            {
                _titleText = value;
                if (Title == null)
                {
                    return;
                }
                Title.Text = value;
            }
            get
            {
                return _titleText;
            }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (GetLayoutResId() < 0)
            {
                throw new ArgumentException("The given LayoutResId must be valid");
            }
            this.SetContentView(GetLayoutResId());
            // Views can only be looked up after SetContentView, so binding has to come second.
            this.BindUIControls();
        }

        public virtual void BindUIControls()
        {
            Title = FindViewById<TextView>(Resource.Id.title);
        }

        /// <summary>
        /// Title is null until BindUIControls has run, so this method is usable only after
        /// OnCreate.
        /// </summary>
        public virtual void BindDataOnView()
        {
            Title.Text = TitleText;
        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();
        }
    }
}
