/*
 * Base for the analyzers: it holds an optional native object pointer that an explicit Dispose
 * deletes at most once, and gives subclasses CheckData to run at the start of Analyze. What
 * Analyze computes is left to each subclass.
 */
using System;
using System.Runtime.InteropServices;

namespace ManagedAudioLibrary
{
    public abstract unsafe class DataAnalyzer : IUnmanagedHandler, IDisposable
    {
        protected void* nativeObject;

        #region 生命週期
        public DataAnalyzer() { nativeObject = null; }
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
        public virtual IntPtr GetNativePtr()
        {
            return new IntPtr(nativeObject);
        }
        #endregion

        #region methods
        public abstract void Analyze(double[] data, UInt32 dataLength);

        /// <summary>
        /// The argument check every Analyze makes: data must be given and hold dataLength samples.
        /// </summary>
        protected static void CheckData(double[] data, UInt32 dataLength)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data));
            // dataLength is unsigned, so only the upper bound needs checking: dataLength 1024 with
            // a 1000-element array throws, while 0 passes with any non-null array.
            if (dataLength > data.Length)
                throw new ArgumentOutOfRangeException(nameof(dataLength), dataLength, "dataLength exceeds data.Length.");
        }
        #endregion
    }
}
