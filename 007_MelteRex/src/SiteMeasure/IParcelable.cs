namespace SiteMeasure
{
    /// <summary>
    /// Marks data that is passed to an activity or fragment when it is started or finished
    /// (IDroidWindow.Attribute, Intent.PutExtra).
    /// </summary>
    public interface IParcelable
    {
    }
}
