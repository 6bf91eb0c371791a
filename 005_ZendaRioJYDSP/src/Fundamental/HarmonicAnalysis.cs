using ZendaRio.JY.DSP.Utility.Spectrum;
using System;

namespace ZendaRio.JY.DSP.Fundamental
{
    /// <summary>
    /// Single-tone harmonic analysis of a sampled waveform.
    /// </summary>
    public static class HarmonicAnalysis
    {
        /// <summary>
        /// Measures the fundamental, the component levels, THD, SINAD, SNR and ENOB.
        /// </summary>
        /// <param name="x">Waveform.</param>
        /// <param name="dt">Sample period in seconds.</param>
        /// <param name="fundamentalFrequency">Detected fundamental frequency in Hz.</param>
        /// <param name="componentsLevel">Amplitudes [DC, fundamental, harmonic 2 … highestHarmonic]; harmonics above Nyquist stay 0.</param>
        /// <param name="highestHarmonic">Highest harmonic number taken into account (the fundamental is 1).</param>
        public static HarmonicAnalysisResult FullHarmonicAnalysis(double[] x, double dt, out double fundamentalFrequency,
                                                                  ref double[] componentsLevel, int highestHarmonic)
        {
            double thd = 0;
            fundamentalFrequency = 0;
            THDAnalysis(x, dt, ref fundamentalFrequency, ref thd, ref componentsLevel, highestHarmonic);
            var result = new HarmonicAnalysisResult();
            result.THD = thd;
            result.SINAD = Distortion.SINAD(x, 1.0 / dt).SINAD;
            result.SNR = Distortion.SNR(x, 1.0 / dt, highestHarmonic).SNR;
            result.ENOB = (result.SINAD - 1.76) / 6.02;
            return result;
        }

        /// <summary>
        /// Measures the fundamental, the component levels (as in FullHarmonicAnalysis) and THD in dB.
        /// </summary>
        public static void THDAnalysis(double[] x, double dt, ref double fundamentalFrequency, ref double THD,
                                       ref double[] componentsLevel, int highestHarmonic)
        {
            var (fundamental, _, harmonics) = Distortion.HarmonicAnalyzer(x, 1.0 / dt, highestHarmonic);
            fundamentalFrequency = fundamental;
            if (componentsLevel == null || componentsLevel.Length != highestHarmonic + 1)
                componentsLevel = new double[highestHarmonic + 1];
            Array.Clear(componentsLevel, 0, componentsLevel.Length);
            Array.Copy(harmonics, componentsLevel, Math.Min(harmonics.Length, componentsLevel.Length));
            THD = Distortion.THD(x, 1.0 / dt, highestHarmonic).THD;
        }
    }

    /// <summary>
    /// Result of a full harmonic analysis. SINAD, SNR and THD are in dB, ENOB in bits.
    /// </summary>
    public class HarmonicAnalysisResult
    {
        public double SINAD;
        public double SNR;
        public double THD;
        public double ENOB;
    }
}
