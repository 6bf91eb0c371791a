/*
 * Wraps an optional native object pointer, null until assigned and deleted at most once on
 * explicit Dispose; GetNativePtr returns it raw while this object keeps ownership. The protected
 * constructor limits creation to derived classes.
 */
using System;
using System.Runtime.InteropServices;

namespace ManagedAudioLibrary
{
    public unsafe class Spectrum : IUnmanagedHandler, IDisposable
    {
        protected void* nativeObject;

        #region 生命週期
        protected Spectrum() { nativeObject = null; }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// A call with false releases nothing.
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
