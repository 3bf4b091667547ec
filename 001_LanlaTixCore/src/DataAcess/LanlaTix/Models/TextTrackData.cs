namespace LanlaTix.Core.DataAcess.LanlaTix.Models
{
    /// <summary>
    /// One subtitle file of a video.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class TextTrackData
    {
        public string Lang { get; set; }
        public string Label { get; set; }
        public string Url { get; set; }
    }
}
