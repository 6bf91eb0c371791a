/*
 * Stores a transient count and a spectrum-length switch for the ISteppedSineDataProperty contract;
 * Analyze only checks that data is non-null and holds dataLength samples, and disposal runs a
 * private release step before DataAnalyzer's release in a finally.
 */
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace ManagedAudioLibrary
{
    public class SteppedSineAnalyzer : DataAnalyzer, ISteppedSineDataProperty
    {  
        public override void Analyze(double[] data, System.UInt32 dataLength) { CheckData(data, dataLength); }
        private uint transientCounts;
        private bool optimizeSpectrumLength;
        /// <summary>
        /// Each setter overwrites its field with no validation; zero transients is accepted.
        /// </summary>
        public void SetTransientCounts(uint transientCounts) { this.transientCounts = transientCounts; }
        public void OptimizeSpectrumLength([MarshalAs(UnmanagedType.U1)] bool enable) { optimizeSpectrumLength = enable; }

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
}
