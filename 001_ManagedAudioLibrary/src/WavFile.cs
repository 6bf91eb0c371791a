/*
 * Base for WavReader and WavWriter: it holds an optional native object pointer, deletes it at most
 * once on explicit Dispose, and hands it out raw through GetNativePtr. The protected constructor
 * leaves creation to derived classes.
 */
using System;
using System.Runtime.InteropServices;

namespace ManagedAudioLibrary
{
    public unsafe class WavFile : IUnmanagedHandler, IDisposable
    {
        protected void* nativeObject;

        #region 生命週期
        protected WavFile() { nativeObject = null; }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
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
