/*
 * Wraps a card with two analog inputs and two analog outputs: on top of CardControl's forwarded
 * input members it implements IAoConfiguration. Every output member, from range and
 * pseudo-differential settings through block writes to continuous single, dual and multi-tone
 * generation, forwards its arguments unchanged to the device built in the constructor and returns
 * its result, so limits and timing come from the device. The card number is also kept on that
 * device.
 */
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace ManagedAudioLibrary
{
    public class P9527CardControl : CardControl, IAoConfiguration, IAiConfiguration
    {
        /// <summary>
        /// 2 analog input and 2 analog output channels.
        /// </summary>
        public P9527CardControl() { device = new CardDevice(2, 2); }
        /// <summary>
        /// Set and get share device.CardNumber, so GetCardNumber returns the last number set; no
        /// range check is made here.
        /// </summary>
        public override void SetCardNumber(ushort number) { device.CardNumber = number; }
        public override System.UInt16 GetCardNumber() { return device.CardNumber; }

        #region IAoConfiguration
        /// <summary>
        /// Range and pseudo-differential mode are set per output channel, while the update rate
        /// below is one value for all output channels.
        /// </summary>
        public void SetAoRange(ushort ch, double peak2peak) { device.SetAoRange(ch, peak2peak); }
        public double GetAoRange(ushort ch) { return device.GetAoRange(ch); }
        public void SetAoPseudoDifferential(ushort ch, [MarshalAs(UnmanagedType.U1)] bool enable) { device.SetAoPseudoDifferential(ch, enable); }
        [return: MarshalAs(UnmanagedType.U1)]
        public bool GetAoPseudoDifferential(ushort ch) { return device.GetAoPseudoDifferential(ch); }
        public void SetAoUpdateRate(double sampleRate) { device.SetAoUpdateRate(sampleRate); }
        public double GetAoUpdateRate() { return device.GetAoUpdateRate(); }
        /// <summary>
        /// The One, Dual and All variants choose which output channels a single data array feeds;
        /// lengthPerChannel is passed through as the caller gives it.
        /// </summary>
        public void WriteDataOneChannel(ushort ch, double[] data, uint lengthPerChannel) { device.WriteDataOneChannel(ch, data, lengthPerChannel); }
        public void WriteDataDualChannel(ushort ch0, ushort ch1, double[] data, uint lengthPerChannel) { device.WriteDataDualChannel(ch0, ch1, data, lengthPerChannel); }
        public void WriteDataAllChannel(double[] data, uint lengthPerChannel) { device.WriteDataAllChannel(data, lengthPerChannel); }
        /// <summary>
        /// Continuous writes take tone parameters rather than a sample array and leave producing
        /// the samples to the device.
        /// </summary>
        public void WriteContinuousSingleToneOneChannel(ushort ch, double frequency, double amplitude) { device.WriteContinuousSingleToneOneChannel(ch, frequency, amplitude); }
        public void WriteContinuousSingleToneDualChannel(ushort ch0, ushort ch1, double frequency, double amplitude) { device.WriteContinuousSingleToneDualChannel(ch0, ch1, frequency, amplitude); }
        public void WriteContinuousSingleToneAllChannel(double frequency, double amplitude) { device.WriteContinuousSingleToneAllChannel(frequency, amplitude); }
        public void WriteContinuousDualToneOneChannel(ushort ch, double frequency1, double frequency2, double amplitude1, double ampRatioF1toF2) { device.WriteContinuousDualToneOneChannel(ch, frequency1, frequency2, amplitude1, ampRatioF1toF2); }
        public void WriteContinuousDualToneDualChannel(ushort ch0, ushort ch1, double frequency1, double frequency2, double amplitude1, double ampRatioF1toF2) { device.WriteContinuousDualToneDualChannel(ch0, ch1, frequency1, frequency2, amplitude1, ampRatioF1toF2); }
        public void WriteContinuousDualToneAllChannel(double frequency1, double frequency2, double amplitude1, double ampRatioF1toF2) { device.WriteContinuousDualToneAllChannel(frequency1, frequency2, amplitude1, ampRatioF1toF2); }
        /// <summary>
        /// Multi-tone output takes the caller's MultiToneWaveform instance rather than frequency
        /// values.
        /// </summary>
        public void WriteContinuousMultiToneOneChannel(ushort ch, MultiToneWaveform waveform) { device.WriteContinuousMultiToneOneChannel(ch, waveform); }
        public void WriteContinuousMultiToneDualChannel(ushort ch0, ushort ch1, MultiToneWaveform waveform) { device.WriteContinuousMultiToneDualChannel(ch0, ch1, waveform); }
        public void WriteContinuousMultiToneAllChannel(MultiToneWaveform waveform) { device.WriteContinuousMultiToneAllChannel(waveform); }
        public void StopContinuousOutput() { device.StopContinuousOutput(); }
        #endregion

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool bIsDisposing)
        {
            if (bIsDisposing == false)
                base.Dispose(false);
            else
            {
                // Nothing card-specific is released: base.Dispose(true) in the finally frees
                // CardControl's native object, and the device field is not disposed here.
                try { }
                finally { base.Dispose(true); }
            }
        }
    }
}
