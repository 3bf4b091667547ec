/*
 * Gives the screens videos as UI models rather than server data; every call can be cancelled
 * through its token.
 */
using LanlaTix.Core.UIModels;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace LanlaTix.Core.Services
{
    public interface IVideoService
    {
        Task<List<UIVideo>> TrainingVideos(CancellationToken ct);
        Task<UIVideo> GetInstructionVideo(CancellationToken ct);
        Task<VideosAndSubtitles> GetVideosAndSubtitles(string mediaKey, CancellationToken ct);
        Task<UIVideo> GetDetailVideo(string mediaKey, CancellationToken ct);
    }
}
