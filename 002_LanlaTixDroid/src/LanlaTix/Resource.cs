namespace LanlaTix
{
    /// <summary>
    /// The app's resource ids for the code in the LanlaTix namespace: the nested classes
    /// (Resource.String and the others) are those of LanlaTix.Droid.Resource.
    /// </summary>
    public partial class Resource : LanlaTix.Droid.Resource
    {
    }
}
