/*
 * An analyzer that records a transient count and a spectrum-length switch through
 * ISteppedSineDataProperty; Analyze performs only DataAnalyzer's null and length check.
 */
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace ManagedAudioLibrary
{
    public class SteppedLevelSineAnalyzer : DataAnalyzer, ISteppedSineDataProperty
    {
        public override void Analyze(double[] data, System.UInt32 dataLength) { CheckData(data, dataLength); }
        private uint transientCounts;
        private bool optimizeSpectrumLength;
        /// <summary>
        /// Both setters store their argument as given; transientCounts is unsigned, so it cannot be
        /// negative, and zero is accepted.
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
