/*
 * Adjusts MvvmCross Android navigation so that showing the login or video list screen starts a
 * fresh task with an empty back stack.
 */
using Android.Content;
using Android.Runtime;
using MvvmCross.ViewModels;
using MvvmCross.Platforms.Android.Presenters;
using LanlaTix.Core.ViewModels;

namespace LanlaTix.Droid.Presenters
{
    public class LanlaTixAppPresenter : MvxAndroidViewPresenter
    {
        public LanlaTixAppPresenter() : base(null)
        {
        }

        protected override Intent CreateIntentForRequest(MvxViewModelRequest request)
        {
            var intent = base.CreateIntentForRequest(request);
            // SetFlags replaces the flags the base intent carried. ClearTask takes effect only
            // together with NewTask, and the pair empties the back stack.
            if (request.ViewModelType == typeof(LoginViewModel) ||
                request.ViewModelType == typeof(VideoListViewModel))
            {
                // Clean backs stack (Login is the new trunk)
                intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
            }

            return intent;
        }
    }
}
