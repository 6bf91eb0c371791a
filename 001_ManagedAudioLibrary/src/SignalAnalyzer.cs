/*
 * Base for the tone analyzers: Analyze only runs DataAnalyzer's argument check, and disposal calls
 * this class's private release step in try, then DataAnalyzer's release of the native object in
 * finally.
 */
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace ManagedAudioLibrary
{
    public class SignalAnalyzer : DataAnalyzer
    {
        public override void Analyze(double[] data, System.UInt32 dataLength) { CheckData(data, dataLength); }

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
