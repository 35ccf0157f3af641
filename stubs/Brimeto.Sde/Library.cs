// Stand-in for the Brimeto scan data engine (Brimeto.Sde): the engine's global state. A database
// can be created or opened only between Init and Uninit.
using System;

namespace Brimeto.Sde
{
    public static class Library
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>Bytes the views may keep for rendering.</summary>
        public static long RenderCacheSize { get; set; }

        /// <summary>Bytes the clouds may keep of loaded scan points.</summary>
        public static long CloudCacheSize { get; set; }

        public static void Init()
        {
            IsInitialized = true;
        }

        public static void Uninit()
        {
            IsInitialized = false;
        }

        internal static void CheckInitialized()
        {
            if (!IsInitialized)
            {
                throw new SdeException("The scan data engine is not initialized (Library.Init).");
            }
        }
    }

    public class SdeException : Exception
    {
        public SdeException(string message) : base(message) { }
    }
}
