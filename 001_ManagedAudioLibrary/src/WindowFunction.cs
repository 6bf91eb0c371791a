/*
 * Applies a window to a block of samples: each concrete WindowFunction gives
 * WindowFunctionUtility.Apply a function that builds a weight array for a requested length, and
 * Apply multiplies the first dataLength samples by those weights into winData, or copies them when
 * no function is given. The weights are requested from the imported Windows helpers on every call.
 * Each window object also owns an optional native object pointer that an explicit Dispose deletes
 * at most once.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using ZendaRio.JY.DSP.Utility;

namespace ManagedAudioLibrary
{
    public abstract unsafe class WindowFunction : IUnmanagedHandler, IDisposable
    {
        /// <summary>
        /// Null until assigned and reset after deletion, so a second Dispose deletes nothing.
        /// </summary>
        protected void* nativeObject;

        #region 生命週期
        public WindowFunction() { nativeObject = null; }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// With false nothing is released; only an explicit Dispose frees the native object.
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

        #region methods
        /// <summary>
        /// Implementations write the first dataLength windowed samples into winData; the ones here
        /// read data without changing it and leave later winData entries untouched.
        /// </summary>
        public abstract void Window(UInt32 dataLength, double[] data, double[] winData);
        #endregion
    }

    public class NoWindow : WindowFunction
    {
        /// <summary>
        /// Copies data to winData.
        /// </summary>
        public override void Window(UInt32 dataLength, double[] data, double[] winData)
        {
            // A null window makes Apply copy data into winData, so {1, 2, 3} stays {1, 2, 3}; the
            // length check still applies.
            WindowFunctionUtility.Apply(dataLength, data, winData, null);
        }

        private void ReleaseUnmanagedResource() { }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool bIsDisposing)
        {
            if (bIsDisposing == false)
                base.Dispose(false);
            else
            {
                // The window classes run their own private release step in try and the base
                // release in finally, so the native object is still deleted if that step throws.
                try { ReleaseUnmanagedResource(); }
                finally { base.Dispose(true); }
            }
        }
    }

    public class HanningWindow : WindowFunction
    {
        /// <summary>
        /// Applies the periodic Hann window.
        /// </summary>
        public override void Window(UInt32 dataLength, double[] data, double[] winData)
        {
            // The lambda passes Apply's dataLength to the Windows helper as n and returns the
            // weight array it builds.
            WindowFunctionUtility.Apply(dataLength, data, winData, n => Windows.Hann(n));
        }

        private void ReleaseUnmanagedResource() { }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool bIsDisposing)
        {
            if (bIsDisposing == false)
                base.Dispose(false);
            else
            {
                try { ReleaseUnmanagedResource(); }
                finally { base.Dispose(true); }
            }
        }
    }

    public class HammingWindow : WindowFunction
    {
        /// <summary>
        /// Applies the periodic Hamming window.
        /// </summary>
        public override void Window(UInt32 dataLength, double[] data, double[] winData)
        {
            WindowFunctionUtility.Apply(dataLength, data, winData, n => Windows.Hamming(n));
        }

        private void ReleaseUnmanagedResource() { }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool bIsDisposing)
        {
            if (bIsDisposing == false)
                base.Dispose(false);
            else
            {
                try { ReleaseUnmanagedResource(); }
                finally { base.Dispose(true); }
            }
        }
    }

    public class KaiserWindow : WindowFunction
    {
        /// <summary>
        /// Applies the periodic Kaiser window with part 002's default beta (0.5); no setter for beta exists.
        /// </summary>
        public override void Window(UInt32 dataLength, double[] data, double[] winData)
        {
            WindowFunctionUtility.Apply(dataLength, data, winData, n => Windows.Kaiser(n));
        }

        private void ReleaseUnmanagedResource() { }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool bIsDisposing)
        {
            if (bIsDisposing == false)
                base.Dispose(false);
            else
            {
                try { ReleaseUnmanagedResource(); }
                finally { base.Dispose(true); }
            }
        }
    }

    public class TukeyWindow : WindowFunction
    {
        /// <summary>
        /// Applies the periodic Tukey window with part 002's default taper ratio (0.5); no setter for it exists.
        /// </summary>
        public override void Window(UInt32 dataLength, double[] data, double[] winData)
        {
            WindowFunctionUtility.Apply(dataLength, data, winData, n => Windows.Tukey(n));
        }

        private void ReleaseUnmanagedResource() { }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool bIsDisposing)
        {
            if (bIsDisposing == false)
                base.Dispose(false);
            else
            {
                try { ReleaseUnmanagedResource(); }
                finally { base.Dispose(true); }
            }
        }
    }

    /// <summary>
    /// Holds the loop shared by every window class.
    /// </summary>
    public class WindowFunctionUtility
    {
        /// <summary>
        /// winData[i] = data[i] * w[i] for i below dataLength, with w = window(dataLength); a null
        /// window copies the data. A dataLength beyond either array is rejected.
        /// </summary>
        internal static void Apply(UInt32 dataLength, double[] data, double[] winData, Func<int, double[]> window)
        {
            // Checked before any weights are built, so an oversized length throws without
            // computing them: dataLength 512 with 512 data and 256 winData elements throws. A null
            // array fails here with NullReferenceException, not ArgumentNullException.
            if (dataLength > data.Length || dataLength > winData.Length)
                throw new ArgumentOutOfRangeException(nameof(dataLength), dataLength, "dataLength exceeds data or winData.");
            // After the check dataLength is at most an array length, so the int cast cannot
            // overflow; the weight array is read at every index below dataLength and must be at
            // least that long.
            double[] w = window?.Invoke((int)dataLength);
            // Example: data {2, 4, 6}, weights {0, 0.5, 1} and dataLength 3 give winData {0, 2,
            // 6}.
            for (int i = 0; i < dataLength; i++)
                winData[i] = w == null ? data[i] : data[i] * w[i];
        }
    }
}
