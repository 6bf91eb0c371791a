using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace ManagedAudioLibrary
{
    /// <summary>
    /// Base for weighting filters. Each owns one native object, null until a subclass sets it, and
    /// deleted once by Dispose.
    /// </summary>
    public abstract unsafe class AcousticWeightingFilter : IUnmanagedHandler, IDisposable
    {
        protected void* nativeObject;

        #region 生命週期
        public AcousticWeightingFilter() { nativeObject = null; }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool bIsDisposing)
        {
            // With false nothing is released. Only an explicit Dispose frees the native object.
            if (bIsDisposing)
                ReleaseUnmanagedResource();
        }
        private void ReleaseUnmanagedResource()
        {
            if (nativeObject != null)
            {
                NativeMethods.delete(nativeObject);
                // Cleared so a repeated Dispose never deletes it twice.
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

        #region methods
        public abstract void filter(UInt32 spectrumLength, double sampleRate, double[] powerSpectrum, double[] wtPowerSpectrum);
        #endregion
    }

    public class NoWeightingFilter : AcousticWeightingFilter
    {
        /// <summary>
        /// Lets the finally run even when native code raises a corrupted-state exception, so the
        /// base release is not skipped.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool bIsDisposing)
        {
            if (bIsDisposing == false)
                base.Dispose(false);
            else
            {
                // An empty try with the release in finally keeps a thread abort from cutting the
                // release off part way.
                try { }
                finally { base.Dispose(true); }
            }
        }
    }

    public class AWeightingFilter : AcousticWeightingFilter
    {
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool bIsDisposing)
        {
            if (bIsDisposing == false)
                base.Dispose(false);
            else
            {
                try { }
                finally { base.Dispose(true); }
            }
        }
    }

    public class BWeightingFilter : AcousticWeightingFilter
    {
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool bIsDisposing)
        {
            if (bIsDisposing == false)
                base.Dispose(false);
            else
            {
                try { }
                finally { base.Dispose(true); }
            }
        }
    }

    public class CWeightingFilter : AcousticWeightingFilter
    {
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool bIsDisposing)
        {
            if (bIsDisposing == false)
                base.Dispose(false);
            else
            {
                try { }
                finally { base.Dispose(true); }
            }
        }
    }

    public class AcousticWeightingUtility
    {

    }
}
