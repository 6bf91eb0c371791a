/*
 * Estimates a power spectrum or power spectral density by the periodogram. SpectrumHelper first
 * computes the raw periodogram with its frequencies, ComputePSD then scales it for the chosen
 * range and mode, and the complex result is reduced to real values.
 */
using System.Numerics;

namespace ZendaRio.JY.DSP.Utility.Spectrum
{
    /// <summary>
    /// 谱估计
    /// </summary>
    public static class SpectralEstimation
    {
        /// <summary>
        /// 周期图法估计功率谱（密度）
        /// </summary>
        /// <param name="x">输入信号</param>
        /// <param name="sampleRate">采样率</param>
        /// <param name="window">窗函数系数，长度与x相同</param>
        /// <param name="nfft">DFT点数</param>
        /// <param name="freqRange">单边或双边</param>
        /// <param name="exportMode">功率谱或功率谱密度</param>
        /// <param name="reassigned">是否重排校准</param>
        /// <returns>功率谱（密度）和频率向量</returns>
        public static (double[] psd, double[] freqVector) Periodogram(double[] x, double sampleRate, double[] window, int nfft,
            FrequencyRange freqRange = FrequencyRange.OneSided, ExportMode exportMode = ExportMode.PowerSpectrumDensity, bool reassigned = false)
        {
            var periodogram = SpectrumHelper.ComputePeriodogram(x, null, window, nfft, sampleRate, freqRange, exportMode, reassigned);
            // The reassigned flag only picks which periodogram output is scaled. The frequency
            // vector F is used in either case.
            Complex[] sxx = reassigned ? periodogram.reassignedPxx : periodogram.Pxx;
            var (pxx, f) = SpectrumHelper.ComputePSD(sxx, periodogram.F, nfft, sampleRate, freqRange, exportMode);
            return (pxx.ComplexToReal(), f);
        }
    }
}
