using System;

namespace ZendaRio.JY.DSP.Utility.Filter1D
{
    /// <summary>
    /// Classic FIR design from pass/stop edges, ripple and attenuation (the parameters of
    /// ClassicDesignFilterConfig): the order and Kaiser beta are estimated with FIRDesign.KaiseOrd
    /// and the taps are built with FIRDesign.Window.
    /// </summary>
    public class EasyClassicFilter
    {
        public enum FIRDesignMethod
        {
            KaiserWindow
        }

        /// <summary>Taps of the last design.</summary>
        public double[] _coef_b;

        /// <summary>Points of a frequency response of the design; stored for the caller, the design itself does not use it.</summary>
        public int FrequencyResponseAnalysisLength { get; set; }

        public EasyClassicFilter()
        {
            FrequencyResponseAnalysisLength = 1024;
        }

        /// <summary>
        /// Designs the taps into _coef_b. Lowpass uses (lowerPass, lowerStop), highpass
        /// (lowerStop, lowerPass); bandpass and bandstop use all four edges. passRipple is linear,
        /// stopAttenuationDB in dB; scale normalises the passband gain to 1.
        /// </summary>
        public void DesignFIRFilter(FIRDesignMethod method, FIRBandType bandType, double passRipple, double stopAttenuationDB,
            double sampleRate, double lowerPass, double lowerStop, double higherPass, double higherStop, bool scale)
        {
            double rs = Math.Pow(10, -stopAttenuationDB / 20);
            double[] frequency, amplitude, ripple;
            if (bandType == FIRBandType.Lowpass)
            {
                (frequency, amplitude, ripple) = (new[] { lowerPass, lowerStop }, new double[] { 1, 0 }, new[] { passRipple, rs });
            }
            else if (bandType == FIRBandType.Highpass)
            {
                (frequency, amplitude, ripple) = (new[] { lowerStop, lowerPass }, new double[] { 0, 1 }, new[] { rs, passRipple });
            }
            else if (bandType == FIRBandType.Bandpass)
            {
                (frequency, amplitude, ripple) = (new[] { lowerStop, lowerPass, higherPass, higherStop }, new double[] { 0, 1, 0 }, new[] { rs, passRipple, rs });
            }
            else
            {
                (frequency, amplitude, ripple) = (new[] { lowerPass, lowerStop, higherStop, higherPass }, new double[] { 1, 0, 1 }, new[] { passRipple, rs, passRipple });
            }

            // KaiseOrd returns the cutoffs normalised to Nyquist = 1, the default sample rate 2 of Window.
            (int n, double[] wn, double beta, FIRBandType type) = FIRDesign.KaiseOrd(frequency, amplitude, ripple, sampleRate);
            _coef_b = FIRDesign.Window(n, wn, WindowType.Kaiser, beta, type, scale);
        }
    }
}
