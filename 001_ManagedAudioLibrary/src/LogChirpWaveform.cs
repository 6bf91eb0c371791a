/*
 * A SingleChannelWaveform whose dispose runs its own private release step in try and the base
 * disposal in finally, so the native object is still released if that step throws.
 */
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace ManagedAudioLibrary
{
    public class LogChirpWaveform : SingleChannelWaveform
    {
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
