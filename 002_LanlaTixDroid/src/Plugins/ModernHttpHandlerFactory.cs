/*
 * Supplies a new ModernHttpClient NativeMessageHandler on every call, for building HttpClient
 * instances.
 */
using System.Net.Http;
using ModernHttpClient;
using LanlaTix.Core.Services.Contracts;

namespace LanlaTix.Droid.Plugins
{
    public class ModernHttpHandlerFactory : IHttpHandlerFactory
    {
        public HttpClientHandler CreateHandler()
        {
            return new NativeMessageHandler();
        }
    }
}
