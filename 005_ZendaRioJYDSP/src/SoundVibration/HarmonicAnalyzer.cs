using ZendaRio.JY.DSP.Fundamental;
using ZendaRio.JY.DSP.Measurements;
using System;

namespace ZendaRio.JY.DSP.SoundVibration
{
    /// <summary>
    /// Single-tone analysis built on HarmonicAnalysis. The dB results can be converted to linear
    /// ratios.
    /// </summary>
    public static class HarmonicAnalyzer
    {
        /// <summary>
        /// 单音量测试分析
        /// </summary>
        /// <param name="timewaveform"></param>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static ToneAnalysisResult ToneAnalysis(double[] timewaveform, double dt = 1.0, int highestHarmonic = 10, bool resultInDB = true)
        {
            var result = new ToneAnalysisResult();
            // The array holds DC, the fundamental and harmonics 2 … highestHarmonic, so it has
            // highestHarmonic + 1 entries.
            double[] componentsLevel = new double[highestHarmonic + 1];
            double detectedFundamentalFreq;
            var distortionResult = HarmonicAnalysis.FullHarmonicAnalysis(timewaveform, dt, out detectedFundamentalFreq, 
                                                                    ref componentsLevel, highestHarmonic);
            result.SINAD = distortionResult.SINAD;
            result.SNR = distortionResult.SNR;
            result.THD = distortionResult.THD;
            result.ENOB = distortionResult.ENOB;
            // SINAD in dB is turned into a power ratio. Its reciprocal is the THD+N power ratio,
            // for example 40 dB gives 1e-4, which is -40 dB.
            var sinad2 = Math.Pow(10, distortionResult.SINAD / 10.0);
            result.THDplusN = 10 * Math.Log10(1 / sinad2);
            // The noise floor per spectral line lies below the carrier by SNR plus the gain of
            // N/2 lines, 10·log10(N/2) dB (the amplitude factor sqrt(N/2)). Integer division
            // halves the length: 1001 samples give 500.
            result.NoiseFloor = result.SNR + 10 * Math.Log10((double)(timewaveform.Length / 2));
            if (!resultInDB)
            {
                result.SINAD = Math.Pow(10, result.SINAD / 20.0);
                result.SNR = Math.Pow(10, result.SNR / 20.0);
                result.THD = Math.Pow(10, result.THD / 20.0);
                result.THDplusN = Math.Pow(10, result.THDplusN / 20.0);
                result.NoiseFloor = Math.Pow(10, result.NoiseFloor / 20.0);
            }
            return result;
        }
        /// <summary>
        /// 单音量测试分析（THD分析）
        /// </summary>
        /// <param name="timewaveform"></param>
        /// <param name="dt"></param>
        /// <param name="detectedFundamentalFreq"></param>
        /// <param name="THD"></param>
        /// <param name="componentsLevel"></param>
        /// <param name="highestHarmonic"></param>
        public static void ToneAnalysis(double[] timewaveform, double dt, out double detectedFundamentalFreq, out double THD,
                                            ref double[] componentsLevel, int highestHarmonic = 10)
        {
            // Outputs are zeroed before the call because they are passed by ref into THDAnalysis.
            detectedFundamentalFreq = 0;
            THD = 0;
            HarmonicAnalysis.THDAnalysis(timewaveform, dt, ref detectedFundamentalFreq, ref THD, ref componentsLevel, highestHarmonic);
        }
    }

    public class ToneAnalysisResult
    {
        public double THD;
        public double THDplusN;
        public double SINAD;
        public double SNR;
        public double NoiseFloor;
        public double ENOB;

        public ToneAnalysisResult() { }
    }
}
