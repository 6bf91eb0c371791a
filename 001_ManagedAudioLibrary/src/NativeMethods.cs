using System;
using System.Runtime.InteropServices;

namespace ManagedAudioLibrary
{
    /// <summary>
    /// Frees the native objects of the base classes. Declared in this namespace so that their
    /// <c>using System.Runtime.InteropServices</c> does not bind mscorlib's internal NativeMethods.
    /// </summary>
    internal static unsafe class NativeMethods
    {
        /// <summary>
        /// Frees a block allocated on the process heap (Marshal.AllocHGlobal).
        /// </summary>
        public static void delete(void* nativeObject)
        {
            Marshal.FreeHGlobal(new IntPtr(nativeObject));
        }
    }
}
