using System;

namespace LanlaTix.Core.Services.Contracts
{
    public interface IDialogService
    {
        /// <summary>
        /// One-button dialog.
        /// </summary>
        void ShowDialog(string title, string content, string actionTitle, Action actionToDo = null, bool enableDismiss = false);

        /// <summary>
        /// Two-button dialog. The actions have no default here, so a four-argument call with null
        /// picks the one-button form.
        /// </summary>
        void ShowDialog(string title, string message, string buttonNoText, string buttonYesText, Action buttonNoAction, Action buttonYesAction, bool enableDismiss = true);
    }
}
