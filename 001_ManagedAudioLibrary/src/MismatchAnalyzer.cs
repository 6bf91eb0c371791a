using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace ManagedAudioLibrary
{
    public class MismatchAnalyzer : DataAnalyzer, ISingleToneDataProperty
    {
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool bIsDisposing)
        {
            // With false this passes straight to the base, which releases nothing.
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
