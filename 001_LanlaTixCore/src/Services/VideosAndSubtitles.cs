using LanlaTix.Core.UIModels;
using LanlaTix.Core.ViewModels.Parts;
using System.Collections.Generic;

namespace LanlaTix.Core.Services
{
    /// <summary>
    /// The renditions and subtitle choices of one video, as the player shows them.
    /// </summary>
    public class VideosAndSubtitles
    {
        public List<VimeoFile> Videos { get; set; }
        public List<VideoSubtitle> Subtitles { get; set; }
    }
}
