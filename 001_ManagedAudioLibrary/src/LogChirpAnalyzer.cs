/*
 * An analyzer with no settings of its own: Analyze runs only DataAnalyzer's null and length check,
 * and disposal passes straight to DataAnalyzer's release of the native object.
 */
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace ManagedAudioLibrary
{
    public class LogChirpAnalyzer : DataAnalyzer
    {
        public override void Analyze(double[] data, System.UInt32 dataLength) { CheckData(data, dataLength); }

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
