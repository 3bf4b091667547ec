/*
 * Supplies the handler that LanlaTixDataService builds its HttpClient on.
 */
using System.Net.Http;

namespace LanlaTix.Core.Services.Contracts
{
    public interface IHttpHandlerFactory
    {
        HttpClientHandler CreateHandler();
    }
}
