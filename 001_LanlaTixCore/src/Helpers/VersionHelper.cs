/*
 * Formats the app version for display by resolving IAppVersionService from the MvvmCross IoC
 * container at call time and prefixing "v", so "1.2" becomes "v1.2".
 */
using MvvmCross;
using LanlaTix.Core.Services.Contracts;

namespace LanlaTix.Core.Helpers
{
    public static class VersionHelper
    {
        public static string GetVersion()
        {
            var version = Mvx.IoCProvider.Resolve<IAppVersionService>().GetVersion();
            return $"v{version}";
        }
    }
}
