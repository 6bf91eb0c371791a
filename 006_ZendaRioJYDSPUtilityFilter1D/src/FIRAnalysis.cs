using ZendaRio.JY.DSP.Utility.Filter1D;
using ZendaRio.JY.DSP.Utility.Filter1D.Transform;
using System.Linq;

namespace ZendaRio.JY.DSP.Utility.Filter1D
{
    /// <summary>
    /// FIR analysis entry points. Each call passes a denominator of {1} to the matching IIRAnalysis
    /// routine, since an FIR filter has no feedback terms.
    /// </summary>
    public static class FIRAnalysis
    {
        /// <summary>
        /// Computes the complex frequency response of a digital FIR filter given the specified frequencies.
        /// </summary>
        /// <param name="b">Numerator coefficients of the filter (FIR coefficients).</param>
        /// <param name="f">the frequency response is computed at each frequency in f .</param>
        /// <param name="sampleRate">Specifies the sample rate. The default value is 2.</param>
        /// <returns>frequency response .</returns>
        public static System.Numerics.Complex[] FrequencyResponse(double[] b, double[] f, double sampleRate = 2.0)
        {
            // The single-element denominator {1} turns the IIR transfer function b/a into the FIR
            // polynomial b.
            return IIRAnalysis.FrequencyResponse(b, new double[] { 1 }, f, sampleRate);
        }
        /// <summary>
        /// Returns the complex frequency response and n frequencies at which the response was computed.
        /// </summary>
        /// <param name="n">the number of frequencies at which h was computed.</param>
        /// <param name="whole">whole = false the frequency response is computed at n points equally spaced frequencies in the Nyquist interval, [0, pi).
        /// If whole = true, the frequency response is computed at n points over the whole interval, [0, 2*pi)*sampleRate/(2*pi)</param>
        /// <returns>frequency response and frequency points.</returns>
        public static (System.Numerics.Complex[] frequencyResponse, double[] frequencyPoints) FrequencyResponse(double[] b, double sampleRate = 2.0, int n = 512, bool whole = false)
        {
            return IIRAnalysis.FrequencyResponse(b, new double[] { 1 }, sampleRate, n, whole);
        }
        /// <summary>
        /// Returns the group delay response w of a digital FIR filter computed at 512 frequencies equally spaced around the upper half of the unit circle.
        /// </summary>
        /// <param name="b">Numerator coefficients of the filter (FIR coefficients).</param>
        /// <param name="sampleRate">Specifies the sample rate. The default value is 2.</param>
        /// <param name="n">the number of frequencies at which w was computed.</param>
        /// <param name="whole">whole = false the group delay response is computed at n points equally spaced frequencies in the Nyquist interval, [0, pi).
        /// If whole = true, the group delay response is computed at n points over the whole interval, [0, 2*pi)*sampleRate/(2*pi)</param>
        /// <returns>frequency points (w) and group delay .</returns>
        public static (double[] frequencyPoints, double[] groupDelay) GroupDelay(double[] b, double sampleRate = 2.0, int n = 512, bool whole = false)
        {
            var (groupDelay, frequencyPoints) = IIRAnalysis.GroupDelay(b, new double[] { 1 }, sampleRate, n, whole);
            return (frequencyPoints, groupDelay);
        }
        /// <summary>
        /// Computes bode the magnitude response response h in decibels from complex frequency response and radian frequency vector of a nomalized digital FIR filter.
        /// </summary>
        /// <param name="b">Numerator coefficients of the filter (FIR coefficients).</param>
        /// <param name="sampleRate">Specifies the sample rate. The default value is 2.</param>
        /// <param name="n">the number of frequencies at which w was computed.</param>
        /// <returns>the magnitude response (m), phase response (p), and the angular frequency vector (w) .</returns>
        public static (double[] m, double[] p, double[] w) Bode(double[] b, double sampleRate = 2.0, int n = 512)
        {
            return IIRAnalysis.Bode(b, new double[] { 1 }, sampleRate, n);
        }
        /// <summary>
        /// Computes the radian frequency vector w and phase response p, of a digital FIR filter given its numerator coefficients .
        /// </summary>
        /// <param name="b">Numerator coefficients of the FIR filter (FIR coefficients).</param>
        /// <param name="sampleRate">Specifies the sample rate. The default value is 2.</param>
        /// <param name="n">the number of frequencies at which w was computed.</param>
        /// <param name="whole">whole = false the phase response is computed at n points equally spaced frequencies in the Nyquist interval, [0, pi).
        /// If whole = true, the phase response is computed at n points over the whole interval, [0, 2*pi)*sampleRate/(2*pi).</param>
        /// <returns>outs.phase: the phase of the system given by the coefficients in the vectors num and denom expressed in radians.
        /// outs.w: the frequency points at which phase response is computed.</returns>
        public static (double[] phase, double[] w) PhaseResponse(double[] b, double sampleRate = 2.0, int n = 512, bool whole = false)
        {
            return IIRAnalysis.PhaseResponse(b, new double[] { 1 }, sampleRate, n, whole);
        }
        /// <summary>
        /// Zero-phase response of a system.
        /// </summary>
        /// <param name="b">Numerator coefficients of the filter (FIR coefficients).</param>
        /// <param name="sampleRate">Specifies the sample rate. The default value is 2.</param>
        /// <param name="n">the number of frequencies at which w was computed.</param>
        /// <param name="whole">whole = false the frequency response is computed at n points equally spaced frequencies in the Nyquist interval, [0, pi).
        /// If whole = true, the frequency response is computed at n points over the whole interval, [0, 2*pi)*sampleRate/(2*pi)</param>
        /// <returns>the zero-phase response (zp), phase response prior to zero-padding (p), and the frequency vector (w).</returns>
        public static (double[] zp, double[] p, double[] w) ZeroPhaseResponse(double[] b, double sampleRate = 2.0, int n = 512, bool whole = false)
        {
            var (zp, w, p) = IIRAnalysis.ZeroPhaseResponse(b, new double[] { 1 }, sampleRate, n, whole);
            return (zp, p, w);
        }
        /// <summary>
        /// Computes the time response of a digital FIR filter given its numerator and denominator coefficients in vectors b and a, respectively.
        /// </summary>
        /// <param name="b">Numerator coefficients of the filter (FIR coefficients).</param>
        /// <param name="sampleRate">Specifies the sample rate. The default value is 2.</param>
        /// <param name="n">The number of samples to use for calculation. The default value is 512.</param>
        /// <returns>the output signal (h) and the sample times (t).</returns>
        public static (double[] h, double[] t) ImpulseResponse(double[] b, double sampleRate = 2.0, double n = double.NaN)
        {
            return IIRAnalysis.ImpulseResponse(b, new double[] { 1 }, sampleRate, n);
        }
        /// <summary>
        /// Compute the step response outs of a digital FIR filter given the numerator and denominator polynomial coefficients in vectors b and a, respectively.
        /// </summary>
        /// <param name="b">Numerator coefficients of the filter (FIR coefficients).</param>
        /// <param name="sampleRate">Specifies the sample rate. The default value is 2.</param>
        /// <returns>step response outs and the corresponding sample times (t).</returns>
        public static (double[] outs, double[] t) StepResponse(double[] b, double sampleRate = 2.0)
        {
            return IIRAnalysis.StepResponse(b, new double[] { 1 }, sampleRate);
        }
    }
}
