/*
 * Measures one sine tone from a Hann-windowed spectrum. FFTWithHanning gives the windowed DFT,
 * either two-sided or one-sided and optionally amplitude-scaled. ExtractSingleToneFromHanSpectrum
 * expects the one-sided, scaled form: it finds the largest bin in a search range and interpolates
 * toward its larger neighbour to refine the frequency, amplitude and phase.
 */
using System;
using System.Linq;
using System.Numerics;
using ZendaRio.JY.DSP.Utility.Filter1D.Transform;

namespace ZendaRio.JY.DSP.Utility.Spectrum
{
    /// <summary>
    /// 单音信号检测（汉宁窗频谱插值）
    /// </summary>
    public static class SingleTone
    {
        /// <summary>
        /// 加汉宁窗的FFT
        /// </summary>
        /// <param name="x">输入信号</param>
        /// <param name="oneSided">true时只返回0..N/2的单边谱（非直流、非奈奎斯特谱线乘2）</param>
        /// <param name="amplitudeCorrected">true时除以窗系数和，使谱线幅值等于正弦幅值</param>
        /// <returns>频谱</returns>
        public static Complex[] FFTWithHanning(double[] x, bool oneSided, bool amplitudeCorrected)
        {
            int n = x.Length;
            var window = Windows.Hann(n);
            var spectrum = Fourier.Forward(ArrayUtility.Multiply(x, window));
            // For a sine of amplitude A exactly on bin k, away from DC and Nyquist, |X[k]| is
            // about A·Σw/2, so doubling and dividing by Σw returns about A.
            double scale = amplitudeCorrected ? 1.0 / window.Sum() : 1.0;
            int length = oneSided ? n / 2 + 1 : n;
            var result = new Complex[length];
            for (int k = 0; k < length; k++)
            {
                // DC and, for an even n, the Nyquist bin have no mirror and are not doubled. With
                // n = 8, bins 0 and 4 stay single and bins 1 to 3 are doubled; with n = 7, only
                // bin 0 stays single.
                bool single = !oneSided || k == 0 || 2 * k == n;
                result[k] = spectrum[k] * (single ? scale : 2 * scale);
            }
            return result;
        }

        /// <summary>
        /// 从汉宁窗单边幅值谱中提取单音的频率、幅值和相位（相对正弦，单位度）
        /// </summary>
        /// <param name="spectrum">FFTWithHanning(x, true, true)的结果</param>
        /// <param name="sampleRate">采样率</param>
        /// <param name="samples">时域点数N</param>
        /// <param name="approxFreq">大致频率，NaN时搜索全部谱线（不含直流）</param>
        /// <param name="freqWidth">搜索半宽（Hz）</param>
        public static (double Frequency, double Amplitude, double Phase) ExtractSingleToneFromHanSpectrum(Complex[] spectrum, double sampleRate, int samples,
            double approxFreq, double freqWidth)
        {
            double df = sampleRate / samples;
            int first = 1, last = spectrum.Length - 1;
            if (!double.IsNaN(approxFreq))
            {
                // With a sample rate of 1000, 1000 samples, approxFreq 50 and freqWidth 5, df is 1
                // and bins 45 to 55 are searched. Clamping first to last keeps a range beyond the
                // spectrum down to a single bin. Without approxFreq, DC is excluded.
                first = Math.Max(0, (int)Math.Floor((approxFreq - freqWidth) / df));
                last = Math.Min(spectrum.Length - 1, (int)Math.Ceiling((approxFreq + freqWidth) / df));
                first = Math.Min(first, last);
            }
            int k = first;
            for (int i = first + 1; i <= last; i++)
            {
                if (spectrum[i].Magnitude > spectrum[k].Magnitude)
                {
                    k = i;
                }
            }
            double peak = spectrum[k].Magnitude;
            double left = k > 0 ? spectrum[k - 1].Magnitude : 0;
            double right = k < spectrum.Length - 1 ? spectrum[k + 1].Magnitude : 0;
            // 汉宁窗主瓣相邻两谱线幅值比 r = (1+d)/(2-d)，d为偏离谱线k的分数
            double d = 0;
            if (peak > 0)
            {
                // Inverting r = (1+d)/(2-d) gives d = (2r-1)/(r+1), signed toward the larger
                // neighbour. r = 0.5 gives d = 0, and r = 1 gives d = 0.5.
                double r = Math.Max(left, right) / peak;
                d = (2 * r - 1) / (r + 1) * (right >= left ? 1 : -1);
            }
            // The Hann main-lobe gain at offset d is sinc(d)/(1-d²). At d = 0.5 it is about 0.849,
            // so the peak is divided by that to recover the amplitude.
            double gain = d == 0 ? 1 : Math.Sin(Math.PI * d) / (Math.PI * d) / (1 - d * d);
            // The phase is corrected for the bin offset over the N-1 sample span, and 90° is added
            // to report it relative to a sine. The result is not wrapped into ±180°.
            double phase = spectrum[k].Phase - Math.PI * d * (samples - 1) / samples;
            return ((k + d) * df, peak / gain, phase * 180 / Math.PI + 90);
        }
    }
}
