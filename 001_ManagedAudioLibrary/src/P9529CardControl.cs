/*
 * Wraps a card with eight analog inputs and no outputs; it implements IAiConfiguration only
 * through CardControl's forwarding members and keeps the card number on its device.
 */
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace ManagedAudioLibrary
{
    public class P9529CardControl : CardControl, IAiConfiguration
    {
        /// <summary>
        /// 8 analog input channels.
        /// </summary>
        public P9529CardControl() { device = new CardDevice(8, 0); }
        /// <summary>
        /// GetCardNumber returns whatever number was last set on the device, unchecked here.
        /// </summary>
        public override void SetCardNumber(ushort number) { device.CardNumber = number; }
        public override System.UInt16 GetCardNumber() { return device.CardNumber; }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool bIsDisposing)
        {
            if(bIsDisposing == false)
                base.Dispose(false);
            else
            {
                try { }
                finally { base.Dispose(true); }
            }
        }
    }
}
