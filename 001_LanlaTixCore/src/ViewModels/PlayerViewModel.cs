/*
 * Plays one video, chosen by the media key passed in at navigation. Initialize fetches the
 * available files and subtitles for that key and picks a default of each: the saved quality or
 * subtitle language, or else the first entry. It marks the picks as selected, then publishes the
 * lists and the current pair of URLs. The two commands later swap the video or subtitle URL, save
 * the choice to device preferences for the next playback, and move the selected flag.
 */
using MvvmCross.Commands;
using LanlaTix.Core.Services;
using LanlaTix.Core.UIModels;
using LanlaTix.Core.ViewModels.Parts;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xmf2.Commons.Extensions;


namespace LanlaTix.Core.ViewModels
{
    [Preserve(AllMembers = true)]
    public class PlayerNavParam
    {
        public string MediaKey { get; set; }
    }

    [Preserve(AllMembers = true)]
    public class PlayerViewModel : LanlaTixViewModel<PlayerNavParam>
    {
        /// <summary>
        /// Preference keys. The default pickers read the saved values back, so renaming a key loses
        /// choices already stored.
        /// </summary>
        private const string VIDEO_SUBTITLE_LANG = "video_subtitle_lang";
        private const string VIDEO_QUALITY = "video_quality";

        private readonly IVideoService _videoService;

        private IReadOnlyList<VimeoFile> _videos;
        public IReadOnlyList<VimeoFile> Videos
        {
            get => _videos;
            set => SetProperty(ref _videos, value);
        }

        private IReadOnlyList<VideoSubtitle> _subtitles;
        public IReadOnlyList<VideoSubtitle> Subtitles
        {
            get => _subtitles;
            set => SetProperty(ref _subtitles, value);
        }

        /// <summary>
        /// Every assignment creates a new instance instead of changing the old one, so SetProperty
        /// sees a different reference and raises a change notification.
        /// </summary>
        private VimeoVideoAndSubtitle _currentVimeoFileAndSubtitle;
        public VimeoVideoAndSubtitle CurrentVimeoFileAndSubtitle
        {
            get => _currentVimeoFileAndSubtitle;
            set => SetProperty(ref _currentVimeoFileAndSubtitle, value);
        }


        private ICommand _selectedQualityCommand;
        public ICommand SelectedQualityCommand =>
            _selectedQualityCommand ?? (_selectedQualityCommand = new MvxCommand<VimeoFile>(
               (video) =>
               {
                   SelectedQualityAction(video);
               }));

        private ICommand _selectedSubtitleCommand;
        public ICommand SelectedSubtitleCommand =>
            _selectedSubtitleCommand ?? (_selectedSubtitleCommand = new MvxCommand<VideoSubtitle>(
               (subtitle) =>
               {
                   SelectedSubtitleAction(subtitle);
               }));

        public PlayerViewModel(IVideoService videoService)
        {
            _videoService = videoService;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // Awaiting the load keeps Initialize pending until the video details are fetched and
            // published.
            await LoadVideoDetails().Forget();
        }

        private async Task LoadVideoDetails()
        {
            await ExecAsync(async cts =>
            {
                // Parameter was stored by Prepare, so it has to be non-null and carry the media
                // key by this point.
                var videosAndSubtitles = await _videoService.GetVideosAndSubtitles(Parameter.MediaKey, cts.Token);

                var selectedVideoFile = GetDefaultVideoFile(videosAndSubtitles.Videos);
                var selectedSubtile = GetDefaultSubtitles(videosAndSubtitles.Subtitles);
                                
                // The flags are set before the lists are published, so views bound to Videos and
                // Subtitles see the selection as soon as the lists arrive.
                SetSelectedVideoFile(selectedVideoFile, videosAndSubtitles.Videos);
                SetSelectedSubtitle(selectedSubtile, videosAndSubtitles.Subtitles);

                Videos = videosAndSubtitles.Videos;
                Subtitles = videosAndSubtitles.Subtitles;

                // A URL is null when its list was null or empty, because the pickers then return
                // null.
                CurrentVimeoFileAndSubtitle = new VimeoVideoAndSubtitle 
                {
                    VideoUrl = selectedVideoFile?.Url,
                    SubtitleUrl = selectedSubtile?.Url
                };
            });
        }

        /// <summary>
        /// Each list has its own lock, so quality selection and subtitle selection never wait on
        /// each other.
        /// </summary>
        private object _selectedVideoFileLock = new object();
        private object _selectedSubtitleLock = new object();
        private void SetSelectedVideoFile(VimeoFile selected, IEnumerable<VimeoFile> inVideoList)
        {
            // With no selection, the existing flags are left unchanged.
            if(selected is null)
            {
                return;
            }

            lock(_selectedVideoFileLock)
            {
                foreach (var item in inVideoList)
                {
                    // The item equal to the selection is flagged, and every other item in the list
                    // is cleared.
                    item.Selected = (item == selected);
                }
            }
        }

        private void SetSelectedSubtitle(VideoSubtitle selected, IEnumerable<VideoSubtitle> inSubtitleList)
        {
            if (selected is null)
            {
                return;
            }

            lock (_selectedSubtitleLock)
            {
                foreach (var item in inSubtitleList)
                {
                    item.Selected = (item == selected);
                }
            }
        }

        private static VimeoFile GetDefaultVideoFile(IEnumerable<VimeoFile> vimeoFiles)
        {
            // The preference is null when no quality has been saved. Example: with "hd" saved and
            // files of quality "sd" then "hd", the second file is picked. With "uhd" saved,
            // nothing matches, so the first file, "sd", is used.
            var quality = Preferences.Get(VIDEO_QUALITY, null);
            var result = vimeoFiles?.Where(s => quality == s.Quality).FirstOrDefault();

            return result ?? vimeoFiles?.FirstOrDefault();
        }

        private static VideoSubtitle GetDefaultSubtitles(IEnumerable<VideoSubtitle> vimeoSubtitles)
        {
            var lang = Preferences.Get(VIDEO_SUBTITLE_LANG, null);
            // Same rule as for video files: the saved language wins if it is in the list;
            // otherwise the first subtitle is the default.
            var result = vimeoSubtitles?.Where(s => lang == s.Lang).FirstOrDefault();

            return result ?? vimeoSubtitles?.FirstOrDefault();
        }

        private void SelectedQualityAction(VimeoFile video)
        {
            // Keeps the current subtitle URL and swaps only the video URL. This relies on
            // CurrentVimeoFileAndSubtitle having been set by the initial load.
            CurrentVimeoFileAndSubtitle = new VimeoVideoAndSubtitle
            {
                SubtitleUrl = CurrentVimeoFileAndSubtitle.SubtitleUrl,
                VideoUrl = video.Url
            };

            SaveVideoQuality(video.Quality);

            SetSelectedVideoFile(video, Videos);
        }

        private void SelectedSubtitleAction(VideoSubtitle subtitle)
        {
            // A null subtitle is accepted: it clears the subtitle URL and saves a null language.
            CurrentVimeoFileAndSubtitle = new VimeoVideoAndSubtitle
            {
                SubtitleUrl = subtitle?.Url,
                VideoUrl = CurrentVimeoFileAndSubtitle.VideoUrl
            };

            SaveVideoSubtitleLang(subtitle?.Lang);
            SetSelectedSubtitle(subtitle, Subtitles);
         }

      

        private void SaveVideoSubtitleLang(string lang)
        {
            Preferences.Set(VIDEO_SUBTITLE_LANG, lang);
        }

        private void SaveVideoQuality(string quality)
        {
            Preferences.Set(VIDEO_QUALITY, quality);
        }
    }
}
