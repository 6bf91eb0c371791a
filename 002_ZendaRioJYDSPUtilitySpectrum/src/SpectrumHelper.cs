/*
 * Computes spectral estimates for real and complex signals, given as single vectors or as matrices
 * whose columns are channels. It covers windowed-DFT periodograms and cross periodograms with
 * optional frequency reassignment, segment-combined spectra, one-sided folding with density
 * scaling, DC-centred reordering, frequency grids, Welch parameter defaults, DFTs at chosen
 * frequencies, and interpolation on cumulative power curves. The segment path starts in
 * LocalComputeSpectra, which slices 1-based inclusive start/stop ranges and hands each slice to
 * ComputePeriodogram, itself built on ComputeDFT and PSDFreqVec. It then combines the slices by
 * average, max or min and passes the whole-range result to ComputePSD for folding and scaling.
 * With reassigned set, ComputePeriodogram also routes its spectrum through ReassignPeriodogram.
 * The class keeps no state between calls, but ComputePSD's matrix overload and both CenterPSD
 * overloads can write into the arrays they are given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using MathNet.Numerics;
using ZendaRio.JY.DSP.Utility.Filter1D.Transform;

namespace ZendaRio.JY.DSP.Utility.Spectrum
{
    /// <summary>
    /// 谱分析的工具类，包含对各类谱密度的计算函数
    /// </summary>
    internal static class SpectrumHelper
    {
        #region 周期图（Periodogram）

        /// <summary>
        /// 计算信号x，y的周期图
        /// </summary>
        /// <param name="x">输入信号1</param>
        /// <param name="y">输入信号2</param>
        /// <param name="window">窗函数</param>
        /// <param name="nfft">DFT点数</param>
        /// <param name="sampleRate">采样率</param>
        /// <param name="freqRange">频率输出范围类型</param>
        /// <param name="exportMode">功率类型</param>
        /// <param name="reassigned">是否频率校准</param>
        /// <returns>周期图X，频率向量F，和重排法校准后的周期图PXX，校准后的频率向量Fcorr</returns>
        internal static (Complex[] Pxx, double[] F, Complex[] reassignedPxx, double[] Fcorr) ComputePeriodogram(double[] x, double[] y, double[] window, int nfft, double sampleRate,
            FrequencyRange freqRange, ExportMode exportMode, bool reassigned = false)
        {
            //applywindow
            (Complex[] Yx, double[] F) YxF = ComputeDFT(ArrayUtility.Multiply(x, window), nfft, sampleRate);
            // Yx is the DFT of the windowed signal, and F is its whole-range grid of nfft bins
            // from 0 up to sampleRate - sampleRate/nfft.
            Complex[] Yx = YxF.Yx;
            double[] F = YxF.F;
            // Fcorr stays null unless reassigned is set, and the caller then receives that null;
            // the matrix overloads instead allocate it in every case.
            double[] Fcorr = null;
            if (reassigned)
            {
                Fcorr = new double[Yx.Length];
                // For reassignment a second DFT is taken of x weighted by Windows.DTWindow(window,
                // sampleRate) instead of window; both transforms use the same nfft, so Y[i] and
                // Yx[i] describe the same bin.
                Complex[] Y = ComputeDFT(ArrayUtility.Multiply(x, Windows.DTWindow(window, sampleRate)), nfft, sampleRate).Yx;
                for (int i = 0; i < Fcorr.Length; i++)
                {
                    // The offset of bin i is minus the imaginary part of Y[i]/Yx[i], in the units
                    // of F because it is added to F below; a ratio of 0.2 - 1.5i gives an offset
                    // of +1.5.
                    Fcorr[i] = -(Y[i] / Yx[i]).Imaginary;
                    // A zero bin in Yx makes the ratio infinite or NaN; such bins get offset 0 and
                    // so keep their own frequency F[i].
                    if (double.IsInfinity(Fcorr[i]) || double.IsNaN(Fcorr[i]))
                    {
                        Fcorr[i] = 0;
                    }
                }
                // ArrayUtility.Add combines the offsets with F, so Fcorr ends up holding each
                // bin's corrected frequency rather than an offset.
                ArrayUtility.Add(ref Fcorr, F);
            }
            double U;
            // U is the window normalisation used by both branches below. For a 4-point all-ones
            // window with nfft = 8, PowerSpectrum gives (1+1+1+1)^2 = 16 and reassigned
            // PowerSpectrum gives 8 * 4 = 32. Every other mode gives the energy 1+1+1+1 = 4.
            switch (exportMode)
            {
                case ExportMode.PowerSpectrum:
                    if (reassigned)
                    {
                        U = nfft * ArrayUtility.Power(window, 2).Sum();
                    }
                    else
                    {
                        U = Math.Pow(window.Sum(), 2);
                    }
                    break;
                default:
                    // Every mode other than PowerSpectrum, density output included, divides by the
                    // window energy sum(w^2); ComputePSD's later division by sampleRate then turns
                    // the result into a density.
                    U = ArrayUtility.Power(window, 2).Sum();
                    break;
            }
            Complex[] Pxx = new Complex[Yx.Length];
            //compute Pxx
            if (y != null)
            {
                //Cross Periodogram
                (Complex[] Yy, double[] F) YyF = ComputeDFT(ArrayUtility.Multiply(y, window), nfft, sampleRate);
                Complex[] Yy = YyF.Yy;
                // F is replaced by the grid from y's transform; with the same nfft and sampleRate
                // it holds the same values as the grid from x.
                F = YyF.F;
                for (int i = 0; i < Pxx.Length; i++)
                {
                    // The cross term is Yx times conj(Yy). Swapping x and y conjugates every bin,
                    // so the argument order fixes the sign of the phase.
                    Pxx[i] = Yx[i] * Yy[i].Conjugate() / U;
                }
            }
            else
            {
                //PSD
                for (int i = 0; i < Pxx.Length; i++)
                {
                    // Yx times its own conjugate gives |Yx|^2 with a zero imaginary part, so this
                    // auto spectrum is real even though it is stored as Complex.
                    Pxx[i] = Yx[i] * Yx[i].Conjugate() / U;
                }
            }
            //校准
            Complex[] reassignedPxx = new Complex[0];
            // Without reassignment, the third tuple element is an empty array rather than null.
            if (reassigned)
            {
                // F here is the whole-range grid of nfft bins, so corrected frequencies are mapped
                // onto 0 .. sampleRate - sampleRate/nfft. freqRange only decides whether indices
                // outside that grid are wrapped or dropped.
                reassignedPxx = ReassignPeriodogram(Pxx, F, Fcorr, freqRange);
            }
            return (Pxx, F, reassignedPxx, Fcorr);
        }
        /// <summary>
        /// Follows the same steps as the real-vector overload for complex samples x and y. The one
        /// difference in form is that Fcorr is rebuilt as the new array returned by
        /// ArrayUtility.Add(F, Fcorr) instead of being updated through ref.
        /// </summary>
        internal static (Complex[] Pxx, double[] F, Complex[] reassignedPxx, double[] Fcorr) ComputePeriodogram
            (Complex[] x, Complex[] y, double[] window, int nfft, double sampleRate,
            FrequencyRange freqRange, ExportMode exportMode, bool reassigned = false)
        {
            //applywindow
            (Complex[] Yx, double[] F) YxF = ComputeDFT(ArrayUtility.Multiply(x, window), nfft, sampleRate);
            Complex[] Yx = YxF.Yx;
            double[] F = YxF.F;
            double[] Fcorr = null;
            if (reassigned)
            {
                Fcorr = new double[Yx.Length];
                Complex[] Y = ComputeDFT(ArrayUtility.Multiply(x, Windows.DTWindow(window, sampleRate)), nfft, sampleRate).Yx;
                for (int i = 0; i < Fcorr.Length; i++)
                {
                    // This is the same offset rule as the real overload, including the fallback to
                    // 0 for a zero bin in Yx.
                    Fcorr[i] = -(Y[i] / Yx[i]).Imaginary;
                    if (double.IsInfinity(Fcorr[i]) || double.IsNaN(Fcorr[i]))
                    {
                        Fcorr[i] = 0;
                    }
                }
                Fcorr = ArrayUtility.Add(F, Fcorr);
            }
            double U;
            switch (exportMode)
            {
                case ExportMode.PowerSpectrum:
                    if (reassigned)
                    {
                        U = nfft * ArrayUtility.Power(window, 2).Sum();
                    }
                    else
                    {
                        U = Math.Pow(window.Sum(), 2);
                    }
                    break;
                default:
                    U = ArrayUtility.Power(window, 2).Sum();
                    break;
            }
            Complex[] Pxx = new Complex[Yx.Length];
            //compute Pxx
            if (y != null)
            {
                //Cross Periodogram
                (Complex[] Yy, double[] F) YyF = ComputeDFT(ArrayUtility.Multiply(y, window), nfft, sampleRate);
                Complex[] Yy = YyF.Yy;
                F = YyF.F;
                for (int i = 0; i < Pxx.Length; i++)
                {
                    Pxx[i] = Yx[i] * Yy[i].Conjugate() / U;
                }
            }
            else
            {
                //PSD
                for (int i = 0; i < Pxx.Length; i++)
                {
                    Pxx[i] = Yx[i] * Yx[i].Conjugate() / U;
                }
            }
            //校准
            Complex[] reassignedPxx = new Complex[0];
            if (reassigned)
            {
                reassignedPxx = ReassignPeriodogram(Pxx, F, Fcorr, freqRange);
            }
            return (Pxx, F, reassignedPxx, Fcorr);
        }

        /// <summary>
        /// In the matrix overload each column of x (and of y) is one channel and rows are samples,
        /// so the window is applied down each column.
        /// </summary>
        internal static (Complex[,] Pxx, double[] F, Complex[,] reassignedPxx, double[,] Fcorr) ComputePeriodogram(double[,] x, double[,] y, double[] window, int nfft, double sampleRate,
            FrequencyRange freqRange, ExportMode exportMode, bool reassigned = false)
        {
            //applywindow
            double[,] xw = ArrayUtility.Multiply(x, window, Direction.Column);
            (Complex[,] Yx, double[] F) YxF = ComputeDFT(xw, nfft, sampleRate);
            Complex[,] Yx = YxF.Yx;
            double[] F = YxF.F;
            // M is the number of DFT rows (frequency bins) and N is the channel count, taken from
            // the windowed input's columns.
            int M = Yx.GetLength(0), N = xw.GetLength(1);
            // Fcorr is always allocated. When reassigned is false it is returned as all zeros with
            // the spectrum's shape, nfft rows by channels.
            double[,] Fcorr = new double[M, N];
            if (reassigned)
            {
                // The DTWindow-weighted transform is also taken column by column, which gives one
                // offset per bin and per channel.
                Complex[,] Y = ComputeDFT(ArrayUtility.Multiply(x, Windows.DTWindow(window, sampleRate), Direction.Column), nfft, sampleRate).Yx;
                for (int i = 0; i < M; i++)
                {
                    for (int j = 0; j < N; j++)
                    {
                        // The vector offset rule is applied to every bin of every channel, and a
                        // zero bin again falls back to offset 0.
                        Fcorr[i, j] = -(Y[i, j] / Yx[i, j]).Imaginary;
                        if (double.IsInfinity(Fcorr[i, j]) || double.IsNaN(Fcorr[i, j]))
                        {
                            Fcorr[i, j] = 0;
                        }
                    }
                }
                // Direction.Column makes F run down each column, so every channel's column of
                // Fcorr becomes absolute corrected frequencies.
                ArrayUtility.Add(ref Fcorr, F, Direction.Column);
            }
            double U;
            switch (exportMode)
            {
                case ExportMode.PowerSpectrum:
                    if (reassigned)
                    {
                        U = nfft * ArrayUtility.Power(window, 2).Sum();
                    }
                    else
                    {
                        U = Math.Pow(window.Sum(), 2);
                    }
                    break;
                default:
                    U = ArrayUtility.Power(window, 2).Sum();
                    break;
            }
            // Pxx takes Yx's shape: frequency bins down the rows and one column per channel.
            Complex[,] Pxx = new Complex[Yx.GetLength(0), Yx.GetLength(1)];
            //compute Pxx
            if (y != null)
            {
                //XY
                (Complex[,] Yy, double[] F) YyF = ComputeDFT(ArrayUtility.Multiply(y, window, Direction.Column), nfft, sampleRate);
                Complex[,] Yy = YyF.Yy;
                F = YyF.F;
                for (int i = 0; i < Yx.GetLength(0); i++)
                {
                    for (int j = 0; j < Yx.GetLength(1); j++)
                    {
                        // Column j of x is paired only with column j of y, so x and y need the
                        // same channel count; no terms across channels are formed.
                        Pxx[i, j] = Yx[i, j] * Complex.Conjugate(Yy[i, j]) / U;
                    }
                }
            }
            else
            {
                //PSD
                for (int i = 0; i < Yx.GetLength(0); i++)
                {
                    for (int j = 0; j < Yx.GetLength(1); j++)
                    {
                        Pxx[i, j] = Yx[i, j] * Complex.Conjugate(Yx[i, j]) / U;
                    }
                }
            }
            //校准
            Complex[,] reassignedPxx = new Complex[0, 0];
            if (reassigned)
            {
                // The matrix ReassignPeriodogram keeps each channel in its own column of the
                // reassigned result.
                reassignedPxx = ReassignPeriodogram(Pxx, F, Fcorr, freqRange);
            }
            return (Pxx, F, reassignedPxx, Fcorr);
        }
        /// <summary>
        /// Follows the same flow as the real-matrix overload, for complex channels.
        /// </summary>
        internal static (Complex[,] Pxx, double[] F, Complex[,] reassignedPxx, double[,] Fcorr) ComputePeriodogram
            (Complex[,] x, Complex[,] y, double[] window, int nfft, double sampleRate,
            FrequencyRange freqRange, ExportMode exportMode, bool reassigned = false)
        {
            //applywindow
            Complex[,] xw = ArrayUtility.Multiply(x, window, Direction.Column);
            (Complex[,] Yx, double[] F) YxF = ComputeDFT(xw, nfft, sampleRate);
            Complex[,] Yx = YxF.Yx;
            double[] F = YxF.F;
            int M = Yx.GetLength(0), N = xw.GetLength(1);
            // As in the real-matrix overload, Fcorr is allocated even without reassignment and is
            // then returned as zeros of shape M by N.
            double[,] Fcorr = new double[M, N];
            if (reassigned)
            {
                Complex[,] Y = ComputeDFT(ArrayUtility.Multiply(x, Windows.DTWindow(window, sampleRate), Direction.Column), nfft, sampleRate).Yx;
                for (int i = 0; i < M; i++)
                {
                    for (int j = 0; j < N; j++)
                    {
                        Fcorr[i, j] = -(Y[i, j] / Yx[i, j]).Imaginary;
                        if (double.IsInfinity(Fcorr[i, j]) || double.IsNaN(Fcorr[i, j]))
                        {
                            Fcorr[i, j] = 0;
                        }
                    }
                }
                ArrayUtility.Add(ref Fcorr, F, Direction.Column);
            }
            double U;
            switch (exportMode)
            {
                case ExportMode.PowerSpectrum:
                    if (reassigned)
                    {
                        U = nfft * ArrayUtility.Power(window, 2).Sum();
                    }
                    else
                    {
                        U = Math.Pow(window.Sum(), 2);
                    }
                    break;
                default:
                    U = ArrayUtility.Power(window, 2).Sum();
                    break;
            }
            // M and N are read again from Yx, so Pxx follows the transform's shape rather than the
            // input's.
            M = Yx.GetLength(0); N = Yx.GetLength(1);
            Complex[,] Pxx = new Complex[M, N];
            //compute Pxx
            if (y != null)
            {
                //計算交叉周期图
                (Complex[,] Yy, double[] F) YyF = ComputeDFT(ArrayUtility.Multiply(y, window, Direction.Column), nfft, sampleRate);
                Complex[,] Yy = YyF.Yy;
                F = YyF.F;
                for (int i = 0; i < M; i++)
                {
                    for (int j = 0; j < N; j++)
                    {
                        // Row i, column j of the result is the cross term of bin i in channel j.
                        Pxx[i, j] = Yx[i, j] * Complex.Conjugate(Yy[i, j]) / U;
                    }
                }
            }
            else
            {
                //PSD
                for (int i = 0; i < M; i++)
                {
                    for (int j = 0; j < N; j++)
                    {
                        Pxx[i, j] = Yx[i, j] * Complex.Conjugate(Yx[i, j]) / U;
                    }
                }
            }
            //校准
            Complex[,] reassignedPxx = new Complex[0, 0];
            if (reassigned)
            {
                reassignedPxx = ReassignPeriodogram(Pxx, F, Fcorr, freqRange);
            }
            return (Pxx, F, reassignedPxx, Fcorr);
        }

        /// <summary>
        /// 序列x的DFT
        /// </summary>
        /// <param name="x">序列x</param>
        /// <param name="nfft">DFT点数</param>
        /// <param name="sampleRate">采样率</param>
        /// <returns>X，F， Yx是x的DFT变换结果， F是频谱范围</returns>
        internal static (Complex[] Yx, double[] F) ComputeDFT(double[] x, int nfft, double sampleRate)
        {
            // The input is brought to nfft points before the transform: longer inputs go through
            // ArrayUtility.DataWrap, and shorter or equal ones are zero-padded.
            double[] xDataWrapped;
            if (x.Length > nfft)
            {
                xDataWrapped = ArrayUtility.DataWrap(x, nfft);

            }
            else
            {
                // A new double[nfft] starts as zeros, so copying x into its front pads it; with
                // 100 samples and nfft = 256, entries 100..255 stay 0.
                xDataWrapped = new double[nfft];
                Array.Copy(x, xDataWrapped, x.Length);
            }
            Complex[] Yx = Fourier.Forward(xDataWrapped, nfft);
            // F does not depend on Yx. PSDFreqVec builds it from nfft and sampleRate alone, e.g.
            // nfft = 4 and sampleRate = 8 give 0, 2, 4, 6.
            double[] F = PSDFreqVec(nfft, sampleRate, FreqVecRange.Whole);
            return (Yx, F);
        }
        /// <summary>
        /// This complex-sample counterpart uses the same wrap-or-pad rule and passes the extra
        /// false argument straight to Fourier.Forward.
        /// </summary>
        internal static (Complex[] Yx, double[] F) ComputeDFT(Complex[] x, int nfft, double sampleRate)
        {
            Complex[] xDataWrapped;
            if (x.Length > nfft)
            {
                xDataWrapped = ArrayUtility.DataWrap(x, nfft);

            }
            else
            {
                xDataWrapped = new Complex[nfft];
                Array.Copy(x, xDataWrapped, x.Length);
            }
            Complex[] Yx = Fourier.Forward(xDataWrapped, nfft,false);
            double[] F = PSDFreqVec(nfft, sampleRate, FreqVecRange.Whole);
            return (Yx, F);
        }
        /// <summary>
        /// 矩阵x的DFT
        /// </summary>
        /// <param name="x">信号矩阵(N*L)</param>
        /// <param name="nfft">DFT点数</param>
        /// <param name="sampleRate">采样率</param>
        /// <returns>X，F， Yx是x的DFT变换结果， F是频谱范围</returns>
        internal static (Complex[,] Yx, double[] F) ComputeDFT(double[,] x, int nfft, double sampleRate)
        {
            // Columns are channels; N counts them, and each channel is wrapped independently along
            // the rows.
            int N = x.GetLength(1);
            // A pre-allocated nfft-by-N array receives the wrapped columns; the other branch
            // replaces it.
            double[,] xDataWrapped = new double[nfft, N];
            if (x.GetLength(0) > nfft)
            {
                for (int i = 0; i < N; i++)
                {
                    // Each channel column is extracted, reduced to nfft points by DataWrap, and
                    // written back as column i.
                    double[] xPerChannel = ArrayUtility.DataWrap(x.SubArray(i, Direction.Column), nfft);
                    xDataWrapped.SetColumn(i, xPerChannel);
                }
            }
            else
            {
                // When x has at most nfft rows it is passed on as x.Replicate(1, 1) with its own
                // row count. Fourier.Forward is given nfft and Direction.Column, so each column is
                // transformed separately.
                xDataWrapped = x.Replicate(1, 1);
            }
            Complex[,] Yx = Fourier.Forward(xDataWrapped, nfft, Direction.Column);
            double[] F = PSDFreqVec(nfft, sampleRate, FreqVecRange.Whole);
            return (Yx, F);
        }
        /// <summary>
        /// Complex-matrix counterpart of the overload above, with the same per-column wrap rule.
        /// </summary>
        internal static (Complex[,] Yx, double[] F) ComputeDFT(Complex[,] x, int nfft, double sampleRate)
        {
            int N = x.GetLength(1);
            Complex[,] xDataWrapped = new Complex[nfft, N];
            if (x.GetLength(0) > nfft)
            {
                for (int i = 0; i < N; i++)
                {
                    Complex[] xPerChannel = ArrayUtility.DataWrap(x.SubArray(i, Direction.Column), nfft);
                    xDataWrapped.SetColumn(i, xPerChannel);
                }
            }
            else
            {
                xDataWrapped = x.Replicate(1, 1);
            }
            Complex[,] Yx = Fourier.Forward(xDataWrapped, nfft, false, Direction.Column);
            double[] F = PSDFreqVec(nfft, sampleRate, FreqVecRange.Whole);
            return (Yx, F);
        }

        /// <summary>
        /// 计算信号在某些离散频点的频谱（Bluestein方法）
        /// </summary>
        /// <param name="x">输入信号</param>
        /// <param name="freqPoints">频点</param>
        /// <param name="sampleRate">信号采样率</param>
        /// <returns>频点对应的频谱</returns>
        internal static Complex[] ComputeDFT(double[] x, double[] freqPoints, double sampleRate)
        {
            // A NaN sampleRate means normalised frequency: sampleRate becomes 2π, and freqPoints
            // are read as radians per sample.
            if (double.IsNaN(sampleRate))
            {
                sampleRate = 2 * Math.PI;
            }

            double f1 = freqPoints[0];
            double f2 = freqPoints[freqPoints.Length - 1];
            int m = freqPoints.Length;
            // isUniform tests whether freqPoints is an evenly spaced grid from f1 to f2. The
            // largest deviation from LinearSpaced(m, f1, f2), divided by the largest |freqPoint|,
            // must be under three double-precision epsilons. An all-zero freqPoints gives 0/0 =
            // NaN, which fails the test and leads to Goertzel.
            bool isUniform = (ArrayUtility.Absolute(freqPoints.Substract(MathNet.Numerics.Generate.LinearSpaced(m, f1, f2))).Max()) / (ArrayUtility.Absolute(freqPoints).Max()) < 3 * 2.2204e-16;
            // computeByFFT compares the point count with 80·log2 of the power of two at or above
            // x.Length + m - 1. For example, 100 samples and 50 points give 149 → 256 → 8, a
            // threshold of 640, so Goertzel is used.
            bool computeByFFT = freqPoints.Length > 80 * Math.Log(Euclid.CeilingToPowerOfTwo(x.Length + freqPoints.Length - 1), 2);
            Complex[] Xk;
            //使用ChirpZ算法计算
            if (isUniform && computeByFFT)
            {
                // A = e^{j2π·f1/sampleRate} places the start of the chirp-z contour at f1.
                Complex A = Complex.Exp(2 * Math.PI * Complex.ImaginaryOne * f1 / sampleRate);
                // W = e^{j2π(f1 - f2)/((m - 1)·sampleRate)} is the step ratio, so m steps with
                // spacing (f2 - f1)/(m - 1) cover f1..f2.
                Complex W = Complex.Exp(2 * Math.PI * Complex.ImaginaryOne * (f1 - f2) / ((freqPoints.Length - 1) * sampleRate));
                Xk = Fourier.ChirpZ(x, W, A, freqPoints.Length);
            }
            //直接做DFT运算
            else
            {
                // Goertzel handles non-uniform grids, and uniform grids whose point count is at or
                // below the threshold above.
                Xk = Goertzel(x, freqPoints, sampleRate);
            }
            return Xk;
        }

        /// <summary>
        /// 计算DFT中某几个频点的数值, 使用Goertzel方法
        /// </summary>
        /// <param name="x">输入信号</param>
        /// <param name="freqPoints">频点</param>
        /// <param name="sampleRate">信号采样率</param>
        internal static Complex[] Goertzel(double[] x, double[] freqPoints, double sampleRate)
        {
            // Each requested frequency is evaluated separately with the Goertzel recurrence over
            // all N samples, so the cost is about N operations per point.
            int N = x.Length;
            Complex[] Xk = new Complex[freqPoints.Length];
            for (int i = 0; i < freqPoints.Length; i++)
            {
                // Each frequency is snapped to the nearest bin k of an N-point DFT. With N = 8,
                // sampleRate = 8 and a frequency of 2.4, k = floor(0.5 + 2.4) = 2, so the value of
                // bin 2 (frequency 2) is returned, not the value at 2.4.
                double k = Math.Floor(0.5 + N * freqPoints[i] / sampleRate);
                //计算DFT中的某个频点
                double omega = 2 * Math.PI * k / N;
                // omega_d = 2cos(omega) is the recurrence coefficient; with k = 2 and N = 8, omega
                // = π/2 and omega_d is about 0.
                double omega_d = 2 * Math.Cos(omega);
                // pre2 and cur2 hold s[n-2] and s[n-1] of s[n] = x[n] + 2cos(omega)·s[n-1] -
                // s[n-2], and both start at zero.
                double pre2 = 0, cur2 = 0;
                for (int j = 0; j < x.Length; j++)
                {
                    double next2 = omega_d * cur2 - pre2 + x[j];
                    pre2 = cur2;
                    cur2 = next2;
                }
                // The result is e^{j·omega}·s[N-1] - s[N-2], the recurrence's output one step past
                // the data. Because k is an integer, this equals DFT bin k, the sum of
                // x[n]·e^{-j·omega·n}.
                Xk[i] = new Complex(cur2 * Math.Cos(omega) - pre2, cur2 * Math.Sin(omega));
            }
            return Xk;
        }

        /// <summary>
        /// Turns a whole-range spectrum Sxx on grid f into the requested form. OneSided keeps the
        /// non-negative half and doubles the bins whose mirror was removed; density output then
        /// divides by sampleRate. Any freqRange other than OneSided keeps every bin.
        /// </summary>
        internal static (Complex[] Pxx, double[] F) ComputePSD(Complex[] Sxx, double[] f, int nfft, double sampleRate, FrequencyRange freqRange, ExportMode exportMode)
        {
            if (freqRange == FrequencyRange.OneSided)
            {
                // An odd nfft has no Nyquist bin, so (nfft+1)/2 bins are kept; nfft = 5 keeps bins
                // 0..2.
                if (nfft % 2 == 1)
                {
                    f = f.SubArray(0, (nfft + 1) / 2);
                    Sxx = Sxx.SubArray(0, (nfft + 1) / 2).Multiply(2);
                    // DC has no mirror bin, so its doubling is undone.
                    Sxx[0] = Sxx[0] / 2;
                }
                else
                {
                    f = f.SubArray(0, nfft / 2 + 1);
                    // An even nfft keeps nfft/2+1 bins including Nyquist; nfft = 8 keeps bins
                    // 0..4, and bins 0 and 4 are halved back to their original value.
                    Sxx = Sxx.SubArray(0, nfft / 2 + 1).Multiply(2);
                    Sxx[0] = Sxx[0] / 2;
                    Sxx[Sxx.Length - 1] = Sxx[Sxx.Length - 1] / 2;
                }

            }


            Complex[] Pxx;
            //convert to power spectral density
            if (!double.IsNaN(sampleRate))
            {
                // Density divides by sampleRate, or by 2π when it is NaN; a bin of 4 at sampleRate
                // 1000 becomes 0.004.
                Pxx = Sxx.Divide(sampleRate);
            }
            else
            {
                Pxx = Sxx.Divide(2 * Math.PI);
            }

            //PSD by default.
            if (exportMode == ExportMode.PowerSpectrum)
            {
                // PowerSpectrum returns the folded Sxx without the density division; every other
                // mode returns Pxx.
                return (Sxx, f);

            }

            return (Pxx, f);
        }

        /// <summary>
        /// This matrix form folds each channel column the same way. The doubled values are written
        /// into the caller's Sxx array before the rows are cut, so the array passed in is altered.
        /// </summary>
        internal static (Complex[,] Pxx, double[] F) ComputePSD(Complex[,] Sxx, double[] f, int nfft, double sampleRate, FrequencyRange freqRange, ExportMode exportMode)
        {
            if (freqRange == FrequencyRange.OneSided)
            {
                if (nfft % 2 == 1)
                {
                    f = f.SubArray(0, (nfft + 1) / 2);
                    var complex = Sxx.SubArray(0, (nfft + 1) / 2, Direction.Row);
                    int M = complex.GetLength(0), N = complex.GetLength(1);
                    // Rows 1..M-1 are doubled and row 0 (DC) stays; with an odd nfft there is no
                    // Nyquist row to exclude.
                    for (int i = 1; i < M; i++)
                    {
                        for (int j = 0; j < N; j++)
                        {
                            Sxx[i, j] = complex[i, j] * 2;

                        }
                    }
                    Sxx = Sxx.SubArray(0, (nfft + 1) / 2, Direction.Row);

                }
                else
                {
                    f = f.SubArray(0, nfft / 2 + 1);
                    var complex = Sxx.SubArray(0, nfft / 2 + 1, Direction.Row);
                    int M = complex.GetLength(0), N = complex.GetLength(1);

                    // Rows 1..M-2 are doubled, while row 0 (DC) and row M-1 (Nyquist) keep their
                    // values.
                    for (int i = 1; i < M - 1; i++)
                    {
                        for (int j = 0; j < N; j++)
                        {
                            Sxx[i, j] = complex[i, j] * 2;

                        }
                    }
                    // The kept rows are cut from Sxx after the writes, so they include the
                    // doubling.
                    Sxx = Sxx.SubArray(0, nfft / 2 + 1, Direction.Row);
                }

            }

            //convert to power spectral density
            if (exportMode == ExportMode.PowerSpectrumDensity)
            {
                // Only PowerSpectrumDensity is divided, by sampleRate or by 2π when it is NaN;
                // every other mode returns the folded values unscaled.
                if (!double.IsNaN(sampleRate))
                {
                    ArrayUtility.Divide(ref Sxx, sampleRate);
                }
                else
                {
                    ArrayUtility.Divide(ref Sxx, 2 * Math.PI);
                }
            }


            return (Sxx, f);
        }

        #endregion
        #region 频率向量
        /// <summary>
        /// 生成默认的频率范围（频番）和相应的采样点
        /// </summary>
        /// <param name="points">频谱分析点数</param>
        /// <param name="sampleRate">信号采样率</param>
        /// <param name="range">频番类型</param>
        /// <param name="centerDC">是否频番中心化</param>
        /// <returns>频谱分析的频率范围</returns>
        internal static double[] PSDFreqVec(int points, double sampleRate, FreqVecRange range = FreqVecRange.Whole, bool centerDC = false)
        {
            // The bin spacing is sampleRate/points, and f starts as k·freq_res for k =
            // 0..points-1.
            double freq_res = sampleRate / points;
            double[] f = MathNet.Numerics.Generate.LinearRange(0, points - 1).Select(num => num * freq_res).ToArray();

            double nyquist = sampleRate / 2.0;
            double halfRes = freq_res / 2.0;
            bool pointsIsOdd = points % 2 != 0;

            // last is the number of one-sided bins: (points+1)/2 for odd points and points/2+1 for
            // even points, e.g. 5 → 3 and 8 → 5.
            int last;
            if (pointsIsOdd)
            {// nfft is odd
                last = (points + 1) / 2;
            }
            else
            {
                last = points / 2 + 1;
            }

            int middle;
            // middle and groupSize are used only by the centred layouts below.
            bool lastIsOdd = last % 2 != 0;
            if (lastIsOdd)
            {
                middle = (last + 1) / 2;
            }
            else
            {
                middle = last / 2 + 1;
            }
            if (pointsIsOdd)
            {
                // For odd points, the two bins on either side of Nyquist are set to nyquist ∓ half
                // a bin; points = 5 with sampleRate = 10 gives f[2] = 4 and f[3] = 6. Writing
                // f[last] requires points of at least 3.
                f[last - 1] = nyquist - halfRes;
                f[last] = nyquist + halfRes;
            }
            else
            {
                // For even points, bin last-1 is set to nyquist; points = 8 with sampleRate = 8
                // gives f[4] = 4.
                f[last - 1] = nyquist;
            }

            // The top bin is set to sampleRate - freq_res.
            f[points - 1] = sampleRate - freq_res;
            int groupSize;
            // adjust DC and Fn based on format
            switch (range)
            {
                // Whole without centerDC returns the full grid built above, 0 .. sampleRate -
                // freq_res.
                case FreqVecRange.Whole:
                    if (centerDC)
                    {
                        f = new double[points];
                        groupSize = pointsIsOdd ? last : last - 1;
                        f = ArrayUtility.BuildArray(
                            ArrayUtility.Negate(ArrayUtility.SubArray(f, 1, (groupSize - 1))), ArrayUtility.SubArray(f, 0, last));
                    }
                    break;
                // Any range other than Whole is cut to its first last bins, which for even points
                // end at nyquist.
                default:
                    // One-sided
                    f = ArrayUtility.SubArray(f, 0, last);
                    if (centerDC)
                    {
                        if (lastIsOdd)
                        {
                            groupSize = middle;
                        }
                        else
                        {
                            middle -= 1;
                            groupSize = middle;
                        }
                        f = ArrayUtility.BuildArray(
                            ArrayUtility.Negate(ArrayUtility.SubArray(f, 1, groupSize - 1)), ArrayUtility.SubArray(f, 0, middle));
                        if ((points % 4) != 0)
                        {
                            f[f.Length - 1] = nyquist / 2.0;
                        }
                    }
                    break;
            }
            return f;
        }

        #endregion

        #region 内部各函数

        //对单边的或者双边的Pxx和F进行中心化处理
        internal static (Complex[] Pxx, double[] F) CenterPSD(Complex[] pxx, double[] f, int nfft, double sampleRate, FrequencyRange freqRange)
        {
            // Reorders a spectrum so that negative frequencies come first and DC sits in the
            // middle. For OneSided input, the doubled bins of pxx are halved in place, undoing
            // ComputePSD's doubling, and then mirrored. For any other range the spectrum is
            // rotated, and the upper half's frequencies are moved down by sampleRate.
            int N = pxx.Length;
            bool nfftIsEven = nfft % 2 == 0;
            int[] index;
            Complex[] pxxCentered;
            double[] fCentered;

            switch (freqRange)
            {
                case FrequencyRange.OneSided:
                    if (nfftIsEven)
                    {
                        // For even nfft the one-sided length N includes Nyquist, so only bins
                        // 1..N-2 are halved; this writes into the caller's pxx.
                        for (int i = 1; i < N - 1; i++)
                        {
                            pxx[i] /= 2;
                        }
                        // The index order is N-2 down to 1, then 0..N-1; nfft = 8 (N = 5) gives
                        // 3,2,1,0,1,2,3,4, which is eight entries.
                        index = ArrayUtility.BuildArray(MathNet.Numerics.Generate.LinearRangeInt32(N - 2, -1, 1), MathNet.Numerics.Generate.LinearRangeInt32(0, N - 1));
                    }
                    else
                    {
                        for (int i = 1; i < N; i++)
                        {
                            pxx[i] /= 2;
                        }
                        // For odd nfft every bin from 1..N-1 is mirrored; nfft = 5 (N = 3) gives
                        // 2,1,0,1,2.
                        index = ArrayUtility.BuildArray(MathNet.Numerics.Generate.LinearRangeInt32(N - 1, -1, 1), MathNet.Numerics.Generate.LinearRangeInt32(0, N - 1));
                    }
                    break;

                default:
                    if (nfftIsEven)
                    {
                        // For two-sided even input, bins N/2+1..N-1 move to the front; N = 8 gives
                        // 5,6,7,0,1,2,3,4.
                        index = ArrayUtility.BuildArray(MathNet.Numerics.Generate.LinearRangeInt32(N / 2 + 1, N - 1), MathNet.Numerics.Generate.LinearRangeInt32(0, N / 2));
                    }
                    else
                    {
                        // For two-sided odd input, N = 5 gives 3,4,0,1,2.
                        index = ArrayUtility.BuildArray(MathNet.Numerics.Generate.LinearRangeInt32((N + 1) / 2, N - 1), MathNet.Numerics.Generate.LinearRangeInt32(0, (N + 1) / 2 - 1));

                    }
                    break;
            }
            pxxCentered = ArrayUtility.SubArray(pxx, index);
            fCentered = ArrayUtility.SubArray(f, index);
            // A NaN sampleRate stands for angular frequency, so the shift below uses 2π.
            if (double.IsNaN(sampleRate))
            {
                sampleRate = 2 * Math.PI;
            }

            switch (freqRange)
            {
                case FrequencyRange.OneSided:
                    // The mirrored copies are the first fCentered.Length - N entries and get
                    // negated frequencies; for nfft = 8 the result is -f3,-f2,-f1,0,f1..f4.
                    for (int i = 0; i < fCentered.Length - N; i++)
                    {
                        fCentered[i] = -fCentered[i];
                    }
                    break;
                default:
                    if (nfftIsEven)
                    {
                        // The first N/2-1 rotated bins lie above Nyquist and are moved down by
                        // sampleRate; N = 8 with sampleRate = 8 gives -3,-2,-1,0,1,2,3,4.
                        for (int i = 0; i < N / 2 - 1; i++)
                        {
                            fCentered[i] -= sampleRate;
                        }
                    }
                    else
                    {
                        // In the odd case the first (N-1)/2 entries are shifted; N = 5 with
                        // sampleRate = 5 gives -2,-1,0,1,2.
                        for (int i = 0; i < (N - 1) / 2; i++)
                        {
                            fCentered[i] -= sampleRate;
                        }
                    }
                    break;
            }

            return (pxxCentered, fCentered);

        }

        /// <summary>
        /// In the matrix version rows are bins and columns are channels, and N is taken from f
        /// rather than from pxx. Indices are built 1-based and reduced by 1 when read, which gives
        /// the same orders as the vector version.
        /// </summary>
        internal static (Complex[,] Pxx, double[] F) CenterPSD(Complex[,] pxx, double[] f, int nfft, double sampleRate, FrequencyRange freqRange)
        {
            int N = f.Length;
            bool nfftIsEven = nfft % 2 == 0;
            int[] index;
            Complex[,] pxxCentered;

            switch (freqRange)
            {
                case FrequencyRange.OneSided:
                    if (nfftIsEven)
                    {
                        for (int i = 1; i < N - 1; i++)
                        {
                            for (int j = 0; j < pxx.GetLength(1); j++)
                            {
                                // The OneSided halving also writes into the caller's pxx, treating
                                // every channel column the same way.
                                pxx[i, j] /= 2;
                            }
                        }
                        index = ArrayUtility.BuildArray(MathNet.Numerics.Generate.LinearRangeInt32(N - 1, -1, 2), MathNet.Numerics.Generate.LinearRangeInt32(1, N));
                    }
                    else
                    {
                        for (int i = 1; i < N; i++)
                        {
                            for (int j = 0; j < pxx.GetLength(1); j++)
                            {
                                pxx[i, j] /= 2;
                            }
                        }
                        index = ArrayUtility.BuildArray(MathNet.Numerics.Generate.LinearRangeInt32(N, -1, 2), MathNet.Numerics.Generate.LinearRangeInt32(1, N));
                    }
                    break;
                default:
                    if (nfftIsEven)
                    {
                        index = ArrayUtility.BuildArray(MathNet.Numerics.Generate.LinearRangeInt32(N / 2 + 2, N), MathNet.Numerics.Generate.LinearRangeInt32(1, N / 2 + 1));
                    }
                    else
                    {
                        index = ArrayUtility.BuildArray(MathNet.Numerics.Generate.LinearRangeInt32((N + 1) / 2 + 1, N), MathNet.Numerics.Generate.LinearRangeInt32(1, (N + 1) / 2));
                    }
                    break;
            }

            pxxCentered = new Complex[index.Length, pxx.GetLength(1)];
            for (int i = 0; i < index.Length; i++)
            {
                for (int j = 0; j < pxx.GetLength(1); j++)
                {
                    // Each output row copies a whole source row, so every channel is reordered
                    // identically.
                    pxxCentered[i, j] = pxx[index[i] - 1, j];
                }
            }

            // f is reordered with the same 1-based indices, so frequencies stay aligned with the
            // rows of pxxCentered.
            f = index.Select(num => f[num - 1]).ToArray();

            if (double.IsNaN(sampleRate))
            {
                sampleRate = 2 * Math.PI;
            }
            switch (freqRange)
            {
                case FrequencyRange.OneSided:
                    for (int i = 0; i < f.Length - N; i++)
                    {
                        f[i] = -f[i];
                    }
                    break;
                default:
                    if (nfftIsEven)
                    {
                        for (int i = 0; i < N / 2 - 1; i++)
                        {
                            f[i] -= sampleRate;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < (N - 1) / 2; i++)
                        {
                            f[i] -= sampleRate;
                        }
                    }
                    break;
            }

            return (pxxCentered, f);

        }
        /// <summary>
        /// Builds only the frequency axis of a centred spectrum; it changes no power values and
        /// needs no sampleRate.
        /// </summary>
        internal static double[] CenterFrequency(double[] f, int nfft, FrequencyRange freqRange)
        {
            int N = f.Length;
            bool nfftIsEven = nfft % 2 == 0;

            double[] fCentered;

            switch (freqRange)
            {
                case FrequencyRange.OneSided:
                    if (nfftIsEven)
                    {
                        // For OneSided even input, f[1..N-2] is reversed and negated and then
                        // followed by all of f. N = 5 with f = 0,1,2,3,4 gives -3,-2,-1,0,1,2,3,4,
                        // the same order as CenterPSD.
                        fCentered = ArrayUtility.BuildArray(
                          ArrayUtility.Negate(ArrayUtility.Reverse(ArrayUtility.SubArray(f, 1, N - 2))),
                          ArrayUtility.SubArray(f, 0, N));
                    }
                    else
                    {
                        // For OneSided odd input, f[1..N-1] is mirrored; N = 3 with 0,1,2 gives
                        // -2,-1,0,1,2.
                        fCentered = ArrayUtility.BuildArray(
                          ArrayUtility.Negate(ArrayUtility.Reverse(ArrayUtility.SubArray(f, 1, N - 1))),
                          ArrayUtility.SubArray(f, 0, N));
                    }
                    break;
                default:
                    if (nfftIsEven)
                    {
                        // For two-sided even input, the last N - (N/2+1) entries are rotated to
                        // the front; the values are only reordered, not shifted by sampleRate.
                        fCentered = ArrayUtility.BuildArray(ArrayUtility.SubArray(f, N / 2 + 1, N - (N / 2 + 1)), ArrayUtility.SubArray(f, 0, N / 2 + 1));
                    }
                    else
                    {
                        fCentered = ArrayUtility.BuildArray(ArrayUtility.SubArray(f, (N - 1) / 2, N - (N - 1) / 2), ArrayUtility.SubArray(f, 0, (N + 1) / 2));
                    }
                    break;
            }
            return fCentered;

        }

        /// <summary>
        /// 解析Welch参数
        /// </summary>
        /// <param name="signalLength">信号长度</param>
        /// <param name="window">窗函数系数</param>
        /// <param name="noverlap">重叠部分的长度</param>
        /// <param name="nfft">DFT运算的点数</param>
        /// <returns>Welch参数</returns>
        internal static (double[] window, double noverlap, double nfft) WelchParse(int signalLength, double[] window, double noverlap, double nfft)
        {
            // Fills in Welch defaults from signalLength and then checks them. On input, NaN in
            // noverlap or nfft means "use the default", and both are returned as double.
            int segmentLength;
            // check window and noverlap argument values
            if (window == null)
            {
                // window not specified, need noverlap
                if (double.IsNaN(noverlap))
                {
                    // With no window and no overlap, segments are floor(L/4.5) long with 50%
                    // overlap, which fits eight segments into L. For L = 1000 that is a segment of
                    // 222 and an overlap of 111, and (1000 - 111)/(222 - 111) ≈ 8.0.
                    segmentLength = (int)Math.Floor(signalLength / 4.5);
                    noverlap = Math.Floor(0.5 * segmentLength);
                }
                else
                {
                    // When only the overlap is given, the length is chosen so that eight segments
                    // fit; L = 1000 with noverlap = 100 gives floor(1700/8) = 212.
                    segmentLength = (int)Math.Floor((signalLength + 7 * noverlap) / 8.0);
                }
                // The default window is a Hamming window of the computed segment length.
                window = Windows.GetCoefficients(WindowType.Hamming, segmentLength, 0, false, false);
            }
            else
            {
                // A supplied window fixes the segment length, and a window of length 0 or 1
                // throws.
                if (window.Length > 1)
                {
                    segmentLength = window.Length;
                }
                else
                {
                    throw new Exception("窗长必须大于2");
                }

                //* window has length, may need noverlap
                if (double.IsNaN(noverlap))
                {
                    // The default overlap is half the window, rounded down: 255 points → 127.
                    noverlap = Math.Floor(0.5 * segmentLength);
                }
            }
            if (noverlap > window.Length)
            {
                throw new Exception("分段重叠点数必须小于窗长");
            }

            // The checks run in this order: overlap against window length, overlap below segment
            // length, segment length at least 2, and segment no longer than the signal. The first
            // failure throws.
            if (noverlap >= segmentLength)
            {
                throw new Exception("分段重叠的点数必须小于分段长度");
            }

            if (segmentLength < 2)
            {
                throw new Exception("信号长度不够");
            }

            if (segmentLength > signalLength)
            {
                throw new Exception("分段长度不能超过信号长度");
            }
            if (double.IsNaN(nfft))
            {
                // The default nfft is the power of two at or above the segment length, but at
                // least 4096: 222 → 256 → 4096, and 5000 → 8192.
                nfft = Math.Max(4096, Euclid.CeilingToPowerOfTwo(segmentLength));
            }

            return (window, noverlap, nfft);
        }
        /// <summary>
        /// This variant takes a segment length and window type instead of coefficients. A NaN
        /// segLength means "choose it", using the same eight-segment rules as the overload above.
        /// </summary>
        internal static (double[] window, double noverlap, double nfft) WelchParse(int dataLength, double segLength, WindowType windowType, double windowParam, double noverlap, double nfft)
        {// check window and noverlap argument values
            if (double.IsNaN(segLength))
            {
                // window not specified, need noverlap
                if (double.IsNaN(noverlap))
                {
                    segLength = (int)Math.Floor(dataLength / 4.5);
                    noverlap = Math.Floor(0.5 * segLength);
                }
                else
                {
                    segLength = (int)Math.Floor((dataLength + 7 * noverlap) / 8.0);
                }
            }
            else if (double.IsNaN(noverlap))
            {
                // window has length, may need noverlap
                noverlap = Math.Floor(0.5 * segLength);
            }
            // The window is generated only after segLength is settled, with (int)segLength points,
            // and windowParam is passed through.
            double[] window = Windows.GetCoefficients(windowType, (int)(segLength), windowParam, false, false);

            if (noverlap > window.Length)
            {
                throw new Exception("分段重叠点数必须小于窗长");
            }

            if (noverlap >= segLength)
            {
                throw new Exception("分段重叠的点数必须小于分段长度");
            }
            if (segLength < 2)
            {
                throw new Exception("分段长度不能小于2");
            }
            if (segLength > dataLength)
            {
                throw new Exception("分段长度不能超过信号长度");
            }
            if (double.IsNaN(nfft))
            {
                nfft = Math.Max(4096, Euclid.CeilingToPowerOfTwo((int)segLength));
            }
            return (window, noverlap, nfft);
        }

        /// <summary>
        /// 计算Welch类型的参数下的重复周期图
        /// </summary>
        /// <param name="x">信号1</param>
        /// <param name="y">信号2</param>
        /// <param name="nfft">DFT点数</param>
        /// <param name="sampleRate">信号采样率</param>
        /// <param name="start">每段的开始点</param>
        /// <param name="stop">每段的结束点</param>
        /// <param name="window">加窗</param>
        /// <param name="k">段数</param>
        /// <param name="freqRange">频率范围类型</param>
        /// <param name="traceMode">分段方式</param>
        /// <param name="exportMode">功率类型</param>
        /// <returns>频谱Pxx和频率点向量F</returns>
        internal static (Complex[] Pxx, double[] F) LocalComputeSpectra(double[] x, double[] y, int nfft, double sampleRate, int[] start, int[] stop, double[] window,
            int k, FrequencyRange freqRange, TraceMode traceMode = TraceMode.Average, ExportMode exportMode = ExportMode.PowerSpectrumDensity)
        {
            // Combines the periodograms of k segments. Segment i covers the 1-based inclusive
            // samples start[i]..stop[i], so start = 1 and stop = 256 read x[0..255].
            Complex[] Pxx, Pxx1;
            switch (traceMode)
            {
                case TraceMode.MaxHold:
                    // Max-hold starts every bin at -∞ and min-hold starts at +∞, so the first
                    // segment replaces them; every other mode starts from zeros.
                    Pxx = ArrayUtility.RealToComplex(MathNet.Numerics.Generate.Repeat(nfft, double.NegativeInfinity));
                    break;
                case TraceMode.MinHold:
                    Pxx = ArrayUtility.RealToComplex(MathNet.Numerics.Generate.Repeat(nfft, double.PositiveInfinity));
                    break;
                default:
                    Pxx = new Complex[nfft];
                    break;
            }
            // start and stop need at least k entries each, since the loop reads index i for i < k.
            for (int i = 0; i < k; i++)
            {
                if (y == null)
                {
                    // Each segment's periodogram uses the same window and nfft without
                    // reassignment, and only its Pxx is kept.
                    Pxx1 = ComputePeriodogram(x.SubArray(start[i] - 1, stop[i] - start[i] + 1), null, window, nfft, sampleRate, freqRange,
                    exportMode).Pxx;
                }
                else
                {
                    Pxx1 = ComputePeriodogram(x.SubArray(start[i] - 1, stop[i] - start[i] + 1), y.SubArray(start[i] - 1, stop[i] - start[i] + 1), window, nfft, sampleRate, freqRange,
                exportMode).Pxx;
                }

                switch (traceMode)
                {
                    case TraceMode.Average:
                        // Average sums the segment spectra here, and the division by k after the
                        // loop turns the sum into a mean.
                        ArrayUtility.Add(ref Pxx, Pxx1);
                        break;
                    case TraceMode.MaxHold:
                        for (int j = 0; j < Pxx.Length; j++)
                        {
                            // Hold values are stored as k times the segment value, so the shared
                            // division by k afterwards restores them: with k = 3 and segment
                            // values 2, 5, 4, the held value is 15, and 15/3 = 5. Only the real
                            // part is kept.
                            Pxx[j] = new Complex(Math.Max(Pxx[j].Real, k * Pxx1[j].Real), 0);
                        }
                        break;
                    default:
                        // Every trace mode other than Average and MaxHold takes this min-hold
                        // branch.
                        for (int j = 0; j < Pxx.Length; j++)
                        {
                            Pxx[j] = new Complex(Math.Min(Pxx[j].Real, k * Pxx1[j].Real), 0);
                        }
                        break;
                }
            }
            Pxx = Pxx.Divide(k);

            // F is the whole-range grid. ComputePSD folds it and Pxx to one side when asked and
            // applies the density scaling.
            double[] F = PSDFreqVec(nfft, sampleRate, FreqVecRange.Whole);

            return ComputePSD(Pxx, F, nfft, sampleRate, freqRange, exportMode);
        }

        /// <summary>
        /// Complex-signal counterpart of the vector version, with the same segment and trace rules.
        /// </summary>
        internal static (Complex[] Pxx, double[] F) LocalComputeSpectra(Complex[] x, Complex[] y, int nfft, double sampleRate, int[] start, int[] stop, double[] window,
            int k, FrequencyRange freqRange, TraceMode traceMode = TraceMode.Average, ExportMode exportMode = ExportMode.PowerSpectrumDensity)
        {
            Complex[] Pxx, Pxx1;
            switch (traceMode)
            {
                case TraceMode.MaxHold:
                    Pxx = ArrayUtility.RealToComplex(MathNet.Numerics.Generate.Repeat(nfft, double.NegativeInfinity));
                    break;
                case TraceMode.MinHold:
                    Pxx = ArrayUtility.RealToComplex(MathNet.Numerics.Generate.Repeat(nfft, double.PositiveInfinity));
                    break;
                default:
                    Pxx = new Complex[nfft];
                    break;
            }
            for (int i = 0; i < k; i++)
            {
                if (y == null)
                {
                    Pxx1 = ComputePeriodogram(x.SubArray(start[i] - 1, stop[i] - start[i] + 1), null, window, nfft, sampleRate, freqRange,
                    exportMode).Pxx;
                }
                else
                {
                    Pxx1 = ComputePeriodogram(x.SubArray(start[i] - 1, stop[i] - start[i] + 1), y.SubArray(start[i] - 1, stop[i] - start[i] + 1), window, nfft, sampleRate, freqRange,
                exportMode).Pxx;
                }

                switch (traceMode)
                {
                    case TraceMode.Average:
                        ArrayUtility.Add(ref Pxx, Pxx1);
                        break;
                    case TraceMode.MaxHold:
                        for (int j = 0; j < Pxx.Length; j++)
                        {
                            Pxx[j] = new Complex(Math.Max(Pxx[j].Real, k * Pxx1[j].Real), 0);
                        }
                        break;
                    default:
                        for (int j = 0; j < Pxx.Length; j++)
                        {
                            Pxx[j] = new Complex(Math.Min(Pxx[j].Real, k * Pxx1[j].Real), 0);
                        }
                        break;
                }
            }
            Pxx = Pxx.Divide(k);

            double[] F = PSDFreqVec(nfft, sampleRate, FreqVecRange.Whole);

            return ComputePSD(Pxx, F, nfft, sampleRate, freqRange, exportMode);
        }

        /// <summary>
        /// 矩阵x和y的Periodogram
        /// </summary>
        /// <param name="x">信号矩阵1</param>
        /// <param name="y">信号矩阵2</param>
        /// <param name="nfft">DFT点数</param>
        /// <param name="sampleRate">采样率</param>
        /// <param name="window">加窗</param>
        /// <param name="k">段数</param>
        /// <param name="freqRange">频番范围</param>
        /// <param name="exportMode">功率类型</param>
        /// <returns>频谱Pxx和频率向量F</returns>
        internal static (Complex[,] Pxx, double[] F) LocalComputeSpectra(double[,] x, double[,] y, int nfft, double sampleRate, int[] start, int[] stop, double[] window,
           int k, FrequencyRange freqRange, TraceMode traceMode = TraceMode.Average, ExportMode exportMode = ExportMode.PowerSpectrumDensity)
        {
            Complex[,] Pxx, Pxx1;
            int N = x.GetLength(1);
            double[] F;
            switch (traceMode)
            {
                case TraceMode.MaxHold:
                    // The hold starting values are replicated into nfft rows by N channel columns.
                    Pxx = ArrayUtility.RealToComplex(ArrayUtility.Replicate(MathNet.Numerics.Generate.Repeat(nfft, double.NegativeInfinity), N, Direction.Column));
                    break;
                case TraceMode.MinHold:
                    Pxx = ArrayUtility.RealToComplex(ArrayUtility.Replicate(MathNet.Numerics.Generate.Repeat(nfft, double.PositiveInfinity), N, Direction.Column));
                    break;
                default:
                    Pxx = new Complex[nfft, N];
                    break;
            }
            for (int i = 0; i < k; i++)
            {
                if (y == null)
                {
                    // Segments are row ranges, so every channel is cut at the same samples.
                    Pxx1 = ComputePeriodogram(x.SubArray(start[i] - 1, stop[i] - start[i] + 1, Direction.Row), null, window, nfft, sampleRate, freqRange,
                    exportMode).Pxx;
                }
                else
                {
                    double[,] x1 = x.SubArray(start[i] - 1, stop[i] - start[i] + 1, Direction.Row);
                    double[,] y1 = y.SubArray(start[i] - 1, stop[i] - start[i] + 1, Direction.Row);
                    Pxx1 = ComputePeriodogram(x1, y1, window, nfft, sampleRate, freqRange,
                exportMode).Pxx;
                }

                // The trace rule is applied element by element over nfft rows and all N channels.
                for (int l = 0; l < nfft; l++)
                {
                    for (int j = 0; j < N; j++)
                    {
                        switch (traceMode)
                        {
                            case TraceMode.Average:
                                Pxx[l, j] += Pxx1[l, j];
                                break;
                            case TraceMode.MaxHold:
                                Pxx[l, j] = new Complex(Math.Max(Pxx[l, j].Real, k * Pxx1[l, j].Real), 0);
                                break;
                            default:
                                Pxx[l, j] = new Complex(Math.Min(Pxx[l, j].Real, k * Pxx1[l, j].Real), 0);
                                break;
                        }
                    }
                }
            }
            // Multiplying by 1/k is the same final division by k as in the vector versions.
            ArrayUtility.Multiply(ref Pxx, new Complex(1.0 / k, 0));
            F = PSDFreqVec(nfft, sampleRate, FreqVecRange.Whole);

            return ComputePSD(Pxx, F, nfft, sampleRate, freqRange, exportMode);
        }

        internal static (Complex[,] Pxx, double[] F) LocalComputeSpectra(Complex[,] x, Complex[,] y, int nfft, double sampleRate, int[] start, int[] stop, double[] window,
           int k, FrequencyRange freqRange, TraceMode traceMode = TraceMode.Average, ExportMode exportMode = ExportMode.PowerSpectrumDensity)
        {
            Complex[,] Pxx, Pxx1;
            int N = x.GetLength(1);
            double[] F;
            switch (traceMode)
            {
                case TraceMode.MaxHold:
                    Pxx = ArrayUtility.RealToComplex(ArrayUtility.Replicate(MathNet.Numerics.Generate.Repeat(nfft, double.NegativeInfinity), N, Direction.Column));
                    break;
                case TraceMode.MinHold:
                    Pxx = ArrayUtility.RealToComplex(ArrayUtility.Replicate(MathNet.Numerics.Generate.Repeat(nfft, double.PositiveInfinity), N, Direction.Column));
                    break;
                default:
                    Pxx = new Complex[nfft, N];
                    break;
            }
            for (int i = 0; i < k; i++)
            {
                if (y == null)
                {
                    Pxx1 = ComputePeriodogram(x.SubArray(start[i] - 1, stop[i] - start[i] + 1, Direction.Row), null, window, nfft, sampleRate, freqRange,
                    exportMode).Pxx;
                }
                else
                {
                    Complex[,] x1 = x.SubArray(start[i] - 1, stop[i] - start[i] + 1, Direction.Row);
                    Complex[,] y1 = y.SubArray(start[i] - 1, stop[i] - start[i] + 1, Direction.Row);
                    Pxx1 = ComputePeriodogram(x1, y1, window, nfft, sampleRate, freqRange,
                exportMode).Pxx;
                }

                for (int l = 0; l < nfft; l++)
                {
                    for (int j = 0; j < N; j++)
                    {
                        switch (traceMode)
                        {
                            case TraceMode.Average:
                                Pxx[l, j] += Pxx1[l, j];
                                break;
                            case TraceMode.MaxHold:
                                Pxx[l, j] = new Complex(Math.Max(Pxx[l, j].Real, k * Pxx1[l, j].Real), 0);
                                break;
                            default:
                                Pxx[l, j] = new Complex(Math.Min(Pxx[l, j].Real, k * Pxx1[l, j].Real), 0);
                                break;
                        }
                    }
                }
            }
            // The complex-matrix form ends with ArrayUtility.Divide by k, which plays the same
            // role.
            ArrayUtility.Divide(ref Pxx, k);
            F = PSDFreqVec(nfft, sampleRate, FreqVecRange.Whole);

            return ComputePSD(Pxx, F, nfft, sampleRate, freqRange, exportMode);
        }

        /// <summary>
        /// Moves each bin's power to the grid bin nearest its corrected frequency and accumulates
        /// whatever lands on the same bin. The position is (fcorr - f[0])·(N-1)/(f[N-1] - f[0]),
        /// rounded to an integer.
        /// </summary>
        internal static Complex[] ReassignPeriodogram(Complex[] pxx, double[] f, double[] fcorr, FrequencyRange freqRange)
        {

            int N = f.Length;
            double fStart = f[0];
            double fEnd = f.Last();
            int[] floc = new int[fcorr.Length];
            switch (freqRange)
            {
                case FrequencyRange.TwoSided:
                    for (int i = 0; i < floc.Length; i++)
                    {
                        // TwoSided passes the index through ArrayUtility.Mod with N. On f = 0..7
                        // (N = 8), a corrected frequency of 7.6 rounds to 8 and maps to bin 0.
                        floc[i] = (int)ArrayUtility.Mod(Math.Round((fcorr[i] - fStart) * (N - 1) / (fEnd - fStart)), N);
                    }
                    break;
                default:
                    for (int i = 0; i < floc.Length; i++)
                    {
                        // Other ranges keep the raw index, so a corrected frequency past either
                        // end of f gives an index outside 0..N-1, and that bin is dropped below.
                        floc[i] = (int)Math.Round((fcorr[i] - fStart) * (N - 1) / (fEnd - fStart));
                    }
                    break;
            }
            // index1 is all zeros, so everything accumulates into a single column.
            int[] index1 = MathNet.Numerics.Generate.Repeat(N, 0);
            List<int> tempList = new List<int>();
            for (int i = 0; i < floc.Length; i++)
            {
                // Only bins whose target lies in 0..N-1 are kept, and their positions select the
                // matching entries of floc, index1 and pxx.
                if (floc[i] >= 0 && floc[i] < N)
                {
                    tempList.Add(i);
                }
            }
            int[] index = tempList.ToArray();
            floc = ArrayUtility.SubArray(floc, index);
            index1 = ArrayUtility.SubArray(index1, index);
            pxx = ArrayUtility.SubArray(pxx, index);
            // AccumArray collects the kept pxx values into an N-by-1 grid at rows floc, and column
            // 0 is returned as a reassigned spectrum of length N.
            return ArrayUtility.SubArray(ArrayUtility.AccumArray(floc, index1, pxx, new int[] { N, 1 }), 0, Direction.Column);
        }

        /// <summary>
        /// In the matrix form, fcorr and pxx (N bins by M channels) are flattened column by column,
        /// so element i of each refers to the same bin and channel. N comes from f, so pxx and
        /// fcorr need f.Length rows.
        /// </summary>
        internal static Complex[,] ReassignPeriodogram(Complex[,] pxx, double[] f, double[,] fcorr, FrequencyRange freqRange)
        {
            int M = pxx.GetLength(1);
            int N = f.Length;
            double fStart = f[0];
            double fEnd = f.Last();
            double[] corr = ArrayUtility.Reshape(fcorr, Direction.Column);
            int[] floc = new int[corr.Length];

            switch (freqRange)
            {
                case FrequencyRange.TwoSided:

                    for (int i = 0; i < floc.Length; i++)
                    {
                        floc[i] = (int)ArrayUtility.Mod(Math.Round((corr[i] - fStart) * (N - 1) / (fEnd - fStart)), N);
                    }
                    break;
                default:
                    for (int i = 0; i < floc.Length; i++)
                    {
                        floc[i] = (int)Math.Round((corr[i] - fStart) * (N - 1) / (fEnd - fStart));
                    }
                    break;
            }
            // Each element is given its channel's column index (0..M-1), so every channel's power
            // accumulates into its own column.
            int[,] index1 = MathNet.Numerics.Generate.LinearRangeInt32(0, M - 1).Replicate(N, Direction.Row);
            Complex[] pxx1 = ArrayUtility.Reshape(pxx, Direction.Column);
            List<int> tempList = new List<int>();
            for (int i = 0; i < floc.Length; i++)
            {
                // This is the same in-range filter as the vector form, applied to the flattened
                // positions of all channels together.
                if (floc[i] >= 0 && floc[i] < N)
                {
                    tempList.Add(i);
                }
            }
            floc = ArrayUtility.SubArray(floc, tempList.ToArray());
            // index1 is flattened in the same column order, so its channel labels line up with
            // floc and pxx1.
            int[] index12 = ArrayUtility.Reshape(index1, Direction.Column);
            index12 = ArrayUtility.SubArray(index12, tempList.ToArray());//accumarray需要的index1参数，需要处理为列向量
            pxx1 = ArrayUtility.SubArray(pxx1, tempList.ToArray());
            // The result is N by M: each kept value goes to row floc and to its channel's column.
            return ArrayUtility.AccumArray(floc, index12, pxx1, new int[] { N, M });
        }

        /// <summary>
        /// 计算频谱函数分析各频谱样点处的频宽
        /// </summary>
        /// <param name="w">角频率向量</param>
        /// <returns>每个样点的频宽</returns>
        internal static double[] SpectralFreqWidth(double[] w)
        {
            // Returns one width per sample of w: the differences between neighbours, plus one
            // extra average spacing deltaW = (last - first)/(count - 1).
            var diffW = ArrayUtility.Diff(w);
            double deltaW = (w.Last() - w[0]) / (w.Length - 1);
            // When w starts at 0 the extra width goes first, otherwise it goes last. For w = 0, 1,
            // 3 the differences are 1, 2 and deltaW is 1.5, so the result is 1.5, 1, 2.
            if (w[0] == 0)
            {
                diffW = ArrayUtility.BuildArray(new double[] { deltaW }, diffW);
            }
            else
            {
                diffW = ArrayUtility.BuildArray(diffW, new double[] { deltaW });
            }
            return diffW;
        }
        #endregion




        #region 插值函数
        /// <summary>
        /// 在频率向量F中插值出某一个点的功率
        /// </summary>
        /// <param name="cumPwr">频谱的积分</param>
        /// <param name="cumF">频谱的频率向量</param>
        /// <param name="f">要插值的频率点</param>
        /// <returns>频率点f处的功率</returns>
        internal static double InterpPower(double[] cumPwr, double[] cumF, double f)
        {
            double ans;
            // cumF must be ascending, and index is its first entry at or above f.
            int index = Array.FindIndex(cumF, num => f <= num);

            if (index != -1)
            {
                if (index == 0)
                {
                    // An f at or below cumF[0] uses the line through the first two points, so it
                    // extrapolates below the grid and needs at least two points.
                    ans = cumPwr[0] + (cumPwr[1] - cumPwr[0]) * (f - cumF[0]) / (cumF[1] - cumF[0]);

                }
                else
                {
                    // Interpolates linearly between points index-1 and index. With cumF = 0, 10,
                    // 20, cumPwr = 0, 4, 6 and f = 15, index is 2, giving 6 + (4 - 6)(15 - 20)/(10
                    // - 20) = 5.
                    ans = cumPwr[index] + (cumPwr[index - 1] - cumPwr[index]) * (f - cumF[index]) / (cumF[index - 1] - cumF[index]);
                }
            }
            else
            {
                // An f above the last cumF gives NaN, because there is no upward extrapolation.
                ans = double.NaN;
            }
            return ans;
        }

        //在功率谱P中插值出某一个点的频域坐标
        internal static double InterpFreq(double[] cumPwr, double[] cumF, double p)
        {
            double ans;
            // This is the inverse lookup: cumPwr must be ascending, and index is its first value
            // at or above p.
            int index = Array.FindIndex(cumPwr, num => p <= num);
            if (index != -1)
            {
                if (index == 0)
                {
                    // A p at or below cumPwr[0] uses the first segment, which extrapolates
                    // downward.
                    index = 1;
                }
                // Reversing the earlier example, p = 5 gives index 2, so the result is 10 + (20 -
                // 10)(5 - 4)/(6 - 4) = 15.
                ans = cumF[index - 1] + (cumF[index] - cumF[index - 1]) * (p - cumPwr[index - 1]) / (cumPwr[index] - cumPwr[index - 1]);
            }
            else
            {
                // A p above the final cumulative power gives NaN.
                ans = double.NaN;
            }
            return ans;
        }
        #endregion
    }
}
