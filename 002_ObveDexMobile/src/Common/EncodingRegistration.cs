using System.Runtime.CompilerServices;
using System.Text;

namespace ObveDex.Mobile.Common
{
    /// <summary>
    /// The exchange formats are read and written in Shift_JIS; on .NET that code page comes from
    /// the code-pages provider, which is registered once when this assembly loads.
    /// </summary>
    internal static class EncodingRegistration
    {
        [ModuleInitializer]
        internal static void Register()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }
    }
}
