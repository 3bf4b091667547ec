using System;
using Android.App;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using LanlaTix.Core.ViewModels;
using LanlaTix.Droid.Views.Activities.Bases;
using LanlaTix.Droid.Views.Activities.VideoList.Decorators;
using MvvmCross.DroidX.RecyclerView;
using Xmf2.Commons.Extensions;

namespace LanlaTix.Droid.Views.Activities.VideoList
{
    /// <summary>
    /// Video list with the instruction video apart and the level filters; everything else is bound
    /// in its layout.
    /// </summary>
    [Activity(Theme = "@style/Theme.Application", LaunchMode = LaunchMode.SingleInstance, ScreenOrientation = ScreenOrientation.Portrait)]
    public class VideoListView : BaseActivity<VideoListViewModel, Xmf2.Commons.Unit>
    {
        private MvxRecyclerView _videosListView;
        private View _instructionView;

        public VideoListView()
        {
        }

        protected VideoListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected override int GetLayoutResId() => Resource.Layout.VideoListView;

        protected override void OnBindUIControls()
        {
            base.OnBindUIControls();

            _videosListView = FindViewById<MvxRecyclerView>(Resource.Id.VideoListView_Videos);
            _videosListView.AddItemDecoration(new DividerItemDecoration(this, LinearLayoutManager.Vertical, Resource.Drawable.layout_divider_transparent));

            // The layout cannot pass the instruction video as the command parameter, so the tap is
            // handled here.
            _instructionView = FindViewById(Resource.Id.VideoListView_Instruction);
            _instructionView.Click += OnClickInstruction;
        }

        private void OnClickInstruction(object sender, EventArgs e)
        {
            // Nothing opens before the instruction video has loaded.
            if (ViewModel?.InstructionVideo != null)
            {
                ViewModel.ShowVideoDetailCommand?.TryExecute(ViewModel.InstructionVideo);
            }
        }

        protected override void DisposeManagedObjects()
        {
            if (_instructionView != null)
            {
                _instructionView.Click -= OnClickInstruction;
            }

            base.DisposeManagedObjects();
        }
    }
}
