using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace ManagedAudioLibrary
{
    public class DualToneAnalyzer : SignalAnalyzer, IDualToneDataProperty
    {
        /// <summary>
        /// Keeps the finally running if native code raises a corrupted-state exception, so the base
        /// release is not skipped.
        /// </summary>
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
