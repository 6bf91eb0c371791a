using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace ManagedAudioLibrary
{
    /// <summary>
    /// Implements both IAoConfiguration and IAiConfiguration over the one native object that
    /// CardControl deletes.
    /// </summary>
    public class P9527CardControl : CardControl, IAoConfiguration, IAiConfiguration
    {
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
