/*
 * Wraps a FiftyShadesOf instance so callers can start and stop its animation through one boolean
 * property and release it through Dispose. Each constructor stores the context and a target, which
 * is either a root view or a list of view resource ids. It then builds the instance and attaches
 * it to that target before any property change can reach it. Setting IsAnimating forwards straight
 * to Start or Stop on that shared instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using AndroidX.AppCompat.Widget;
using MvvmCross.Base;

namespace LanlaTix.Droid.Animations
{
    public class FiftyShadesOfAnimation : IDisposable
    {
        #region Properties
        private readonly Context _context;
        private readonly View _rootView;
        private IReadOnlyList<int> _viewsResIds { get; set; }
        /// <summary>
        /// Set by the constructor's initializer and cleared again by Dispose.
        /// </summary>
        private Lansario.FiftyShadesOf.FiftyShadesOf _fiftyShadesOf;
        #endregion

        #region Public properties
        private bool _isAnimating;

        public bool IsAnimating
        {
            get => _isAnimating;
            // Every assignment calls Start or Stop, even when the value is unchanged, so setting
            // true twice calls Start twice.
            set
            {
                _isAnimating = value;

                if (_isAnimating)
                {
                    StartAnimation();
                    return;
                }

                StopAnimation();
            }
        }
        #endregion

        #region CTR
        public FiftyShadesOfAnimation(Activity activity)
        {
            _context = activity;

            // Android.Resource.Id.Content is the activity's content frame, so the animation covers
            // the whole layout the activity has set.
            _rootView = activity.FindViewById(Android.Resource.Id.Content);
            InitializeWithRootView();
        }

        public FiftyShadesOfAnimation(Context context, View rootView)
        {
            _context = context;
            _rootView = rootView;

            InitializeWithRootView();
        }

        public FiftyShadesOfAnimation(Context context, List<int> viewsResIds)
        {
            _context = context;
            _viewsResIds = viewsResIds;

            InitializeWithListResIds();
        }
        #endregion

        private void InitializeWithRootView()
        {
            _fiftyShadesOf = Lansario.FiftyShadesOf.FiftyShadesOf.With(_context);
            _fiftyShadesOf.On(_rootView);
        }

        private void InitializeWithListResIds()
        {
            _fiftyShadesOf = Lansario.FiftyShadesOf.FiftyShadesOf.With(_context);
            _fiftyShadesOf.On(_viewsResIds.ToArray());
        }

        private void StartAnimation()
        {
            _fiftyShadesOf.Start();
        }

        private void StopAnimation()
        {
            _fiftyShadesOf.Stop();
        }

        public void Dispose()
        {
            // DisposeIfDisposable, an MvvmCross helper, disposes the instance only if it
            // implements IDisposable. The null-conditional makes a second Dispose call do nothing.
            _fiftyShadesOf?.DisposeIfDisposable();
            _fiftyShadesOf = null;
        }
    }
}
