using System.Collections.Generic;

namespace LanlaTix.Core.DataAcess.LanlaTix.Models
{
    /// <summary>
    /// What the server gives for one video: its renditions and its text tracks.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class ContentVideoData
    {
        public List<ProgressiveData> Progressives { get; set; }
        public List<TextTrackData> TextTracks { get; set; }
    }
}
