/*
 * Wraps one progressive video file from the data layer as a bindable item. The constructor copies
 * the source's fields, and Selected raises change notifications so a view can mark the chosen
 * file. CompareTo orders files by pixel height, so sorting a list of them runs from lowest to
 * highest resolution.
 */
using System;
using MvvmCross.ViewModels;
using LanlaTix.Core.DataAcess.LanlaTix.Models;

namespace LanlaTix.Core.ViewModels.Parts
{
    public class VimeoFile : MvxNotifyPropertyChanged, IComparable<VimeoFile>
    {
        public Guid Id { get; set; }
        public int Profile { get; set; }
        public string Url { get; set; }
        public string Mime { get; set; }
        public int Fps { get; set; }
        public string Cdn { get; set; }
        public string Quality { get; set; }
        public string Origin { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }

        private bool _selected;
        public bool Selected
        {
            get => _selected;
            // SetProperty raises PropertyChanged only when the value actually changes.
            set => SetProperty(ref _selected, value);
        }

        public VimeoFile(ProgressiveData source)
        {
            Id = source.Id;
            Profile = source.Profile;
            Url = source.Url;
            Mime = source.Mime;
            Fps = source.Fps;
            Cdn = source.Cdn;
            Origin = source.Origin;
            Width = source.Width;
            Height = source.Height;
            Quality = source.Quality;
        }

        public int CompareTo(VimeoFile other)
        {
            // Only Height is compared, so files of equal height count as equal whatever their fps
            // or quality. List.Sort does not keep the relative order of such equal files.
            return Height.CompareTo(other.Height);
        }
    }
}
