/*
 * Computes spectral measures of a sampled real signal: a single tone's frequency, the power and
 * centroid frequency around a peak, band power in several units, mean and median frequency, 99%
 * occupied bandwidth and half-power bandwidth. Every method that takes raw samples, except
 * BunemanFrequency, windows them (Hamming or Kaiser) and calls SpectralEstimation.Periodogram with
 * an FFT length equal to the signal length. That yields PSD values and their frequency lines,
 * which are turned into per-line power by multiplying by each line's width. The median and
 * bandwidth methods build a cumulative power curve over line edges and look frequencies up on it
 * through SpectrumHelper. No state is shared, so calls are independent.
 */
using MathNet.Numerics.LinearAlgebra.Double;
using System;
using ZendaRio.JY.DSP.Utility.Filter1D.Transform;
using static System.Math;
using static System.Linq.Enumerable;

namespace ZendaRio.JY.DSP.Utility.Spectrum
{
    /// <summary>
    /// 频域特征提取
    /// </summary>
    public static class SpectralFeature
    {
        /// <summary>
        /// buneman频率估计
        /// </summary>
        /// <param name="x">输入信号</param>
        /// <param name="sampleRate">采样率Hz</param>
        /// <returns>信号频率估计值</returns>
        public static double BunemanFrequency(double[] x, double sampleRate)
        {
            if (x.Length == 0)
            {
                return double.NaN;
            }
            int n = x.Length;
            // Magnitudes of the full complex spectrum, one per bin 0..n-1; the upper half mirrors
            // the lower half for a real input.
            double[] Xtotal = Fourier.Forward(x).Absolute();
            // Neighbours kk-1 and kk+1 are read below, so the peak is sought between bin 0 and the
            // last bin (a DC offset is not the tone), and the input needs at least three samples.
            int kk = Xtotal.SubArray(1, n - 2).Max().Index + 1;//最大值位置
            //确定信号频率谱最大谱线得左右两侧谱线更大的一侧
            if (Xtotal[kk - 1] >= Xtotal[kk + 1])
            {
                kk -= 1;
            }
            // 返回正频率值
            double theta = PI / n;
            double fInterp = 0;
            // The magnitude ratio of the two bracketing bins gives the fractional offset. Example:
            // n = 8, kk = 2 and equal magnitudes give a ratio of 1, so atan(sin θ / (cos θ + 1)) =
            // θ/2 and the estimate is 2.5 bins.
            fInterp = (Atan(Sin(theta) / (Cos(theta) + Xtotal[kk] / Xtotal[kk + 1])) / theta) + kk;
            // A peak found in the mirrored upper half is folded back to the matching positive bin,
            // for example 5.5 becomes 8 - 5.5 = 2.5.
            fInterp = Min(fInterp, n - fInterp);
            // Converts bins to Hz. Continuing the example, 2.5 bins at 8 samples and 800 Hz is 250
            // Hz.
            return fInterp * sampleRate / x.Length;
        }

        /// <summary>
        /// 峰值功率频率优化
        /// </summary>
        /// <param name="spectrum">输入频谱数据</param>
        /// <param name="df">频率分辨率</param>
        /// <param name="peakFreq">输入峰值位置</param>
        /// <param name="span">频率优化范围</param>
        /// <param name="enbw">功率归一化系数</param>
        /// <returns>（峰值功率，峰值频率）</returns>
        public static (double peakPower, double peakFreq) PeakPowerFrequency(double[] spectrum, double df, double peakFreq = -1, int span = 7, double enbw = 1.0)
        {
            int firstK;
            // -1 is the sentinel for "no peak given". The strongest line is then used as the
            // centre.
            if (peakFreq == -1)
            {
                firstK = spectrum.Max().Index;
            }
            else
            {
                // The frequency is truncated to a bin index, so 10.9·df selects bin 10.
                firstK = (int)(peakFreq / df);
            }
            double[] xVector = new double[span];
            double[] yVector = new double[span];
            for (int i = 0; i < span; i++)
            {
                // The window runs from firstK - span/2 for span lines, which is firstK-3..firstK+3
                // for the default span of 7. It must fit inside the spectrum, because an index
                // outside the array throws.
                var k = i - (span / 2) + firstK;
                xVector[i] = spectrum[k];
                yVector[i] = xVector[i] * k;
            }
            // Dividing by enbw corrects the summed lines for the window's noise bandwidth.
            var peakPower = xVector.Sum() / enbw;
            // Power-weighted centroid of the bin indices. Example: values 1, 2 and 1 at bins 9, 10
            // and 11 give (9 + 20 + 11) / 4 = 10, that is 10·df. An all-zero window gives 0/0 =
            // NaN.
            peakFreq = yVector.Sum() / xVector.Sum() * df;
            return (peakPower, peakFreq);
        }

        /// <summary>
        /// 频带功率计算
        /// </summary>
        /// <param name="x">输入信号</param>
        /// <param name="sampleRate">采样率Hz</param>
        /// <param name="freqRange">频带范围Hz</param>
        /// <param name="units">输出单位</param>
        /// <param name="impedance">阻抗ohm</param>
        /// <returns>频带功率值</returns>
        public static double BandPower(double[] x, double sampleRate, double[] freqRange = null, PowerUnits units = PowerUnits.V2, double impedance = 50)
        {
            if (impedance <= 0)
            {
                throw new Exception("阻抗必须是正数");
            }
            if (freqRange == null)      //不输入频带时，使用原始信号计算功率
            {
                // With no band, the mean square of the samples is passed as a single unit-width
                // line so it is converted to the requested units with the given impedance.
                return BandPower(new double[] { x.Power(2.0).Average(), 0 }, new double[] { 0, 1 }, null, units, impedance);
            }
            else
            {
                if (freqRange.Length != 2)
                {
                    throw new Exception("频率范围必须包含两个元素");
                }
                if (freqRange[0] >= freqRange[1])
                {
                    throw new Exception("起始频率不能大于终止频率");
                }
                // The band is clipped to 0..Nyquist by writing into the caller's array, so the
                // caller sees the clipped values afterwards.
                freqRange[0] = Max(0, freqRange[0]);
                freqRange[1] = Min(sampleRate / 2, freqRange[1]);
                double[] window = Windows.Hamming(x.Length, false);
                var spectrum = SpectralEstimation.Periodogram(x, sampleRate, window, x.Length);
                double[] psd = spectrum.psd;
                double[] freqVector = spectrum.freqVector;
                return BandPower(psd, freqVector, freqRange, units, impedance);
            }
        }
        /// <summary>
        /// 频带功率计算
        /// </summary>
        /// <param name="psd">功率谱数据</param>
        /// <param name="f">功率谱频率数组</param>
        /// <param name="freqRange">频带范围</param>
        /// <param name="units">输出单位</param>
        /// <param name="impedance">阻抗ohm</param>
        /// <returns>频带功率值</returns>
        public static double BandPower(double[] psd, double[] f, double[] freqRange = null, PowerUnits units = PowerUnits.V2, double impedance = 50)
        {
            // Spacing between neighbouring lines, one entry shorter than f, used as each line's
            // integration width.
            double[] diffArray = f.Diff();
            int startIndex;
            int endIndex;
            double power;
            if (freqRange != null)
            {
                if (freqRange.Length != 2)
                {
                    throw new Exception("频率范围必须包含两个元素");
                }
                if (freqRange[0] >= freqRange[1])
                {
                    throw new Exception("起始频率不能大于终止频率");
                }
                //搜索不大于(小于)起始频率的最近谱线(PSD只包含非负谱线)
                startIndex = Array.FindLastIndex(f, (num) => (num <= freqRange[0]));
                if (startIndex == -1)
                {
                    startIndex = 0;
                }
                //搜索不小于终止频率的最近谱线
                endIndex = Array.FindIndex(f, (num) => (num >= freqRange[1]));
                if (endIndex == -1)
                {
                    endIndex = f.Length - 1;
                }
                double[] f0 = new double[] { 0 };
                // One zero is joined to the spacings so that there is a width entry for every line
                // index the loop may reach.
                diffArray = diffArray.BuildArray(f0);
            }
            else
            {
                //搜索并输出不大于起始频率的最近谱线(PSD只包含非负谱线)
                startIndex = Array.FindLastIndex(f, (num) => (num <= f[0]));
                //搜索并输出不小于终止频率的最近谱线
                endIndex = Array.FindIndex(f, (num) => (num >= f.Last()));
                // Mean spacing, for example 4 Hz / 4 = 1 Hz for five lines from 0 to 4 Hz. It
                // fills the missing width, joined in a different order depending on whether the
                // first line sits at 0 Hz.
                double df = (f.Last() - f[0]) / (f.Length - 1);
                if (f[0] != 0)
                {
                    double[] dfs = new double[] { df };
                    diffArray = dfs.BuildArray(diffArray);
                }
                else
                {
                    double[] dfs = new double[] { df };
                    diffArray = diffArray.BuildArray(dfs);
                }
            }
            power = 0;
            // Rectangle-rule integral of PSD × width over the chosen lines, giving power in V².
            // For the unbanded call from the sample overload, the second line's PSD is 0, so only
            // the mean square counts.
            for (int i = startIndex; i <= endIndex; i++)
            {
                power += diffArray[i] * psd[i];
            }
            // V2, and any unit not listed below, returns the V² sum unchanged.
            if (units == PowerUnits.V)
            {
                power = Sqrt(power);
            }
            else if (units == PowerUnits.W)
            {
                power /= impedance;
            }
            else if (units == PowerUnits.dbm)
            {
                // Example: 1 V² into 50 Ω is 0.02 W, which is 10·log10(20) ≈ 13.01 dBm.
                power = 10 * Log10(power / impedance * 1e3);
            }
            else if (units == PowerUnits.dbW)
            {
                power = 10 * Log10(power / impedance);
            }
            else if (units == PowerUnits.dbV)
            {
                power = 10 * Log10(power);
            }
            else if (units == PowerUnits.dbmV)
            {
                // (1 mV)² = 1e-6 V², so scaling by 1e6 expresses the power relative to 1 mV, and
                // 1e12 does the same for 1 µV.
                power = 10 * Log10(power * 1e6);
            }
            else if (units == PowerUnits.dBuV)
            {
                power = 10 * Log10(power * 1e12);
            }
            return power;
        }
        /// <summary>
        /// 计算平均频率
        /// </summary>
        /// <param name="x">输入数据</param>
        /// <param name="sampleRate">采样率</param>
        /// <param name="frequencyRange">计算功率的频率带</param>
        /// <returns>平均频率（Hz），功率（V2）</returns>
        public static (double meanFreq, double power) MeanFreq(double[] x, double sampleRate = double.NaN, double[] frequencyRange = null)
        {
            if (x.Length == 0)
            {
                throw new Exception("输入信号不能为空");
            }
            // A NaN sample rate passes this test, because comparisons with NaN are false. It is
            // then replaced by 2π, which gives frequencies in radians per sample.
            if (sampleRate <= 0)
            {
                throw new Exception("采样率必须大于0");
            }
            if (double.IsNaN(sampleRate))
            {
                sampleRate = 2 * PI;
            }
            double[] window = Windows.Kaiser(x.Length);//生成凯撒窗
            var spectrum = SpectralEstimation.Periodogram(x, sampleRate, window, x.Length);//进行周期图法计算频谱数据得到功率、频率数组
            double[] psd = spectrum.psd;
            double[] freqVector = spectrum.freqVector;
            if (frequencyRange != null)
            {
                if (frequencyRange.Length != 2)
                {
                    throw new Exception("频带数组长度必须为2");
                }
                if (frequencyRange[0] >= frequencyRange[1])
                {
                    throw new Exception("频带数组必须单调递增");
                }
                // Both edges must lie within the first and last lines, and may equal them.
                if (frequencyRange[0] < freqVector[0] || frequencyRange[1] > freqVector.Last())
                {
                    throw new Exception("频带范围超出边界");
                }
            }
            else
            {
                frequencyRange = new double[] { freqVector[0], freqVector.Last() };
            }
            double[] freqWidth = SpectrumHelper.SpectralFreqWidth(freqVector);
            // Converts PSD in place into power per line. The psd array is used as line power from
            // here on.
            ArrayUtility.Multiply(ref psd, freqWidth);
            var index = new System.Collections.Generic.List<int>();
            for (int i = 0; i < freqVector.Length; i++) 
            {
                // Both band edges are inclusive. If no line falls in the band, power is 0 and the
                // mean frequency is NaN.
                if (freqVector[i] >= frequencyRange[0] && freqVector[i] <= frequencyRange[1])
                {
                    index.Add(i);
                }
            }
            double power = psd.SubArray(index.ToArray()).Sum();
            // Power-weighted mean of the line frequencies. Example: 1 at 10 Hz and 3 at 20 Hz give
            // (10 + 60) / 4 = 17.5 Hz.
            return ((psd.SubArray(index.ToArray()).Multiply(freqVector.SubArray(index.ToArray()))).Sum() / power, power);
        }

        /// <summary>
        /// 计算信号中位数频率
        /// </summary>
        /// <param name="x">输入信号</param>
        /// <param name="sampleRate">采样率Hz</param>
        /// <returns>中位数频率</returns>
        public static double MedianFreq(double[] x, double sampleRate)
        {
            if (x.Length == 0)
            {
                throw new Exception("输入信号不能为空");
            }
            if (sampleRate <= 0)
            {
                throw new Exception("采样率必须大于0");
            }
            double[] window = Windows.Kaiser(x.Length);//生成凯撒窗
            var spectrum = SpectralEstimation.Periodogram(x, sampleRate, window, x.Length);
            double[] psd = spectrum.psd;
            double[] freqVector = spectrum.freqVector;
            double[] freqWidth = SpectrumHelper.SpectralFreqWidth(freqVector);
            double[] psdPower = psd.Zip(freqWidth, (a, b) => a * b).ToArray();
            double[] powerCum = new double[psdPower.Length + 1];
            // powerCum[0] stays 0 and powerCum[i] is the power of the first i lines, so the array
            // has one entry per line edge.
            Array.Copy(psdPower.CumSum(reverse: false), 0, powerCum, 1, psdPower.Length);

            double[] f = new double[freqVector.Length + 1];
            // Edges are the first line, the midpoints between lines, and the last line. Lines at
            // 0, 1 and 2 Hz give edges 0, 0.5, 1.5 and 2, so line i spans f[i]..f[i+1], matching
            // powerCum.
            f[0] = freqVector[0];
            f[f.Length - 1] = freqVector.Last();
            for (int i = 1; i < f.Length - 1; i++)
            {
                f[i] = (freqVector[i - 1] + freqVector[i]) / 2;
            }
            double lowerPoint = SpectrumHelper.InterpPower(powerCum, f, freqVector[0]);
            double upperPoint = SpectrumHelper.InterpPower(powerCum, f, freqVector.Last());
            // The median is the frequency where the cumulative power reaches halfway between its
            // values at the first and last line.
            return SpectrumHelper.InterpFreq(powerCum, f, (lowerPoint + upperPoint) / 2);
        }
        /// <summary>
        /// 计算信号所占的频带宽度
        /// </summary>
        /// <param name="x">输入信号数据</param>
        /// <param name="sampleRate">采样率Hz</param>
        public static (double fBW, double leftBW, double rightBW, double power) OccupiedBandwidth(double[] x, double sampleRate)
        {
            if (x.Length == 0)
            {
                throw new Exception("输入信号不能为空");
            }
            if (sampleRate <= 0)
            {
                throw new Exception("采样率必须大于0");
            }
            double[] window = Windows.Kaiser(x.Length);//生成凯撒窗
            var spectrum = SpectralEstimation.Periodogram(x, sampleRate, window, x.Length);
            double[] psd = spectrum.psd;
            double[] freqVector = spectrum.freqVector;
            // Percentage of total power the occupied band must hold. The remaining 1% is split
            // equally between the two tails.
            double occRatio = 99;
            double[] freqWidth = SpectrumHelper.SpectralFreqWidth(freqVector);
            double[] psdPower = psd.Zip(freqWidth, (a, b) => a * b).ToArray();
            double[] powerCum = new double[psdPower.Length + 1];
            //迭代积分
            Array.Copy(psdPower.CumSum(reverse: false), 0, powerCum, 1, psdPower.Length);
            double[] f = new double[freqVector.Length + 1];
            f[0] = freqVector[0];
            f[f.Length - 1] = freqVector.Last();
            //补足端点频率
            for (int i = 1; i < f.Length - 1; i++)
            {
                f[i] = (freqVector[i - 1] + freqVector[i]) / 2;
            }
            //频谱全功率计算
            double lowerPoint = SpectrumHelper.InterpPower(powerCum, f, freqVector[0]);
            double totalPower = SpectrumHelper.InterpPower(powerCum, f, freqVector.Last()) - lowerPoint;
            // (100 - 99) / 200 = 0.005 and (100 + 99) / 200 = 0.995. With a total of 200, the
            // edges sit where the cumulative power reaches lowerPoint + 1 and lowerPoint + 199.
            double leftBW = SpectrumHelper.InterpFreq(powerCum, f, lowerPoint + (100 - occRatio) / 200 * totalPower);
            double rightBW = SpectrumHelper.InterpFreq(powerCum, f, lowerPoint + (100 + occRatio) / 200 * totalPower);
            double fBW = rightBW - leftBW;
            double power = occRatio / 100 * totalPower;
            return (fBW, leftBW, rightBW, power);
        }
        /// <summary>
        /// 计算信号功率带宽
        /// </summary>
        /// <param name="x">输入信号数据</param>
        /// <param name="sampleRate">采样率Hz</param>
        public static (double fBW, double leftBW, double rightBW, double power) PowerBandwidth(double[] x, double sampleRate)
        {
            if (x.Length == 0)
            {
                throw new Exception("输入信号不能为空");
            }
            if (sampleRate <= 0)
            {
                throw new Exception("采样率必须大于0");
            }
            double[] window = Windows.Kaiser(x.Length);
            var spectrum = SpectralEstimation.Periodogram(x, sampleRate, window, x.Length);
            double[] psd = spectrum.psd;
            double[] freqVector = spectrum.freqVector;
            bool lenEven = (x.Length % 2 == 0);
            // ≈ -3.01 dB, so the reference level below is half the peak PSD.
            double bwPoint = 10 * Log10(0.5);
            double[] freqWidth = SpectrumHelper.SpectralFreqWidth(freqVector);
            // Line powers are taken before the end lines are doubled, so the doubling affects only
            // the threshold search and not the integrated band power.
            double[] psdPower = psd.Zip(freqWidth, (a, b) => a * b).ToArray();
            //补足负频率
            if (freqVector[0] == 0)
            {
                psd[0] *= 2;
            }
            // For an even length the last line is the Nyquist line. Like the 0 Hz line, it is
            // doubled before the peak is compared against the others.
            if (lenEven)
            {
                psd[psd.Length - 1] *= 2;
            }
            var (refPSD, maxIdx) = psd.Max();//最大功率与位置
            refPSD *= Pow(10, bwPoint / 10);//功率等级

            double[] powerCum = new double[psdPower.Length + 1];
            Array.Copy(psdPower.CumSum(reverse: false), 0, powerCum, 1, psdPower.Length);
            double[] f = new double[freqVector.Length + 1];
            f[0] = freqVector[0];
            f[f.Length - 1] = freqVector.Last();
            for (int i = 1; i < f.Length - 1; i++)
            {//端点频率
                f[i] = (freqVector[i - 1] + freqVector[i]) / 2;
            }

            // The left search covers only the lines before the peak, and the match nearest the
            // peak is kept.
            int idx = Array.FindLastIndex(psd.SubArray(0, maxIdx), (num) => (num <= refPSD));//左边界搜索索引
            // The right search starts at the peak itself. Its index is shifted back to full-array
            // positions only when a match exists. An all-zero spectrum matches at the peak and
            // yields NaN below.
            int idx2 = Array.FindIndex(psd.SubArray(maxIdx, psd.Length - maxIdx), (num) => (num <= refPSD));//右边界搜索索引
            if (idx2 != -1)
            {
                idx2 += maxIdx;
            }

            double leftBW, rightBW;
            //左边界插值
            if (idx == -1)
            {
                // No line below the half-power level on the left means the band reaches the first
                // line.
                leftBW = freqVector[0];
            }
            else if (idx == maxIdx)
            {
                leftBW = double.NaN;
            }
            else
            {
                // Linear interpolation in log power between the crossing line and its neighbour
                // toward the peak. Example: 0.25 at 10 Hz, 1 at 11 Hz and a reference of 0.5 give
                // 10 + 0.30103 / 0.60206 = 10.5 Hz.
                leftBW = freqVector[idx] + (freqVector[idx + 1] - freqVector[idx]) * (Log10(refPSD) - Log10(psd[idx])) / (Log10(psd[idx + 1]) - Log10(psd[idx]));
            }
            //右边界插值
            if (idx2 == -1)
            {
                rightBW = freqVector.Last();
            }
            else if (idx2 == maxIdx)
            {
                rightBW = double.NaN;
            }
            else
            {
                // Same log-power interpolation on the right side, stepping back toward the peak
                // from the first line at or below the reference.
                rightBW = freqVector[idx2] + (freqVector[idx2 - 1] - freqVector[idx2]) * (Log10(refPSD) - Log10(psd[idx2])) / (Log10(psd[idx2 - 1]) - Log10(psd[idx2]));
            }
            double lowerPoint = SpectrumHelper.InterpPower(powerCum, f, leftBW);
            // Power between the two half-power edges, read from the cumulative curve built from
            // the undoubled line powers.
            double bandPower = SpectrumHelper.InterpPower(powerCum, f, rightBW) - lowerPoint;
            return (rightBW - leftBW, leftBW, rightBW, bandPower);
        }
    }
}
