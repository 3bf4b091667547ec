/*
 * Reports the app's version name as read from the package manager for this app's own package,
 * using the context passed in at construction.
 */
using Android.Content;
using LanlaTix.Core.Services.Contracts;

namespace LanlaTix.Droid.Plugins
{
    public class AppVersionService : IAppVersionService
    {
        private readonly Context _applicationContext;

        public AppVersionService(Context applicationContext)
        {
            _applicationContext = applicationContext;
        }

        public string GetVersion()
        {
            // Flags value 0 asks for no extra package details; only VersionName is read from the
            // result.
            var version = _applicationContext
                            .PackageManager
                            .GetPackageInfo(_applicationContext.PackageName, 0)
                            .VersionName;

            return version;
        }
    }
}
