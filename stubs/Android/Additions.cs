// Plain stand-in for the Android framework (members added for MvvmCross.Droid and the app's base activity; to be merged by the Android stand-in's author).
namespace Android.Views
{
    public enum SoftInput
    {
        StateHidden = 2,
        StateAlwaysHidden = 3
    }

    public partial class Window
    {
        public SoftInput SoftInputMode { get; private set; }

        public void SetSoftInputMode(SoftInput mode) => SoftInputMode = mode;
    }
}
