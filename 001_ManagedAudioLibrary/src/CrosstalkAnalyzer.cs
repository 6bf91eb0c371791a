/*
 * Records a target tone frequency and sample rate through ISingleToneDataProperty; Analyze does
 * nothing beyond DataAnalyzer's check that data is non-null and holds dataLength samples.
 */
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace ManagedAudioLibrary
{
    public class CrosstalkAnalyzer : DataAnalyzer, ISingleToneDataProperty
    {
        public override void Analyze(double[] data, System.UInt32 dataLength) { CheckData(data, dataLength); }
        private double targetToneFrequency, targetSampleRate;
        /// <summary>
        /// Both values are stored as given, unchecked, and a later call replaces the earlier pair.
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
