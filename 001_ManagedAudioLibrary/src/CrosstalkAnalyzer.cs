using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace ManagedAudioLibrary
{
    public class CrosstalkAnalyzer : DataAnalyzer, ISingleToneDataProperty
    {
        /// <summary>
        /// Keeps the finally running if native code raises a corrupted-state exception during
        /// release.
        /// </summary>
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
