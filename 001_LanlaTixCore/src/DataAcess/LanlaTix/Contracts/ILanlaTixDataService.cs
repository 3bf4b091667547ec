/*
 * Contract for signing in, keeping a session and fetching videos. The video calls rely on the
 * session that a successful Login stores.
 */
using LanlaTix.Core.DataAcess.LanlaTix.Models;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace LanlaTix.Core.DataAcess.LanlaTix.Contracts
{
    public interface ILanlaTixDataService
    {
        Task<LanlaTixAuth> Login(string login, string password, CancellationToken ct);
        bool CanRefresh();
        void Logout();
        Task<List<VideoData>> GetVideos(CancellationToken ct);
        Task<ContentVideoData> GetVideosAndSubtitles(string mediaKey, CancellationToken ct);
    }
}
