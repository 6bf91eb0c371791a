/*
 * Base for every waveform class: it holds an optional native object pointer that only an explicit
 * Dispose deletes, at most once, and that GetNativePtr returns raw without giving up ownership.
 * Construction is left to derived classes.
 */
using System;
using System.Runtime.InteropServices;

namespace ManagedAudioLibrary
{
    public unsafe class Waveform : IUnmanagedHandler, IDisposable
    {
        protected void* nativeObject;

        #region 生命週期
        protected Waveform() { nativeObject = null; }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// False releases nothing.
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
