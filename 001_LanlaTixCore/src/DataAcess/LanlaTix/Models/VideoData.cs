namespace LanlaTix.Core.DataAcess.LanlaTix.Models
{
    /// <summary>
    /// One video of the server's list; Level goes from 0 (very beginner) to 5.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class VideoData
    {
        public string MediaKey { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public int Level { get; set; }
        public string ThumbnailUrl { get; set; }
    }
}
