/*
 * Wraps an optional native object pointer that starts null and is deleted at most once on explicit
 * Dispose; the protected constructor leaves creation to derived classes.
 */
using System;
using System.Runtime.InteropServices;

namespace ManagedAudioLibrary
{
    public unsafe class TimeDomainEstimator : IUnmanagedHandler, IDisposable
    {
        protected void* nativeObject;

        #region 生命週期
        protected TimeDomainEstimator() { nativeObject = null; }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// With false nothing is released.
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
        /// <summary>
        /// The pointer is returned raw and stays owned by this object; after Dispose it is
        /// IntPtr.Zero.
        /// </summary>
        public virtual IntPtr GetNativePtr()        {
            return new IntPtr(nativeObject);
        }
        #endregion
    }
}
