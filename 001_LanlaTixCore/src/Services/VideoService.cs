/*
 * Provides video lists to the UI from the LanlaTix data service. The full list goes through a
 * per-user cache item with a three-hour lifetime whose loader is GetVideos. TrainingVideos,
 * GetInstructionVideo and GetDetailVideo all read that cache and map entries to UIVideo, telling
 * instruction videos apart by a "0." title prefix. GetVideosAndSubtitles bypasses the cache and
 * fetches the playable files and subtitle tracks for one media key on every call.
 */
using LanlaTix.Core.DataAcess.LanlaTix.Contracts;
using LanlaTix.Core.DataAcess.LanlaTix.Models;
using LanlaTix.Core.UIModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xmf2.Commons.Caches;
using Xmf2.Commons.Extensions;

namespace LanlaTix.Core.Services
{
    public class VideoService : IVideoService
    {
        private readonly ILanlaTixDataService _lanlaTixDataService;
        private readonly ICacheItem<List<VideoData>> _videosCache;

        public VideoService(ILanlaTixDataService lanlaTixDataService)
        {
            _lanlaTixDataService = lanlaTixDataService;
            // GetVideos is passed as the loader, so the cache item fetches through the data
            // service itself. Screens that load within the three-hour lifetime share the cached
            // list.
            _videosCache = CacheEngine.CreateCacheItem<List<VideoData>>(
                cacheScope: "SCOPE_USER",
                ttl: TimeSpan.FromHours(3),
                loader: GetVideos);
        }

        public async Task<List<VideoData>> GetVideos(CancellationToken ct)
        {
            return await _lanlaTixDataService.GetVideos(ct).Forget(); ;
        }

        public async Task<List<UIVideo>> TrainingVideos(CancellationToken ct)
        {
            var videos = await _videosCache.Load(ct);
            // Keeps every video whose title does not start with "0.", preserving the cached order.
            return videos.Where(v => !IsInstructionVideo(v))
                .Select(v => new UIVideo(v)).ToList();
        }

        public async Task<UIVideo> GetInstructionVideo(CancellationToken ct)
        {
            var videos = await _videosCache.Load(ct);
            // Returns the first instruction video, or null when no title starts with "0.".
            return videos.Where(v => IsInstructionVideo(v))
                .Select(v => new UIVideo(v)).FirstOrDefault();
        }

        public async Task<VideosAndSubtitles> GetVideosAndSubtitles(string mediaKey, CancellationToken ct)
        {
            var contentVideoData = await _lanlaTixDataService.GetVideosAndSubtitles(mediaKey, ct).Forget();
            var videosAndSubtitles = new VideosAndSubtitles
            {
                Videos = contentVideoData.Progressives.Select(p => new ViewModels.Parts.VimeoFile(p)).ToList()
            };
            // Sort uses VimeoFile.CompareTo, so files end up ordered by ascending height, for
            // example 360, 720, 1080.
            videosAndSubtitles.Videos.Sort();

            var videoSubtitleList = new List<VideoSubtitle>();    
            // With no text tracks the subtitle list stays empty. With two tracks it holds three
            // options, the no-subtitle entry first.
            if (contentVideoData.TextTracks != null && contentVideoData.TextTracks.Count > 0)
            {
                // Always add one option video without subtitle
                videoSubtitleList.Add(VideoSubtitle.CreateNoVideoSubtitle());

                // Add all the subtitles
                videoSubtitleList.AddRange(contentVideoData.TextTracks.Select(vs => new VideoSubtitle(vs)));
            }

            videosAndSubtitles.Subtitles = videoSubtitleList;
            
            return videosAndSubtitles;
        }

        public async Task<UIVideo> GetDetailVideo(string mediaKey, CancellationToken ct)
        {
            var videos = await _videosCache.Load(ct);
            // Exact match on MediaKey across the whole cached list, instruction video included.
            // Returns null when the key is absent.
            return videos.Where(v => v.MediaKey == mediaKey)
                .Select(v => new UIVideo(v)).FirstOrDefault();
        }

        private bool IsInstructionVideo(VideoData video)
        {
            // The prefix must sit at position zero, so "0. Intro" counts as an instruction video
            // while "10. Drill" does not.
            return video.Title.StartsWith("0.", StringComparison.OrdinalIgnoreCase);
        }
    }
}
