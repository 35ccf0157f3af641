namespace Brimeto.TSC.Pointmatcher
{
    /// <summary>
    /// Base type of all top-level SDK types that inherit from a pImplementation
    /// (i.e. Proxy) class.
    /// </summary>
    /// <remarks>
    /// <para><strong>This class is not intended to be called directly by
    /// SDK users or application code.</strong></para>
    /// <para><strong>This class is only used by generated code.</strong></para>
    /// </remarks>
    public abstract class ProxyObject
    {
        /// <summary>
        /// <para><strong>This constructor is not intended to be called directly
        /// by SDK users or application code.</strong></para>
        /// <para>Base type constructor that ensures all dependencies are set
        /// before the construction of any derived pImplementation classes.
        /// </para>
        /// </summary>
        static ProxyObject()
        {
            // The static constructor runs once, before any derived proxy wrapper is created. This
            // ensures PATH already holds the native library folder.
            DependencyManager.CheckAndSetDllSearchPath();
        }
    }
}
