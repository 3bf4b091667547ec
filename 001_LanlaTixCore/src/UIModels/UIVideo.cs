using System;
using LanlaTix.Core.DataAcess.LanlaTix.Models;

namespace LanlaTix.Core.UIModels
{
    /// <summary>
    /// A video as the screens show it. Id is a new unique string unless built from VideoData,
    /// where it is the media key.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class UIVideo
    {
        public string Id { get; set; } = Guid.NewGuid().ToString();
        public string MediaKey { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public DifficultyLevel Level { get; set; }
        public string ThumnailImage { get; set; }
        public string VideoUrl { get; set; }

        public UIVideo()
        {
        }

        public UIVideo(VideoData data)
        {
            Id = data.MediaKey;
            MediaKey = data.MediaKey;
            Title = data.Title;
            Description = data.Description;
            Level = (DifficultyLevel)data.Level;
            ThumnailImage = data.ThumbnailUrl;
        }
    }
}
