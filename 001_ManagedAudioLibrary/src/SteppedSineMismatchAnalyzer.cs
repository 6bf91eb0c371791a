/*
 * Holds a transient count and a spectrum-length switch set through ISteppedSineDataProperty;
 * Analyze only rejects null data or a dataLength above data.Length.
 */
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace ManagedAudioLibrary
{
    public class SteppedSineMismatchAnalyzer : DataAnalyzer, ISteppedSineDataProperty
    {
        public override void Analyze(double[] data, System.UInt32 dataLength) { CheckData(data, dataLength); }
        private uint transientCounts;
        private bool optimizeSpectrumLength;
        /// <summary>
        /// The setters overwrite their fields unchecked, and later calls replace earlier values.
        /// </summary>
        public void SetTransientCounts(uint transientCounts) { this.transientCounts = transientCounts; }
        public void OptimizeSpectrumLength([MarshalAs(UnmanagedType.U1)] bool enable) { optimizeSpectrumLength = enable; }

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
}
