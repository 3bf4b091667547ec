/*
 * Video detail screen that tints the status bar and runs a FiftyShadesOfAnimation over the title,
 * label and list-total views. OnBindUIControls creates the animation, and OnCreateBindingSet
 * drives its IsAnimating from the view model's IsBusy. DisposeManagedObjects disposes the
 * animation.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using FFImageLoading.Views;
using MvvmCross.Binding.BindingContext;
using LanlaTix.Core.ViewModels;
using LanlaTix.Droid.Animations;
using LanlaTix.Droid.Views.Activities.Bases;
using System.Collections.Generic;

namespace LanlaTix.Droid.Views.Activities
{
    /// <summary>
    /// Because ConfigurationChanges lists ScreenSize and Orientation, those changes are delivered
    /// to the running activity instead of recreating it.
    /// </summary>
    [Activity(Theme = "@style/Theme.Application", LaunchMode = LaunchMode.SingleInstance, ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges =  Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation)]
    public class VideoDetailView : BaseActivity<VideoDetailViewModel, VideoDetailNavParam>
    {
        private FiftyShadesOfAnimation _fiftyShadesOfAnimation;

        protected override int GetLayoutResId() =>  Resource.Layout.VideoDetailView;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            ColorizedStatusBar(Android.Graphics.Color.ParseColor("#dfdfdd"));
        }

        protected override void OnBindUIControls()
        {
            base.OnBindUIControls();

            // The animation receives the ids of these three views together with this activity.
            var views = new List<int>
            {
                Resource.Id.VideoDetailView_Title,
                Resource.Id.VideoDetailView_Label,
                Resource.Id.VideoDetailView_ListTotal,
            };

            _fiftyShadesOfAnimation = new FiftyShadesOfAnimation(this, views);
        }

        protected override void OnCreateBindingSet()
        {
            base.OnCreateBindingSet();
            var set = this.CreateBindingSet<VideoDetailView, VideoDetailViewModel>();

            // The animation's IsAnimating property follows the view model's IsBusy.
            set.Bind(_fiftyShadesOfAnimation).For(p => p.IsAnimating).To(p => p.IsBusy);

            set.Apply();
        }

        protected override void DisposeManagedObjects()
        {
            // The null-conditional covers disposal before OnBindUIControls has created the
            // animation. Clearing the field afterwards stops a second pass from disposing it
            // again.
            _fiftyShadesOfAnimation?.Dispose();
            _fiftyShadesOfAnimation = null;
            
            base.DisposeManagedObjects();
        }
    }
}
