// Plain stand-in for ModernHttpClient: NativeMessageHandler is an ordinary HttpClientHandler that counts the requests in flight until their answer is read and handed on.
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace ModernHttpClient
{
    public class NativeMessageHandler : HttpClientHandler
    {
        static int _inFlight;

        public static int InFlight => Volatile.Read(ref _inFlight);

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var caller = SynchronizationContext.Current;
            Interlocked.Increment(ref _inFlight);
            try
            {
                // Off the caller's loop, so HttpClient hands the answer on from this thread at once, not through the thread pool.
                var response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
                await response.Content.LoadIntoBufferAsync().ConfigureAwait(false);
                return response;
            }
            finally
            {
                // The answer counts as activity on the caller's loop, so its quiet spell starts after it.
                caller?.Post(_ => { }, null);
                Interlocked.Decrement(ref _inFlight);
            }
        }
    }
}
