/*
 * Contract for analog-input setup and reads: per-channel range, IEPE, pseudo-differential and
 * AC-coupling switches, one sample rate for the whole input side, and reads of one, two or all
 * channels into a caller's array. Bool parameters and results are marshalled as one-byte values.
 */
using System;
using System.Runtime.InteropServices;

namespace ManagedAudioLibrary
{
    public interface IAiConfiguration
    {
        void SetAiRange(UInt16 ch, double peak2peak);
        double GetAiRange(UInt16 ch);
        void SetAiIEPE(UInt16 ch, [MarshalAs(UnmanagedType.U1)] bool enable);
        [return: MarshalAs(UnmanagedType.U1)]
        bool GetAiIEPE(UInt16 ch);
        void SetAiPseudoDifferential(UInt16 ch, [MarshalAs(UnmanagedType.U1)] bool enable);
        [return: MarshalAs(UnmanagedType.U1)]
        bool GetAiPseudoDifferential(UInt16 ch);
        void SetAiAcCouple(UInt16 ch, [MarshalAs(UnmanagedType.U1)] bool enable);
        [return: MarshalAs(UnmanagedType.U1)]
        bool GetAiAcCouple(UInt16 ch);
        void SetAiSampleRate(double sampleRate);
        double GetAiSampleRate();
        void ReadDataOneChannel(UInt16 ch, double[] data, UInt32 lengthPerChannel);
        void ReadDataDualChannel(UInt16 ch0, UInt16 ch1, double[] data, UInt32 lengthPerChannel);
        void ReadDataAllChannel(double[] data, UInt32 lengthPerChannel);
    }
}
