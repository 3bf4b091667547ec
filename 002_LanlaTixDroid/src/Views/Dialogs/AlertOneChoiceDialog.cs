/*
 * Alert dialog with one button. Its text and action may be set before the dialog is created and
 * are applied to the button once the layout is bound. Clicking the button runs ActionToDo and then
 * dismisses, which fires any dismiss listener the caller attached.
 */
using Android.Content;
using Android.OS;
using Android.Widget;
using LanlaTix.Droid.Views.Dialogs.Bases;
using System;

namespace LanlaTix.Droid.Views.Dialogs
{
    public class AlertOneChoiceDialog : BaseAlertMessageDialog
    {
        private Button _button;
        private string _actionText;

        public AlertOneChoiceDialog(Context context) : base(context)
        {
        }

        protected AlertOneChoiceDialog(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override int GetLayoutResId()
        {
            return Resource.Layout.alert_one_button_dialog;
        }

        /// <summary>
        /// Before BindUIControls has found the button the value is only stored; BindDataOnView
        /// copies it across later.
        /// </summary>
        public string ActionText
        {
            set
            {
                _actionText = value;
                if (_button == null)
                {
                    return;
                }
                _button.Text = value;
            }
            get
            {
                return _actionText;
            }
        }

        public Action ActionToDo { set; get; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override void BindUIControls()
        {
            base.BindUIControls();
            _button = FindViewById<Button>(Resource.Id.acceptButton);
            // BindDataOnView is called here because the base OnCreate binds the controls but never
            // fills them.
            _button.Click += OnEventClickAction;
            BindDataOnView();
        }

        /// <summary>
        /// The action runs before Dismiss, so the caller's dismiss listener fires only after the
        /// action has finished.
        /// </summary>
        private void OnEventClickAction(object sender, EventArgs e)
        {
            ActionToDo?.Invoke();
            Dismiss();
        }

        public override void BindDataOnView()
        {
            base.BindDataOnView();
            _button.Text = ActionText;
        }

        /// <summary>
        /// Unhooks the click handler and drops the action, but only when managed state is being
        /// disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_button != null)
                {
                    _button.Click -= OnEventClickAction;
                }
                this.ActionToDo = null;
            }
            base.Dispose(disposing);
        }
    }
}
