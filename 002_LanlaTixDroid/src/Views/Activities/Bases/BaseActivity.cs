using System;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using LanlaTix.Core.ViewModels;
using MvvmCross.Platforms.Android.Views;

namespace LanlaTix.Droid.Views.Activities.Bases
{
    /// <summary>
    /// App-compat MvvmCross activity: sets the layout from GetLayoutResId, then finds its views and
    /// binds them; DisposeManagedObjects runs when it is destroyed.
    /// </summary>
    public abstract class BaseActivity<TViewModel, TParameter> : MvxActivity<TViewModel>
        where TViewModel : LanlaTixViewModel<TParameter>
        where TParameter : class
    {
        protected BaseActivity()
        {
        }

        protected BaseActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected abstract int GetLayoutResId();

        /// <summary>
        /// The view model is already the data context here, so the layout bindings apply while it
        /// is inflated.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(GetLayoutResId());
            OnBindUIControls();
            OnCreateBindingSet();
        }

        protected virtual void OnBindUIControls()
        {
        }

        protected virtual void OnCreateBindingSet()
        {
        }

        /// <summary>
        /// The bindings are released by the base first, so no binding reaches an object disposed
        /// here.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            DisposeManagedObjects();
        }

        protected virtual void DisposeManagedObjects()
        {
        }

        protected void ColorizedStatusBar(Color color)
        {
            Window.ClearFlags(WindowManagerFlags.TranslucentStatus);
            Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
            Window.SetStatusBarColor(color);
        }

        protected void HideKeyboard(View view, bool clearFocus)
        {
            if (clearFocus)
            {
                view?.ClearFocus();
            }

            Window.SetSoftInputMode(SoftInput.StateAlwaysHidden);
        }

        protected void SetFullScreen()
        {
            Window.AddFlags(WindowManagerFlags.Fullscreen);
        }

        protected void KeepScreenOn()
        {
            Window.AddFlags(WindowManagerFlags.KeepScreenOn);
        }
    }
}
