/*
 * Wraps an optional native object pointer that starts null, is deleted at most once on explicit
 * Dispose, and is returned raw by GetNativePtr without transferring ownership. The protected
 * constructor means instances come only from derived classes.
 */
using System;
using System.Runtime.InteropServices;

namespace ManagedAudioLibrary
{
    public unsafe class SteppedSineEqualizer : IUnmanagedHandler, IDisposable
    {
        protected void* nativeObject;

        #region 生命週期
        protected SteppedSineEqualizer() { nativeObject = null; }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Passing false releases nothing.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool bIsDisposing)
        {
            if (bIsDisposing)
                ReleaseUnmanagedResource();
        }
        private void ReleaseUnmanagedResource()
        {
            if (nativeObject != null)
            {
                NativeMethods.delete(nativeObject);
                nativeObject = null;
            }
        }
        #endregion

        #region IUnmanagedHandler
        public virtual IntPtr GetNativePtr()
        {
            return new IntPtr(nativeObject);
        }
        #endregion
    }
}
