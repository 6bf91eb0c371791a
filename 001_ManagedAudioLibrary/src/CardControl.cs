using System;
using System.Runtime.InteropServices;

namespace ManagedAudioLibrary
{
    /// <summary>
    /// Base for acquisition card controls. Each owns one native object, deleted once by Dispose.
    /// </summary>
    public abstract unsafe class CardControl : IUnmanagedHandler, IDisposable
    {
        protected void* nativeObject;

        #region 生命週期
        public CardControl() { nativeObject = null; }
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
                // Cleared so a repeated Dispose does not delete it again.
                nativeObject = null;
            }
        }
        #endregion

        #region IUnmanagedHandler
        /// <summary>
        /// Returns IntPtr.Zero before the native object exists and after Dispose.
        /// </summary>
        public virtual IntPtr GetNativePtr()
        {
            return new IntPtr(nativeObject);
        }
        #endregion

        #region abstract methods
        public abstract void SetCardNumber(ushort number);
        public abstract UInt16 GetCardNumber();
        #endregion
    }
}
