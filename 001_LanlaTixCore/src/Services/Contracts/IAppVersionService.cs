/*
 * Gives the app's version as a single string.
 */
namespace LanlaTix.Core.Services.Contracts
{
    public interface IAppVersionService
    {
        string GetVersion();
    }
}
