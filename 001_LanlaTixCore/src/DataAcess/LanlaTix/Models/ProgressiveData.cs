/*
 * One rendition's fields, filled from the JSON by property name. Numbers that are absent stay 0,
 * and an absent Id stays Guid.Empty; an Id that is not a GUID string makes deserialization throw.
 */
using System;

namespace LanlaTix.Core.DataAcess.LanlaTix.Models
{
    /// <summary>
    /// One downloadable rendition of a video.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class ProgressiveData
    {
        public Guid Id { get; set; }
        public int Profile { get; set; }
        public string Url { get; set; }
        public string Mime { get; set; }
        public int Fps { get; set; }
        public string Cdn { get; set; }
        public string Quality { get; set; }
        public string Origin { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }
}
