/*
 * Drives the detail screen for one video. Navigation supplies a media key, and Initialize loads
 * the matching UIVideo from IVideoService into the bindable Video property. ShowVideoCommand opens
 * the player for that same key. Both the load and the navigation read Parameter.MediaKey, so the
 * navigation parameter must be in place before Initialize runs.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using LanlaTix.Core.Services;
using LanlaTix.Core.UIModels;
using System.Threading.Tasks;
using System.Windows.Input;
using Xmf2.Commons.Extensions;

namespace LanlaTix.Core.ViewModels
{
    public class VideoDetailViewModel : LanlaTixViewModel<VideoDetailNavParam>
    {
        private readonly IVideoService _videoService;


        private UIVideo _video;

        public UIVideo Video
        {
            get => _video;
            set => SetProperty(ref _video, value);
        }

        public VideoDetailViewModel(IVideoService videoService)
        {
            _videoService = videoService;
        }

        private ICommand _showVideoCommand;
        /// <summary>
        /// The command is created on first access and the same instance is reused afterwards.
        /// </summary>
        public ICommand ShowVideoCommand => _showVideoCommand ?? (_showVideoCommand = new MvxCommand(ShowVideoAction));

        public override async Task Initialize()
        {
            await base.Initialize();

            await LoadVideoDetail().Forget();
        }

        async Task LoadVideoDetail()
        {
            // ExecAsync from the base view model supplies the cancellation source. Video stays
            // null when the key matches no cached video.
            await ExecAsync(async ct =>
            {
                Video = await _videoService.GetDetailVideo(Parameter.MediaKey, ct.Token);
            }).Forget();
        }

        void ShowVideoAction()
        {
            // Only the media key is passed on to the player screen.
            ShowViewModel<PlayerViewModel, PlayerNavParam>(new PlayerNavParam { MediaKey = Parameter.MediaKey });
        }
    }
}
