/*
 * A SignalAnalyzer that records one target tone frequency and a sample rate; Analyze is inherited
 * and only validates its arguments.
 */
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace ManagedAudioLibrary
{
    public class SingleToneAnalyzer : SignalAnalyzer, ISingleToneDataProperty
    {
        private double targetToneFrequency, targetSampleRate;
        /// <summary>
        /// Both values are stored unchecked, each call replacing the previous pair.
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
