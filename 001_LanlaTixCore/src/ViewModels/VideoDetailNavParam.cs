/*
 * Navigation parameter holding a single media key string, the same shape as the parameter the
 * player screen uses.
 */
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using LanlaTix.Core.DataAcess.LanlaTix.Contracts;
using LanlaTix.Core.Services;
using LanlaTix.Core.Services.Contracts;
using LanlaTix.Core.UIModels;
using LanlaTix.Core.ViewModels.Parts;
using Xmf2.Commons;
using Xmf2.Commons.Extensions;


namespace LanlaTix.Core.ViewModels
{
    [Preserve(AllMembers = true)]
    public class VideoDetailNavParam
    {
        public string MediaKey { get; set; }
    }
}
