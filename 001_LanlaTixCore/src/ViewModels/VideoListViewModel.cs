/*
 * Backs the video list screen. It loads the instruction video and the training videos, offers a
 * fixed set of level filters, and republishes a filtered list whenever a filter is chosen.
 * _videosList keeps the unfiltered training videos, and every filter derives FilteredVideosList
 * from it, so filters never stack. Further commands open a video's detail screen and, after
 * confirmation, log out and make the login screen the new start.
 */
using MvvmCross.Commands;
using LanlaTix.Core.DataAcess.LanlaTix.Contracts;
using LanlaTix.Core.Services;
using LanlaTix.Core.UIModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xmf2.Commons;
using Xmf2.Commons.Extensions;

namespace LanlaTix.Core.ViewModels
{
    public class VideoListViewModel : LanlaTixViewModel<Unit>
    {
        private readonly ILanlaTixDataService _lanlaTixService;
        private readonly IVideoService _videoService;

        private UIVideo _instructionVideo;

        /// <summary>
        /// The full training list as loaded. It is not exposed as a property and is the source
        /// every filter reads from.
        /// </summary>
        private IReadOnlyList<UIVideo> _videosList;
        private IReadOnlyList<UIVideo> _filteredVideosList;
        private IReadOnlyList<UIFilterItem> _filterItems;
        private UIFilterItem _selectedFilter;

        public UIVideo InstructionVideo
        {
            get => _instructionVideo;
            set => SetProperty(ref _instructionVideo, value);
        }

        // Binding of this property to view in order to display the filtered collection of videos
        public IReadOnlyList<UIVideo> FilteredVideosList
        {
            get => _filteredVideosList;
            set => SetProperty(ref _filteredVideosList, value);
        }

        // Binding of this property to view in order to display the collection of filter items
        public IReadOnlyList<UIFilterItem> FilterItems
        {
            get => _filterItems;
            set => SetProperty(ref _filterItems, value);
        }

        // Binding of this property to view in order to know which filter is selected
        public UIFilterItem SelectedFilter
        {
            get => _selectedFilter;
            set => SetProperty(ref _selectedFilter, value);
        }

        public VideoListViewModel(ILanlaTixDataService lanlaTixService, IVideoService videoService)
        {
            _lanlaTixService = lanlaTixService;
            _videoService = videoService;
            // The filters are built once here with the "all" item first. FilterAction later clears
            // and sets Selected on these same instances.
            FilterItems = new List<UIFilterItem>
            {
                UIFilterItem.FilterAll,
                UIFilterItem.FilterLevel1,
                UIFilterItem.FilterLevel2,
                UIFilterItem.FilterLevel3,
                UIFilterItem.FilterLevel4,
                UIFilterItem.FilterLevel5
            };
        }

        private ICommand _logoutCommand;
        public ICommand LogoutCommand => _logoutCommand ?? (_logoutCommand = new MvxCommand(LogoutAction));

        private ICommand _filterCommand;
        /// <summary>
        /// The tapped filter item is passed straight to FilterAction.
        /// </summary>
        public ICommand FilterCommand => _filterCommand ?? (_filterCommand = new MvxCommand<UIFilterItem>(filter => FilterAction(filter)));

        private ICommand _showVideoDetailCommand;
        public ICommand ShowVideoDetailCommand => _showVideoDetailCommand ?? (_showVideoDetailCommand = new MvxCommand<UIVideo>(video => ShowVideoDetailAction(video)));


        public override async Task Initialize()
        {
            await base.Initialize();

            // LoadVideos is started without being awaited, so Initialize returns before the lists
            // arrive. The view fills in through property change notifications.
            LoadVideos().Forget();
        }

        async Task LoadVideos()
        {
            await ExecAsync(async ct =>
            {
                // With VideoService both calls read the same cached list, so the second one does
                // not trigger another fetch.
                InstructionVideo = await _videoService.GetInstructionVideo(ct.Token).Forget();
                _videosList = await _videoService.TrainingVideos(ct.Token).Forget();
                // Until a filter is tapped, the bound list is the same instance as _videosList.
                FilteredVideosList = _videosList; // Default filter is all
            }).Forget();
        }

        private readonly object _filterActionLock = new object();
        void FilterAction(UIFilterItem filter)
        {
            // Every item is cleared before the chosen one is flagged. Flagging first would let the
            // loop undo it, so the chosen item must be the only one left flagged.
            lock (_filterActionLock)
            {
                SelectedFilter = filter;

                foreach (var item in FilterItems)
                {
                    item.Selected = false;
                }
                SelectedFilter.Selected = true;
            }
            
            IEnumerable<UIVideo> filteredVideos;
            if (!SelectedFilter.IsFilterAll)
            {
                // Keeps videos whose Level equals the filter's level; from videos at levels 1, 2
                // and 2, the level-2 filter leaves two. Before loading finishes _videosList is
                // null and the null-conditional yields null.
                filteredVideos = _videosList?.Where(v => v.Level == SelectedFilter.Level);
            }
            else
            {
                filteredVideos = _videosList;
            }

            // EmptyIfNull covers the not-yet-loaded case. ToList builds a new list each time, so
            // the bound property always receives a new reference and raises a change notification.
            FilteredVideosList = filteredVideos.EmptyIfNull().ToList();
        }

        void ShowVideoDetailAction(UIVideo video)
        {
            // Only the media key travels to the detail screen, which looks the video up again
            // through the service.
            ShowViewModel<VideoDetailViewModel, VideoDetailNavParam>(new VideoDetailNavParam { MediaKey = video.MediaKey });
        }

        void LogoutAction()
        {
            // Nothing happens on "No"; "Yes" logs out, registers the login screen as the start,
            // then shows it.
            DialogService.ShowDialog(
                title: LocalizedStrings.DialogTitle_Logout, 
                message: LocalizedStrings.DialogContent_Logout,
                buttonNoText: LocalizedStrings.Common_No,
                buttonYesText: LocalizedStrings.Common_Yes,
                buttonNoAction: null,
                buttonYesAction: () =>
                {
                    // logout
                    _lanlaTixService.Logout();
                    // change the entry point into the app
                    App.Application.RegisterStart<LoginViewModel>();
                    // Start registration happens before navigation, so LoginViewModel is already
                    // the registered start when the login screen opens.
                    ShowViewModel<LoginViewModel>();
                });
        }
    }
}
