/*
 * A SingleChannelWaveform that P9527CardControl accepts for continuous multi-tone output; its
 * dispose runs a private release step, then the base disposal in a finally so that it runs even if
 * that step throws.
 */
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace ManagedAudioLibrary
{
    public class MultiToneWaveform : SingleChannelWaveform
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
