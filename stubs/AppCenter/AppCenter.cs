// Stand-in for Microsoft App Center (core and Crashes): accepts the calls, records nothing, sends nothing.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static void Start(string appSecret, params Type[] services)
        {
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public class ErrorReport
    {
    }

    public static class Crashes
    {
        public static Func<ErrorReport, bool> ShouldProcessErrorReport { get; set; }

        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
        }
    }
}
