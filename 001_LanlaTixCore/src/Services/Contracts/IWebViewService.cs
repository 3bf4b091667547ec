/*
 * Opens the given address in a web view.
 */
namespace LanlaTix.Core.Services.Contracts
{
    public interface IWebViewService
    {
        void Open(string url);
    }
}
