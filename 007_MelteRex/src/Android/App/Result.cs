/*
 * Activity result codes, with Ok fixed at -1, Canceled at 0 and FirstUser at 1.
 */
namespace Android.App
{
    public enum Result
    {
        Ok = -1,
        Canceled = 0,
        FirstUser = 1
    }
}
