/*
 * Builds a set of views that show a pulsing grey placeholder, then starts or stops that
 * placeholder on all of them together. On collects views by id or by instance, Add walks into view
 * groups and keeps a ViewState for each TextView or ImageView it reaches, and Except drops views
 * again. Start and Stop then drive every stored state, guarded by the started flag.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Lansario.FiftyShadesOf.ViewStates;
using System.Collections.Generic;

namespace Lansario.FiftyShadesOf
{
  public class FiftyShadesOf
  {
    private Context _context;
    private Dictionary<View, ViewState> _viewsState;
    private bool _started = false;
    private bool _fadeIn = true;

    public FiftyShadesOf(Context context)
    {
      _context = context;
      _viewsState = new Dictionary<View, ViewState>();
    }

    public static FiftyShadesOf With(Context context)
    {
      return new FiftyShadesOf(context);
    }

    public FiftyShadesOf FadeIn(bool fadein)
    {
      _fadeIn = fadein;
      return this;
    }

    /// <summary>
    /// Ids are resolved only when the context is an Activity; with any other context every id is
    /// ignored.
    /// </summary>
    public FiftyShadesOf On(params int[] viewsId)
    {
      if (_context is Activity activity)
      {
        foreach (var viewId in viewsId)
        {
          Add(activity.FindViewById(viewId));
        }
      }

      return this;
    }

    public FiftyShadesOf On(params View[] views)
    {
      foreach (View view in views)
      {
        Add(view);
      }

      return this;
    }

    /// <summary>
    /// Only the stored leaf views are keys, so passing a ViewGroup here removes nothing.
    /// </summary>
    public FiftyShadesOf Except(params View[] views)
    {
      foreach (var view in views)
      {
        _viewsState.Remove(view);
      }
      return this;
    }

    /// <summary>
    /// TextView is tested first, so its subclasses take the text path; any other view that is not a
    /// group is skipped. Adding the same view twice throws, because Dictionary.Add rejects
    /// duplicate keys.
    /// </summary>
    private void Add(View view)
    {
      if (view is TextView)
      {
        TextView textView = (TextView)view;
        _viewsState.Add(view, new TextViewState(textView));
      }
      else if (view is ImageView)
      {
        ImageView imageView = (ImageView)view;
        _viewsState.Add(view, new ImageViewState(imageView));
      }
      else if (view is ViewGroup)
      {
        ViewGroup viewGroup = (ViewGroup)view;
        var childCount = viewGroup.ChildCount;
        for (var i = 0; i < childCount; ++i)
        {
          var child = viewGroup.GetChildAt(i);
          Add(child);
        }
      }
    }

    public FiftyShadesOf Start()
    {
      if (!_started)
      {
        // Every original is captured in this first pass before any view is changed in the second;
        // calling Start again while it is running does nothing.
        foreach (var state in _viewsState.Values)
        {
          state.BeforeStart();
        }
        _started = true;
        foreach (var state in _viewsState.Values)
        {
          state.Start(_fadeIn);
        }
      }
      return this;
    }

    public FiftyShadesOf Stop()
    {
      if (_started)
      {
        foreach (var state in _viewsState.Values)
        {
          state.Stop();
        }
        _started = false;
      }
      return this;
    }
  }
}
