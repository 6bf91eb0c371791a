/*
 * Base for the acquisition-card wrappers: it owns an optional native object pointer, deletes it
 * once on explicit Dispose, and implements the analog-input calls by forwarding each one unchanged
 * to the device that a subclass constructor assigns. Subclasses supply the card-number accessors
 * and choose the device's channel counts, and device must be set before any forwarding call is
 * made.
 */
using System;
using System.Runtime.InteropServices;

namespace ManagedAudioLibrary
{
    public abstract unsafe class CardControl : IUnmanagedHandler, IDisposable
    {
        /// <summary>
        /// Null until assigned and reset to null after deletion, so a repeated Dispose does not
        /// delete twice.
        /// </summary>
        protected void* nativeObject;
        /// <summary>
        /// The card's device (a stand-in, see stubs/), set by each subclass's constructor.
        /// </summary>
        private protected CardDevice device;

        #region 生命週期
        public CardControl() { nativeObject = null; }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Only an explicit Dispose, with bIsDisposing true, frees the native object; passing false
        /// releases nothing.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool bIsDisposing)
        {
            if (bIsDisposing)
                ReleaseUnmanagedResource();
        }
        private void ReleaseUnmanagedResource()
        {
            if (nativeObject != null)
            {
                NativeMethods.delete(nativeObject);
                nativeObject = null;
            }
        }
        #endregion

        #region IUnmanagedHandler
        /// <summary>
        /// Returns the raw pointer without handing over ownership: IntPtr.Zero before assignment or
        /// after Dispose, otherwise a pointer that must not be used once this object is disposed.
        /// </summary>
        public virtual IntPtr GetNativePtr()
        {
            return new IntPtr(nativeObject);
        }
        #endregion

        #region abstract methods
        public abstract void SetCardNumber(ushort number);
        public abstract UInt16 GetCardNumber();
        #endregion

        #region IAiConfiguration, forwarded to the device for the cards that declare it
        /// <summary>
        /// Each member below passes its arguments to device unchanged and returns its result, so
        /// channel checks and read behaviour come from the device rather than from this class.
        /// </summary>
        public void SetAiRange(UInt16 ch, double peak2peak) { device.SetAiRange(ch, peak2peak); }
        public double GetAiRange(UInt16 ch) { return device.GetAiRange(ch); }
        public void SetAiIEPE(UInt16 ch, [MarshalAs(UnmanagedType.U1)] bool enable) { device.SetAiIEPE(ch, enable); }
        [return: MarshalAs(UnmanagedType.U1)]
        public bool GetAiIEPE(UInt16 ch) { return device.GetAiIEPE(ch); }
        public void SetAiPseudoDifferential(UInt16 ch, [MarshalAs(UnmanagedType.U1)] bool enable) { device.SetAiPseudoDifferential(ch, enable); }
        [return: MarshalAs(UnmanagedType.U1)]
        public bool GetAiPseudoDifferential(UInt16 ch) { return device.GetAiPseudoDifferential(ch); }
        public void SetAiAcCouple(UInt16 ch, [MarshalAs(UnmanagedType.U1)] bool enable) { device.SetAiAcCouple(ch, enable); }
        [return: MarshalAs(UnmanagedType.U1)]
        public bool GetAiAcCouple(UInt16 ch) { return device.GetAiAcCouple(ch); }
        public void SetAiSampleRate(double sampleRate) { device.SetAiSampleRate(sampleRate); }
        public double GetAiSampleRate() { return device.GetAiSampleRate(); }
        public void ReadDataOneChannel(UInt16 ch, double[] data, UInt32 lengthPerChannel) { device.ReadDataOneChannel(ch, data, lengthPerChannel); }
        public void ReadDataDualChannel(UInt16 ch0, UInt16 ch1, double[] data, UInt32 lengthPerChannel) { device.ReadDataDualChannel(ch0, ch1, data, lengthPerChannel); }
        public void ReadDataAllChannel(double[] data, UInt32 lengthPerChannel) { device.ReadDataAllChannel(data, lengthPerChannel); }
        #endregion
    }
}
