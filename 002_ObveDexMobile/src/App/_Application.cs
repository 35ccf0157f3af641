/*
 * Provides a static DoEvents whose body is empty, so calls to it do nothing.
 */
namespace ObveDex.Mobile.App
{
    internal class _Application
    {
        public _Application()
        {

        }
        public static void DoEvents()
        {
        }
    }
}
