using MvvmCross.ViewModels;
using LanlaTix.Core.DataAcess.LanlaTix.Models;

namespace LanlaTix.Core.UIModels
{
    /// <summary>
    /// One subtitle choice of the player; the "no subtitle" choice has a null Url and Lang.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class VideoSubtitle : MvxNotifyPropertyChanged
    {
        public string Lang { get; private set; }
        public string Url { get; private set; }
        public string Label { get; private set; }

        private bool _selected;
        public bool Selected
        {
            get => _selected;
            set => SetProperty(ref _selected, value);
        }

        private VideoSubtitle()
        {
        }

        /// <summary>
        /// Known languages get the app's own label; others keep the track's label.
        /// </summary>
        public VideoSubtitle(TextTrackData track)
        {
            Lang = track.Lang;
            Url = track.Url;
            switch (track.Lang?.ToLowerInvariant())
            {
                case "fr":
                    Label = LocalizedStrings.Language_FR;
                    break;
                case "en":
                    Label = LocalizedStrings.Language_EN;
                    break;
                case "es":
                    Label = LocalizedStrings.Language_ES;
                    break;
                default:
                    Label = track.Label;
                    break;
            }
        }

        public static VideoSubtitle CreateNoVideoSubtitle()
        {
            return new VideoSubtitle { Label = LocalizedStrings.Player_SubtitleDisable };
        }
    }
}
