/*
 * Keeps a target tone frequency and sample rate set through ISingleToneDataProperty, while Analyze
 * only validates that data is non-null and at least dataLength long.
 */
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace ManagedAudioLibrary
{
    public class MismatchAnalyzer : DataAnalyzer, ISingleToneDataProperty
    {
        public override void Analyze(double[] data, System.UInt32 dataLength) { CheckData(data, dataLength); }
        private double targetToneFrequency, targetSampleRate;
        /// <summary>
        /// Stores both arguments without checking them; each call replaces the previous values.
        /// </summary>
        public void SetTargetToneFrequency(double frequency, double sampleRate) { targetToneFrequency = frequency; targetSampleRate = sampleRate; }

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
