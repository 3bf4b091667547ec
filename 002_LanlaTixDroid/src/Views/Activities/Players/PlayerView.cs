/*
 * Full-screen video activity that plays the video and subtitle URLs its view model publishes: the
 * binding pushes each new CurrentVimeoFileAndSubtitle into the property setter, which calls Play.
 * Two bottom sheets list qualities and subtitles; an item tap runs the matching view model command
 * and hides that sheet, while a shared dark filter fades as a sheet slides. The top bar follows
 * the player controller's visibility, the resize mode follows orientation, and Back hides an open
 * sheet before leaving. Disposal detaches the handlers and stops the player.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.BottomSheet;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.DroidX.RecyclerView;
using LanlaTix.Core.ViewModels;
using LanlaTix.Core.ViewModels.Parts;
using LanlaTix.Droid.Helpers;
using LanlaTix.Droid.Views.Activities.Bases;
using LanlaTix.Droid.Views.Activities.VideoList.Decorators;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Com.Google.Android.Exoplayer2.UI;
using Java.Lang;
using Xmf2.Commons.MvxExtends.ViewModels;
using LanlaTix.Core.UIModels;
using DividerItemDecoration = LanlaTix.Droid.Views.Activities.VideoList.Decorators.DividerItemDecoration;

namespace LanlaTix.Droid.Views.Activities.Players
{
    /// <summary>
    /// Because ScreenSize and Orientation changes are handled here, a rotation calls
    /// OnConfigurationChanged instead of recreating the activity, and the player keeps running.
    /// </summary>
    [Activity(Theme = "@style/Theme.Application", LaunchMode = LaunchMode.SingleTask, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class PlayerView : BasePlayerView<PlayerViewModel, PlayerNavParam>
    {
        protected override int GetLayoutResId() => Resource.Layout.player_view;

        private View _topControllerBar;
        private View _closeButton;
        private View _qualityButton;
        private View _subtitleButton;

        /// <summary>
        /// Hands the found view to the base class so InitializePlayer can attach the player to it.
        /// </summary>
        protected override SimpleExoPlayerView ExoPlayerView => _simpleExoPlayerView;

        private SimpleExoPlayerView _simpleExoPlayerView;

        private View _darkFilterView;

        private View _selectVideoQualityView;
        private BottomSheetBehavior _selectVideoQualityListViewBehaviour;
        private MvxRecyclerView _videoQualityListView;
        private ICommand _selectedQualityCommand;

        private View _selectSubtitleView;
        private BottomSheetBehavior _subtitlesListViewBehaviour;
        private MvxRecyclerView _subtitlesListView;
        private ICommand _selectedSubtitleCommand;

        /// <summary>
        /// The sheet last opened through its button, or null; OnBackPressed hides it.
        /// </summary>
        private BottomSheetBehavior _currentBehaviour;

        /// <summary>
        /// Built on first use and then cached, so every read returns the same command instance.
        /// </summary>
        public ICommand SelectedQualityCommand => _selectedQualityCommand ?? (_selectedQualityCommand = new MvxCommand<VimeoFile>(video => SelectedQualityAction(video)));

        public ICommand SelectedSubtitleCommand => _selectedSubtitleCommand ?? (_selectedSubtitleCommand = new MvxCommand<VideoSubtitle>(subtitle => SubtitleAction(subtitle)));

        private VimeoVideoAndSubtitle _currentVimeoFileAndSubtitle;

        public VimeoVideoAndSubtitle CurrentVimeoFileAndSubtitle
        {
            get { return _currentVimeoFileAndSubtitle; }
            // Only a value that differs by != starts playback; assigning an equal value again does
            // nothing.
            set { if (_currentVimeoFileAndSubtitle != value) { _currentVimeoFileAndSubtitle = value; PlayVideoWithSubtitle(); } }
        }

        public PlayerView() { }
        protected PlayerView(IntPtr ptr, JniHandleOwnership handle) : base(ptr, handle) { }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Keep the screen on when playing video
            SetFullScreen();
            KeepScreenOn();

            // Handle device orientation
            RequestedOrientation = ScreenOrientation.Sensor;
            // Sets the resize mode for the starting orientation, since OnConfigurationChanged runs
            // only on later changes.
            HandleScreenConfiguration(Resources.Configuration.Orientation);
        }

        protected override void OnBindUIControls()
        {
            base.OnBindUIControls();

            _simpleExoPlayerView = FindViewById<SimpleExoPlayerView>(Resource.Id.exoplayer);
            // The controller stays off until SetMediaPlayerDataSource has a source, so no controls
            // appear over an empty player.
            _simpleExoPlayerView.UseController = false;

            _topControllerBar = FindViewById(Resource.Id.top_controls);
            // Shown only while the player controller reports that it is visible.
            _topControllerBar.Visibility = ViewStates.Gone;

            _closeButton = FindViewById(Resource.Id.exo_close_player);
            _subtitleButton = FindViewById(Resource.Id.exo_subtitle);
            _qualityButton = FindViewById(Resource.Id.exo_quality);

            _selectSubtitleView = FindViewById(Resource.Id.container_select_video_subtitle);

            _darkFilterView = FindViewById(Resource.Id.dark_filter_view);

            _subtitlesListViewBehaviour = BottomSheetBehavior.From(_selectSubtitleView);
            // Both sheets drive the same dark filter, so its alpha follows whichever sheet is
            // sliding.
            _subtitlesListViewBehaviour.AddBottomSheetCallback(new FadeOutBehaviorCallback(_darkFilterView));
            _subtitlesListView = FindViewById<MvxRecyclerView>(Resource.Id.list_select_video_subtitles);
            if (_subtitlesListView != null)
            {
                _subtitlesListView.HasFixedSize = true;

                // reverseLayout is true, so the list is laid out from the bottom up.
                _subtitlesListView.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Vertical, true));
                _subtitlesListView.AddItemDecoration(new DividerItemDecoration(this, LinearLayoutManager.Vertical, Resource.Drawable.layout_divider_transparent));

                // Item taps go through the view's own commands, which forward to the view model
                // and then hide the item's sheet.
                _subtitlesListView.Adapter.ItemClick = SelectedSubtitleCommand;
            }

            _selectVideoQualityView = FindViewById(Resource.Id.container_select_video_quality);
            _selectVideoQualityListViewBehaviour = BottomSheetBehavior.From(_selectVideoQualityView);
            _selectVideoQualityListViewBehaviour.AddBottomSheetCallback(new FadeOutBehaviorCallback(_darkFilterView));

            _videoQualityListView = FindViewById<MvxRecyclerView>(Resource.Id.list_select_video_qualities);
            if (_videoQualityListView != null)
            {
                _videoQualityListView.HasFixedSize = true;

                _videoQualityListView.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Vertical, true));
                _videoQualityListView.AddItemDecoration(new DividerItemDecoration(this, LinearLayoutManager.Vertical, Resource.Drawable.layout_divider_transparent));

                _videoQualityListView.Adapter.ItemClick = SelectedQualityCommand;
            }

            _closeButton.Click += OnClose;
            _qualityButton.Click += OnClickVideoQuality;
            _subtitleButton.Click += OnClickSubtitle;
            // Tapping the subtitle container hides both sheets, while tapping the quality
            // container toggles the quality sheet the same way its button does.
            _selectSubtitleView.Click += OnClickCancelSelectVideoQualityOrSubtitle;
            _selectVideoQualityView.Click += OnClickVideoQuality;
            _simpleExoPlayerView.ControllerVisibility += OnPlayerControllerVisibilityChanged;

            FindViewById(Resource.Id.exo_progress).SetWhiteColorFilter();
        }

        protected override void OnCreateBindingSet()
        {
            base.OnCreateBindingSet();

            var bindingSet = this.CreateBindingSet<PlayerView, PlayerViewModel>();

            // Binds the view model's CurrentVimeoFileAndSubtitle to this view's property, whose
            // setter starts playback.
            bindingSet.Bind(this).For(p => p.CurrentVimeoFileAndSubtitle).To(vm => vm.CurrentVimeoFileAndSubtitle);

            bindingSet.Apply();
        }

        private void OnPlayerControllerVisibilityChanged(object sender, PlayerControlView.VisibilityEventArgs e)
        {
            // Visibility arrives as an int; any value other than Visible, whether invisible or
            // gone, hides the top bar.
            if (e.Visibility == (int)ViewStates.Visible)
            {
                _topControllerBar.Visibility = ViewStates.Visible;
            }
            else
            {
                _topControllerBar.Visibility = ViewStates.Gone;
            }
        }

        private void OnClose(object sender, EventArgs e)
        {
            ViewModel?.CloseCommand?.Execute();
        }

        private void OnClickVideoQuality(object sender, EventArgs e)
        {
            // Works as a toggle: an expanded sheet is hidden, and any other state, collapsed,
            // hidden or dragging, expands it.
            if (_selectVideoQualityListViewBehaviour.State == BottomSheetBehavior.StateExpanded)
            {
                _selectVideoQualityListViewBehaviour.State = BottomSheetBehavior.StateHidden;
                // _currentBehaviour records the open sheet so back press knows which one to hide;
                // it is cleared when the sheet is closed here.
                _currentBehaviour = null;
            }
            else
            {
                _selectVideoQualityListViewBehaviour.State = BottomSheetBehavior.StateExpanded;
                _currentBehaviour = _selectVideoQualityListViewBehaviour;
            }
        }

        private void OnClickSubtitle(object sender, EventArgs e)
        {
            if (_subtitlesListViewBehaviour.State == BottomSheetBehavior.StateExpanded)
            {
                _subtitlesListViewBehaviour.State = BottomSheetBehavior.StateHidden;
                _currentBehaviour = null;
            }
            else
            {
                _subtitlesListViewBehaviour.State = BottomSheetBehavior.StateExpanded;
                _currentBehaviour = _subtitlesListViewBehaviour;
            }
        }

        private void OnClickCancelSelectVideoQualityOrSubtitle(object sender, EventArgs e)
        {
            // _currentBehaviour keeps its value here; OnBackPressed checks the sheet's state, so a
            // sheet that is already hidden is skipped.
            _subtitlesListViewBehaviour.State = BottomSheetBehavior.StateHidden;
            _selectVideoQualityListViewBehaviour.State = BottomSheetBehavior.StateHidden;
        }

        private void PlayVideoWithSubtitle()
        {
            var videoUrl = CurrentVimeoFileAndSubtitle.VideoUrl;
            var subtitleUrl = CurrentVimeoFileAndSubtitle.SubtitleUrl;

            // The task is not awaited, so the setter returns at once while loading goes on in the
            // background.
            Play(videoUrl, subtitleUrl).ConfigureAwait(false);
        }

        public override async Task<bool> Play(string videoUrl, string subtitleUrl)
        {
            if (await base.Play(videoUrl, subtitleUrl).ConfigureAwait(false))
            {
                // Runs only after the source loaded and audio focus was granted; base.Play resumed
                // with ConfigureAwait(false), so this may run off the UI thread.
                Player.PlayWhenReady = true;
                ManuallyPaused = false;

                return true;
            }

            return false;
        }

        public override async Task<bool> SetMediaPlayerDataSource(string videoUrl, string subtitleUrl)
        {
            var source = await GetSource(videoUrl, subtitleUrl).ConfigureAwait(false);

            // A null source, from an empty video URL, makes base.Play fail before audio focus is
            // requested.
            if (source != null)
            {
                _simpleExoPlayerView.UseController = true;

                // Registering here as well covers a source loaded before OnResume; the receivers'
                // null checks prevent a second registration.
                RegisterBrodcastReceivers();

                // With resetPosition and resetState both true, the new source starts from its
                // beginning and the previous state is dropped, so changing quality or subtitle
                // restarts the video.
                Player?.Prepare(source, true, true);
                return true;
            }

            return false;

        }

        private void SelectedQualityAction(VimeoFile video)
        {
            // The view model handles the choice; the sheet is hidden whether or not a command ran.
            ViewModel?.SelectedQualityCommand?.Execute(video);
            _selectVideoQualityListViewBehaviour.State = BottomSheetBehavior.StateHidden;
        }

        private void SubtitleAction(VideoSubtitle subtitle)
        {
            ViewModel?.SelectedSubtitleCommand?.Execute(subtitle);
            _subtitlesListViewBehaviour.State = BottomSheetBehavior.StateHidden;
        }

        public override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);

            HandleScreenConfiguration(newConfig.Orientation);
        }

        private void HandleScreenConfiguration(Orientation orientation)
        {
            // Portrait fits the whole frame inside the view; any other orientation keeps the
            // view's width and sets the height from the video's aspect ratio.
            _simpleExoPlayerView.ResizeMode = orientation == Orientation.Portrait ? AspectRatioFrameLayout.ResizeModeFit : AspectRatioFrameLayout.ResizeModeFixedWidth;
        }

        public override void OnBackPressed()
        {
            // A Back press first hides the last opened sheet if it is still visible and consumes
            // the press; otherwise normal back handling runs.
            if (_currentBehaviour != null && _currentBehaviour.State != BottomSheetBehavior.StateHidden)
            {
                _currentBehaviour.State = BottomSheetBehavior.StateHidden;
                return;
            }

            base.OnBackPressed();
        }

        /// <summary>
        /// Detaches the handlers attached in OnBindUIControls, then stops and releases the player
        /// before the base disposal removes the receivers and disposes the listener and focus
        /// manager.
        /// </summary>
        protected override async void DisposeManagedObjects()
        {
            if (_closeButton != null)
                _closeButton.Click -= OnClose;

            if (_qualityButton != null)
                _qualityButton.Click -= OnClickVideoQuality;

            if (_subtitleButton != null)
                _subtitleButton.Click -= OnClickSubtitle;

            if (_selectSubtitleView != null)
                _selectSubtitleView.Click -= OnClickCancelSelectVideoQualityOrSubtitle;

            if (_simpleExoPlayerView != null)
                _simpleExoPlayerView.ControllerVisibility -= OnPlayerControllerVisibilityChanged;

            await Stop();

            base.DisposeManagedObjects();
        }
    }
}
