/*
 * Turns exceptions handled by the Xmf2 error-manager base into user dialogs, log entries and App
 * Center crash reports. Data-access errors pick a localized message by error type, other
 * exceptions get a generic message, and managed exceptions show nothing. Logging also splits by
 * type. Data-access errors go to info or warning, while managed and other exceptions go to base
 * logging and also to Crashes.TrackError.
 */
using Microsoft.AppCenter.Crashes;
using LanlaTix.Core.Services.Contracts;
using System;
using Xmf2.Commons.ErrorManagers;
using Xmf2.Commons.MvxExtends.ErrorManagers;

namespace LanlaTix.Core.Services
{
	public class LanlaTixErrorManager : BaseErrorManager
	{
        protected readonly IDialogService _dialogService;

        public LanlaTixErrorManager(IDialogService dialogService)
        {
            _dialogService = dialogService;
        }

		/// <summary>
		/// The upgrade case is handled before the switch and shows no error dialog.
		/// </summary>
		protected override bool ShowMessageForAccessDataException(AccessDataException ade, Action dialogCallbackAction)
		{
			if (ade.Type == AccessDataException.ErrorType.UpgradeApp)
			{
				ShowUpdateRequired();
				return false;
			}

			string content;
			// Any type other than no connection, unauthorized or timeout falls back to the generic
			// HTTP message.
			switch (ade.Type)
			{
				case AccessDataException.ErrorType.NoInternetConnection:
					content = LocalizedStrings.DialogContent_NoInternetConnection;
					break;
				case AccessDataException.ErrorType.Unauthorized:
					content = LocalizedStrings.DialogContent_Unauthorized;
					break;
				case AccessDataException.ErrorType.Timeout:
					content = LocalizedStrings.DialogContent_Timeout;
					break;
				default:
					content = LocalizedStrings.DialogContent_GenericHttpError;
					break;
			}

			// The dialog has a single OK button with no action attached.
			_dialogService.ShowDialog(LocalizedStrings.DialogTitle_Error, content,
				LocalizedStrings.Common_Ok, null);
			return false;
		}

		void ShowUpdateRequired()
		{
		}

		protected override bool ShowMessageForManagedException(ManagedException me, Action dialogCallbackAction)
		{
			return false;
		}

		protected override bool ShowMessageForException(Exception ex, Action dialogCallbackAction)
		{
			_dialogService.ShowDialog
				(
					LocalizedStrings.DialogTitle_Error,
					LocalizedStrings.DialogContent_GenericError,
					LocalizedStrings.Common_Ok,
					null
				);

			return false;
		}

		/// <summary>
		/// Connectivity problems and timeouts are logged at info; unauthorized and every other type
		/// go to warning. The null-conditional calls skip logging when _logger is null.
		/// </summary>
		protected override void LogAccessDataException(AccessDataException ade)
		{
			switch (ade.Type)
			{
				case AccessDataException.ErrorType.NoInternetConnection:
					_logger?.LogInfo(ade, null);
					break;

				case AccessDataException.ErrorType.Timeout:
					_logger?.LogInfo(ade, null);
					break;

				case AccessDataException.ErrorType.Unauthorized:
					_logger?.LogWarning(ade, null);
					break;

				default:
					_logger?.LogWarning(ade, null);
					break;
			}
		}

		/// <summary>
		/// The base call runs first so normal logging still happens. The exception is then also
		/// sent to App Center as a handled error.
		/// </summary>
		protected override void LogManagedException(ManagedException me)
		{
			base.LogManagedException(me);

			Crashes.TrackError(me);
		}

		protected override void LogException(Exception e)
		{
			base.LogException(e);

			Crashes.TrackError(e);
		}
	}
}
