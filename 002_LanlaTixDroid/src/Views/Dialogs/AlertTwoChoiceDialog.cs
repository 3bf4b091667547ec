/*
 * Alert dialog with left and right buttons, each with its own text and action. Texts set before
 * creation are stored and copied to the buttons once BindUIControls finds them. A click runs that
 * side's action and then calls OnBackPressed rather than Dismiss, so whether the dialog closes
 * depends on its cancelability.
 */
using Android.Content;
using Android.OS;
using Android.Widget;
using LanlaTix.Droid.Views.Dialogs.Bases;
using System;

namespace LanlaTix.Droid.Views.Dialogs
{
    public class AlertTwoChoiceDialog : BaseAlertMessageDialog
    {
        private Button _leftButton;
        private Button _rightButton;
        private string _leftActionText;
        private string _rightActionText;

        public AlertTwoChoiceDialog(Context context) : base(context)
        {
        }

        protected AlertTwoChoiceDialog(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override int GetLayoutResId()
        {
            return Resource.Layout.alert_two_button_dialog;
        }

        /// <summary>
        /// Setting either text before the buttons are bound only stores it; once they are bound,
        /// the setter updates the button directly.
        /// </summary>
        public string LeftActionText
        {
            set
            {
                _leftActionText = value;
                if (_leftButton == null)
                {
                    return;
                }
                _leftButton.Text = value;
            }
            get
            {
                return _leftActionText;
            }
        }

        public string RightActionText
        {
            set
            {
                _rightActionText = value;
                if (_rightButton == null)
                {
                    return;
                }
                _rightButton.Text = value;
            }
            get
            {
                return _rightActionText;
            }
        }

        public Action LeftActionToDo { set; get; }

        public Action RightActionToDo { set; get; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override void BindUIControls()
        {
            base.BindUIControls();
            _leftButton = FindViewById<Button>(Resource.Id.leftButton);
            _rightButton = FindViewById<Button>(Resource.Id.rightButton);
            _leftButton.Click += OnEventClickLeftAction;
            _rightButton.Click += OnEventClickRightAction;
            // The views are filled here because the base OnCreate binds the controls but never
            // calls BindDataOnView.
            BindDataOnView();
        }

        /// <summary>
        /// The action runs first. Android's Dialog.onBackPressed cancels only a cancelable dialog,
        /// so after SetCancelable(false) the dialog stays open; a cancel also fires the dismiss
        /// listener.
        /// </summary>
        private void OnEventClickLeftAction(object sender, EventArgs e)
        {
            LeftActionToDo?.Invoke();
            OnBackPressed();
        }

        private void OnEventClickRightAction(object sender, EventArgs e)
        {
            RightActionToDo?.Invoke();
            OnBackPressed();
        }

        public override void BindDataOnView()
        {
            base.BindDataOnView();
            _leftButton.Text = LeftActionText;
            _rightButton.Text = RightActionText;
        }

        /// <summary>
        /// Each handler is detached only if its button was bound, so disposal also works for a
        /// dialog that never reached OnCreate.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_leftButton != null)
                {
                    _leftButton.Click -= OnEventClickLeftAction;
                }
                if (_rightButton != null)
                {
                    _rightButton.Click -= OnEventClickRightAction;
                }
                this.LeftActionToDo = null;
                this.RightActionToDo = null;
            }
            base.Dispose(disposing);
        }
    }
}
