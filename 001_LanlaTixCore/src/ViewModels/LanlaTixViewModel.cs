/*
 * Base view model for the app's screens. It keeps the parameter handed to Prepare, resolves the
 * dialog service on first use, and offers a stock "not implemented" dialog built from localized
 * strings.
 */
using MvvmCross;
using LanlaTix.Core.Services.Contracts;
using Xmf2.Commons.MvxExtends.ViewModels;


namespace LanlaTix.Core.ViewModels
{
    [Preserve(AllMembers = true)]
    public class LanlaTixViewModel<TParameter> : BaseViewModel<TParameter> where TParameter : class
    {
        private IDialogService _dialogService = null;

        /// <summary>
        /// Set by Prepare, which the framework calls before Initialize, so code in a derived
        /// Initialize can read it.
        /// </summary>
        protected TParameter Parameter { get; set; }

        protected IDialogService DialogService =>
            _dialogService ?? (_dialogService = Mvx.IoCProvider.Resolve<IDialogService>());

        protected void NotImplemented(System.Action close = null)
        {
            DialogService.ShowDialog(
                LocalizedStrings.DialogTitle_NotImplemented,
                LocalizedStrings.DialogContent_NotImplemented,
                LocalizedStrings.Common_Ok,
                close);
        }

        public override void Prepare(TParameter parameter)
        {
            Parameter = parameter;
        }
    }
}
