/*
 * Base for the single-channel waveforms; disposal runs a private release step in try and
 * Waveform's deletion of the native object in finally, so the deletion happens even if that step
 * throws.
 */
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace ManagedAudioLibrary
{
    public class SingleChannelWaveform : Waveform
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
