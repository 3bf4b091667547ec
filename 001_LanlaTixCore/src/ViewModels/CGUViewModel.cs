/*
 * Screen view model with no parameter and no behaviour beyond its base.
 */
using Xmf2.Commons;


namespace LanlaTix.Core.ViewModels
{
    [Preserve(AllMembers = true)]
    public class CGUViewModel
        : LanlaTixViewModel<Unit>
    {
        public CGUViewModel()
        {
        }
    }
}
