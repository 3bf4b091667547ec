/*
 * Shows one- and two-button alert dialogs on top of whichever activity is current, switching to
 * the UI thread first. Each public ShowDialog builds a dialog, fills in its texts and actions, and
 * hands it to a helper. The helper sets cancelability, attaches a dismiss listener that disposes
 * the dialog, and calls Show. For the one-button dialog, enableDismiss decides whether the action
 * is tied to the button or to the dismiss listener.
 */
using Android.App;
using Android.Content;
using AndroidX.AppCompat.App;
using System;
using Xamarin.Essentials;
using Java.Lang;
using LanlaTix.Core.Services.Contracts;
using LanlaTix.Droid.Views.Dialogs;
using LanlaTix.Droid.Views.Dialogs.Bases;
using LanlaTix.Droid.Helpers;

namespace LanlaTix.Droid.Plugins
{
    public class DialogService : IDialogService
    {
        /// <summary>
        /// Null when there is no current activity or it is not an AppCompatActivity; every
        /// ShowDialog then does nothing.
        /// </summary>
        public Activity CurrentActivity => Platform.CurrentActivity as AppCompatActivity;

        /// <summary>
        /// The button runs the action when dismissing is on; when it is off, the dismiss listener
        /// runs it once the dialog has closed.
        /// </summary>
        public void ShowDialog(string title, string content, string actionTitle, Action actionToDo = null, bool enableDismiss = false)
        {
            CurrentActivity?.RunOnUiThread(() =>
            {

                BaseAlertMessageDialog dialog = new AlertOneChoiceDialog(CurrentActivity)
                {
                    TitleText = title,
                    ContentText = content,
                    ActionText = actionTitle,
                    ActionToDo = enableDismiss ? actionToDo : null
                };
                ShowDialogWithAction(dialog, actionToDo, enableDismiss);
            });
        }

        /// <summary>
        /// Both actions go straight to the buttons here; enableDismiss, which defaults to true,
        /// only governs cancelling by back press or outside touch.
        /// </summary>
        public void ShowDialog(string title, string content, string leftActiontTitle, string rightActiontTitle, Action leftActionToDo = null, Action rightActionToDo = null, bool enableDismiss = true)
        {
            CurrentActivity?.RunOnUiThread(() =>
            {

                BaseDialog dialog = new AlertTwoChoiceDialog(CurrentActivity)
                {
                    TitleText = title,
                    ContentText = content,
                    LeftActionText = leftActiontTitle,
                    RightActionText = rightActiontTitle,
                    LeftActionToDo = leftActionToDo,
                    RightActionToDo = rightActionToDo
                };
                ShowSimpleDialog(dialog, enableDismiss);
            });
        }

        /// <summary>
        /// With enableDismiss false the dialog cannot be cancelled by back press or outside touch,
        /// so it closes only through the button's Dismiss, and the action then runs once from the
        /// listener.
        /// </summary>
        private void ShowDialogWithAction(Dialog dialog, Action actionToDo = null, bool enableDismiss = false)
        {
            dialog.SetCanceledOnTouchOutside(enableDismiss);
            dialog.SetCancelable(enableDismiss);
            dialog.SetOnDismissListener(new OnDismissListener(() =>
            {
                // Clearing the captured local makes any later dismiss callback skip both the
                // disposal and the action.
                if (dialog != null)
                {
                    dialog.Dispose();
                    dialog = null;

                    if (!enableDismiss)
                    {
                        actionToDo?.Invoke();
                    }
                }
            }));
            dialog.Show();
        }

        public void ShowSimpleDialog(Dialog dialog, bool enableDismiss = false)
        {
            dialog.SetCanceledOnTouchOutside(enableDismiss);
            dialog.SetCancelable(enableDismiss);
            dialog.SetOnDismissListener(new OnDismissListener(() =>
            {
                if (dialog != null)
                {
                    dialog.Dispose();
                    dialog = null;
                }
            }));
            dialog.Show();
        }
    }

    /// <summary>
    /// Adapts a .NET Action to Android's dismiss-listener interface; deriving from Java.Lang.Object
    /// lets the object be handed to Java.
    /// </summary>
    public sealed class OnDismissListener : Java.Lang.Object, Android.Content.IDialogInterfaceOnDismissListener
    {
        private readonly Action _action;

        public OnDismissListener(Action action)
        {
            this._action = action;
        }

        public void OnDismiss(IDialogInterface dialog)
        {
            _action?.Invoke();
        }
    }
}
