/*
 * A SignalAnalyzer that also records two target tone frequencies and a sample rate; analysis is
 * inherited, so Analyze still performs only the argument check, and disposal ends in
 * DataAnalyzer's release.
 */
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace ManagedAudioLibrary
{
    public class DualToneAnalyzer : SignalAnalyzer, IDualToneDataProperty
    {
        private double targetToneFrequency1, targetToneFrequency2, targetSampleRate;
        /// <summary>
        /// All three values are overwritten together, unchecked.
        /// </summary>
        public void SetTargetToneFrequency(double frequency1, double frequency2, double sampleRate) { targetToneFrequency1 = frequency1; targetToneFrequency2 = frequency2; targetSampleRate = sampleRate; }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool bIsDisposing)
        {
            if (bIsDisposing == false)
                base.Dispose(false);
            else
            {
                try { }
                finally
                {
                    base.Dispose(true);
                }
            }
        }
    }
}
