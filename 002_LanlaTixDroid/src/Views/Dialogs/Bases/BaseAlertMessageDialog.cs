/*
 * Adds a message body to the base dialog. The content text is cached until the layout's content
 * view is found, and BindDataOnView copies both the title and the content into their views.
 */
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System;
using Resource = LanlaTix.Droid.Resource;

namespace LanlaTix.Droid.Views.Dialogs.Bases
{
    public abstract class BaseAlertMessageDialog : BaseDialog
    {
        private string _contentText;

        public BaseAlertMessageDialog(Context context) : base(context)
        {
        }

        protected BaseAlertMessageDialog(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected TextView Content { set; get; }

        /// <summary>
        /// Like TitleText, a value set before binding is stored and shown later.
        /// </summary>
        public string ContentText
        {
            set
            {
                _contentText = value;
                if (Content == null)
                {
                    return;
                }
                Content.Text = value;
            }
            get
            {
                return _contentText;
            }
        }


        public override void BindUIControls()
        {
            base.BindUIControls();
            // Subclass layouts need views with the ids title and content for BindDataOnView to
            // fill them.
            Title = FindViewById<TextView>(Resource.Id.title);
            Content = FindViewById<TextView>(Resource.Id.content);
        }

        public override void BindDataOnView()
        {
            base.BindDataOnView();
            Title.Text = TitleText;
            Content.Text = ContentText;
        }
    }
}
