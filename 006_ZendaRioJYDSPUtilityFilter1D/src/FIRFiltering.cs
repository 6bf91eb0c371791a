/*
 * Applies FIR filters to single signals and to matrices whose rows are samples and columns are
 * channels, using FFT overlap-add convolution, a direct time-domain recursion, or Savitzky-Golay
 * smoothing built on the direct filter. The FFT path picks a transform length and block size,
 * transforms the coefficients once, then adds each block's inverse transform into the output. The
 * direct paths keep a delay state of b.Length - 1 values; overloads that return that state or take
 * it by ref let a caller split a long signal into consecutive calls. The two-argument 1D FIRFilter
 * and the 1D SgolayFilter wrap the signal as one column and delegate to the matrix versions.
 */
using System;
using System.Linq;
using System.Numerics;
using MathNet.Numerics;
using MathNet.Numerics.LinearAlgebra;

namespace ZendaRio.JY.DSP.Utility.Filter1D
{
    /// <summary>
    /// FIR滤波器
    /// </summary>
    public static class FIRFiltering
    {
        #region FFT快速卷积
        /// <summary>
        /// FIR滤波算法（快速FFT卷积算法）
        /// </summary>
        /// <param name="b">分子系数</param>
        /// <param name="x">原始信号</param>
        public static double[] FFTFilter(double[] b, double[] x)
        {
            // Overlap-add: x is cut into blocks of ngrp samples, each zero-padded to nfft,
            // multiplied by the spectrum of b and inverse-transformed; nfft equals at least ngrp +
            // nb - 1, so a block's full convolution never wraps around.
            int nx = x.Length;
            int nb = b.Length;
            int nfft, ngrp;

            //依据分子系数和原始信号长度判断FFT长度和分组数量
            if (nb >= nx || nb >= Math.Pow(2, 20))
            {
                // One block holds the whole signal, so the FFT length is the smallest power of two
                // fitting the convolution length nb + nx - 1; e.g. nb = 5, nx = 4 gives 8.
                nfft = Euclid.CeilingToPowerOfTwo(nb + nx - 1);
                ngrp = nx;
            }
            else
            {
                // Per-block cost weights, one for each candidate FFT length 2^1 through 2^21 in
                // order; below they are used only through their alignment with those lengths and
                // their relative size.
                double[] crossVector = new double[] { 18, 59, 138, 303, 660, 1441,
                    3150, 6875, 14952, 32373, 69762, 149647,
                    319644, 680105, 1.441974e6, 3.047619e6,6.422736e6, 13500637, 28311786, 59244791, 123821613.19 };
                // Generate.LinearRangeInt32(1, 21) is inclusive, giving 21 powers of two to match
                // the 21 weights.
                int[] nfftCanditates = Generate.LinearRangeInt32(1, 21).Select(num => (int)Math.Pow(2, num)).ToArray();
                // Keeps only lengths of at least nb, so each block has room for at least one new
                // sample (ngrp ≥ 1).
                nfftCanditates = nfftCanditates.Where(num => num > nb - 1).ToArray();
                // The kept lengths are the largest ones, so their weights are taken from the end
                // of the table to stay aligned.
                double[] crossCanditates = crossVector.Skip(crossVector.Length - nfftCanditates.Length).ToArray();
                int[] ngrpCanditates = nfftCanditates.Select(num => num - nb + 1).ToArray();
                // Cost is blocks needed times per-block weight; e.g. nb = 3, nx = 10 gives nfft 4,
                // 8, 16 with ngrp 2, 6, 14 and costs 5·59 = 295, 2·138 = 276, 1·303 = 303, so nfft
                // = 8, ngrp = 6 win; Item2 is used as the index of the minimum.
                int indexMin = ArrayUtility.Min(Enumerable.Zip(ngrpCanditates, crossCanditates, (a1, b1) => Math.Ceiling(nx / (double)a1) * b1).ToArray()).Item2;
                nfft = nfftCanditates[indexMin];
                ngrp = ngrpCanditates[indexMin];
            }

            //求取滤波器的快速傅里叶变换值
            Complex[] B = Transform.Fourier.Forward(b, nfft);
            // Sized to x: convolution tails past the last input sample are discarded, so output
            // length equals input length.
            Complex[] y = new Complex[x.Length];
            int start = 0;
            while (start < nx)
            {
                int last = Math.Min(start + ngrp - 1, nx);
                Complex[] Xk;
                // A one-sample block zero-padded to nfft has a flat spectrum equal to that sample
                // at every bin, so the transform is skipped.
                if (last == start)
                {
                    Xk = Generate.Repeat(nfft, new Complex(x[start], 0));
                }
                else
                {
                    // Takes samples start through last and zero-pads them to nfft.
                    Xk = Transform.Fourier.Forward(x.Take(last + 1).Skip(start).ToArray(), nfft);
                }

                // The pointwise spectrum product equals the block's linear convolution with b
                // because nfft leaves room for its full length.
                var YkTemp = Transform.Fourier.Inverse(Enumerable.Zip(Xk, B, (a1, b1) => a1 * b1).ToArray(), double.NaN);
                // A block's result spans nfft samples from start and overlaps the following
                // blocks; it is clipped at the signal end.
                int lastIndex = Math.Min(nx - 1, start + nfft - 1);
                for (int i = start; i <= lastIndex; i++)
                {
                    // Adding rather than assigning sums in the overlapping tails of earlier
                    // blocks.
                    y[i] += YkTemp.Take(lastIndex - start + 1).ToArray()[i - start];
                }
                start = start + ngrp;
            }

            // Input and coefficients are real, so the imaginary parts hold only rounding residue
            // and are dropped.
            return y.Select(num => num.Real).ToArray();
        }

        /// <summary>
        /// FIR滤波算法（快速FFT卷积算法）
        /// </summary>
        /// <param name="b">分子系数</param>
        /// <param name="x">原始信号</param>
        public static double[,] FFTFilter(double[,] b, double[,] x)
        {
            // Each column of b is paired with the same column of x, so the channel counts must
            // match.
            if (x.GetLength(1) != b.GetLength(1))
            {
                throw new Exception("系数数组和信号数组列数必须相等");
            }

            int nx = x.GetLength(0);
            int nb = b.GetLength(0);
            int nfft, ngrp;

            //依据分子系数和原始信号长度判断FFT长度和分组数量
            if (nb >= nx || nb >= Math.Pow(2, 20))
            {
                // Same FFT length and block size choice as the 1D overload, with row counts as
                // lengths.
                nfft = Euclid.CeilingToPowerOfTwo(nb + nx - 1);
                ngrp = nx;
            }
            else
            {
                double[] crossVector = new double[] { 18, 59, 138, 303, 660, 1441,
                    3150, 6875, 14952, 32373, 69762, 149647,
                    319644, 680105, 1.441974e6, 3.047619e6,6.422736e6, 13500637, 28311786, 59244791, 123821613.19 };
                int[] nfftCanditates = Generate.LinearRangeInt32(1, 21).Select(num => (int)Math.Pow(2, num)).ToArray();
                nfftCanditates = nfftCanditates.Where(num => num > nb - 1).ToArray();
                double[] crossCanditates = crossVector.Skip(crossVector.Length - nfftCanditates.Length).ToArray();
                int[] ngrpCanditates = nfftCanditates.Select(num => num - nb + 1).ToArray();
                int indexMin = ArrayUtility.Min(Enumerable.Zip(ngrpCanditates, crossCanditates, (a1, b1) => Math.Ceiling(nx / (double)a1) * b1).ToArray()).Item2;
                nfft = nfftCanditates[indexMin];
                ngrp = ngrpCanditates[indexMin];
            }

            //求取滤波器的快速傅里叶变换值
            Complex[,] B = Transform.Fourier.Forward(b, nfft, Direction.Column);
            Complex[,] y = new Complex[x.GetLength(0), x.GetLength(1)];
            int start = 0;
            while (start < nx)
            {
                // Here last is clipped to nx - 1, the final valid row index.
                int last = Math.Min(start + ngrp - 1, nx - 1);
                Complex[,] Xk;
                if (last == start)
                {
                    // A single-row block has a flat spectrum in every column, so that row is
                    // repeated nfft times instead of transformed.
                    Xk = ArrayUtility.Replicate(ArrayUtility.SubArray(x, start, Direction.Row).Select(num => new Complex(num, 0)).ToArray(), nfft, Direction.Row);
                }
                else
                {
                    // Rows start through last of every channel, zero-padded to nfft and
                    // transformed down each column.
                    Xk = Transform.Fourier.Forward(ArrayUtility.SubArray(x, start, last - start + 1, Direction.Row), nfft, Direction.Column);
                }

                var YkTemp = Transform.Fourier.Inverse(ArrayUtility.Multiply(Xk, B), double.NaN, Direction.Column);
                int lastIndex = Math.Min(nx - 1, start + nfft - 1);
                for (int i = start; i <= lastIndex; i++)
                {
                    for (int j = 0; j < x.GetLength(1); j++)
                    {
                        // Overlap-add per channel, clipped to nx rows as in the 1D overload.
                        y[i, j] += ArrayUtility.SubArray(YkTemp, 0, lastIndex - start + 1, Direction.Row)[i - start, j];
                    }
                }
                start = start + ngrp;
            }

            return y.ToReal();
        }
        #endregion

        #region 直接差分方程滤波
        /// <summary>
        /// FIR滤波算法（差分方程）
        /// </summary>
        /// <param name="b">分子系数</param>
        /// <param name="x">原始信号</param>
        public static double[] FIRFilter(double[] b, double[] x)
        {
            // Wraps x as a one-column matrix, filters it, and takes column 0 back.
            return FIRFilter(b, x.BuildArray(Direction.Column)).SubArray(0, Direction.Column);
        }

        /// <summary>
        /// FIR滤波算法（差分方程）
        /// </summary>
        /// <param name="b">分子系数</param>
        /// <param name="x">原始信号</param>
        public static double[,] FIRFilter(double[] b, double[,] x)
        {
            if (b == null)
            {
                // With no coefficients the input array itself is returned, not a copy.
                return x;
            }

            double[,] y = new double[x.GetLength(0), x.GetLength(1)];
            int nFilter;
            int offset;
            double[] memoryS;
            double[] coeff;

            //滤波器初始化
            nFilter = b.Length;
            // Coefficients are stored twice in a row so the inner loop can index them linearly
            // from q = nFilter - offset without wrapping modulo nFilter.
            coeff = new double[nFilter << 1];
            for (int i = 0; i < nFilter; i++)
            {
                coeff[i] = coeff[nFilter + i] = b[i];
            }

            //滤波流程
            for (int i = 0; i < x.GetLength(1); i++)
            {
                // Each channel starts from an empty delay line, as if filtered alone.
                offset = 0;
                memoryS = new double[nFilter];
                for (int j = 0; j < x.GetLength(0); j++)
                {
                    // The circular delay line runs backwards: offset steps down, wraps from 0 to
                    // nFilter - 1, and the newest sample overwrites the oldest there.
                    offset = (offset != 0) ? offset - 1 : nFilter - 1;
                    memoryS[offset] = x[j, i];

                    double Yn = 0;
                    int k = 0;
                    // This start maps memoryS[offset], the newest sample, to coeff[nFilter] = b[0]
                    // and each older sample to the next coefficient; e.g. nFilter = 3, second
                    // sample: offset = 1, q = 2, sum = 0·b[2] + x1·b[0] + x0·b[1].
                    int q = nFilter - offset;
                    while (k < nFilter)
                    {
                        Yn += memoryS[k] * coeff[q];
                        k++;
                        q++;
                    }
                    y[j, i] = Yn;
                }
            }

            return y;
        }

        /// <summary>
        /// FIR滤波算法（差分方程，保存滤波器状态）
        /// </summary>
        /// <param name="b">分子系数</param>
        /// <param name="x">原始信号</param>
        /// <param name="z">初始条件</param>
        public static (double[], double[]) FIRFilter(double[] b, double[] x, double[] z = null)
        {

            //初始滤波条件置零
            int n = b.Length;
            // The state holds nb - 1 values: shares of past inputs still owed to upcoming outputs.
            if (z != null && z.Length != n - 1)
            {
                throw new Exception("初始条件数组必须等于b和a长度的最大值-1");
            }

            double[] zi;
            if (z == null)
            {
                zi = new double[b.Length - 1];
            }
            else
            {
                // Copies z so the caller's array stays unchanged; the final state is returned
                // separately.
                zi = new double[z.Length];
                Array.Copy(z, zi, z.Length);
            }

            //开始滤波
            double[] out_signal = new double[x.Length];
            for (int i = 0; i < out_signal.Length; i++)
            {
                // Each output is the current input times b[0] plus the first pending state; the
                // state then shifts down one slot with the new input's shares added.
                out_signal[i] = b[0] * x[i] + zi[0];
                // Ascending j reads z[j] before it is overwritten; for nb = 3 and zero state, x0
                // gives y0 = b0·x0 and z = [b1·x0, b2·x0], then x1 gives y1 = b0·x1 + b1·x0.
                for (int j = 1; j < n - 1; j++)
                {
                    zi[j - 1] = b[j] * x[i] + zi[j];
                }
                // The last slot has no older state to carry, so it takes only the new input's
                // share.
                zi[n - 2] = b[n - 1] * x[i];
            }
            // Passing the returned state as z to the next call continues filtering as if both
            // signals were one.
            return (out_signal, zi);
        }

        /// <summary>
        /// FIR滤波算法（差分方程）
        /// </summary>
        /// <param name="b">分子系数</param>
        /// <param name="x">原始信号</param>
        /// <param name="z">初始条件（单边向量）</param>
        public static double[] FIRFilter(double[] b, double[] x, ref double[] z)
        {
            int n = b.Length;
            // A null z becomes a zero state; either way z is updated in place and handed back
            // through ref for the next block.
            if (z == null)
            {
                z = new double[b.Length - 1];
            }
            else if (z.Length != n - 1)
            {
                throw new Exception(string.Format("初始条件数组必须为{0}", n - 1));
            }
            double[] out_signal = new double[x.Length];

            //开始滤波
            for (int i = 0; i < out_signal.Length; i++)
            {
                out_signal[i] = b[0] * x[i] + z[0];
                for (int j = 1; j < n - 1; j++)
                {
                    z[j - 1] = b[j] * x[i] + z[j];
                }
                z[n - 2] = b[n - 1] * x[i];
            }
            return out_signal;
        }

        /// <summary>
        /// FIR滤波算法（差分方程，保存滤波器状态）
        /// </summary>
        /// <param name="b">分子系数</param>
        /// <param name="x">原始信号</param>
        /// <param name="zi">初始条件</param>
        /// <param name="resetFilter">重置滤波器</param>
        public static (double[], double[]) FIRFilter(double[] b, double[] x, double[] zi = null, bool resetFilter = false)
        {
            //初始滤波条件置零
            int n = b.Length;
            double[] z;
            // The | binds tighter than ||, so this reads zi == null || (zi.Length == 0 |
            // resetFilter); any of the three starts from zero state.
            if (zi == null || zi.Length == 0 | resetFilter)
            {
                // The work state has nb slots, one more than the returned state; the loop never
                // reads or writes the last slot.
                z = new double[b.Length];
            }
            else
            {
                if (zi.Length != n - 1)
                {
                    throw new Exception("初始条件数组必须等于系数长度的最大值-1");
                }
                z = new double[zi.Length + 1];
                // Copies the given state into the first nb - 1 slots, leaving the caller's zi
                // unchanged.
                Array.Copy(zi, z, zi.Length);
            }

            //开始滤波
            double[] out_signal = new double[x.Length];
            for (int i = 0; i < out_signal.Length; i++)
            {
                out_signal[i] = b[0] * x[i] + z[0];
                for (int j = 1; j < n - 1; j++)
                {
                    z[j - 1] = b[j] * x[i] + z[j];
                }
                z[n - 2] = b[n - 1] * x[i];
            }
            // SubArray(0, z.Length - 1) returns nb - 1 values, the length this overload accepts as
            // zi.
            return (out_signal, z.SubArray(0, z.Length - 1));
        }

        /// <summary>
        /// FIR滤波算法（差分方程，保存滤波器状态）
        /// </summary>
        /// <param name="b">分子系数</param>
        /// <param name="x">原始信号</param>
        /// <param name="z">初始条件</param>
        /// <param name="resetFilter">重置滤波器</param>
        public static double[] FIRFilter(double[] b, double[] x, ref double[] z, bool resetFilter = false)
        {
            //初始滤波条件置零
            int n = b.Length;
            // Same precedence as above: a null, empty or reset state is replaced with nb - 1 zeros
            // and returned through ref.
            if (z == null || z.Length == 0 | resetFilter)
            {
                z = new double[b.Length - 1];
            }
            else if (z.Length != n - 1)
            {
                throw new Exception("初始条件数组必须等于系数长度的最大值-1");
            }

            //开始滤波
            double[] out_signal = new double[x.Length];
            for (int i = 0; i < out_signal.Length; i++)
            {
                out_signal[i] = b[0] * x[i] + z[0];
                for (int j = 1; j < n - 1; j++)
                {
                    z[j - 1] = b[j] * x[i] + z[j];
                }
                z[n - 2] = b[n - 1] * x[i];
            }
            return out_signal;
        }

        /// <summary>
        /// FIR滤波算法（差分方程，保存滤波器状态）
        /// </summary>
        /// <param name="b">分子系数</param>
        /// <param name="x">原始信号</param>
        /// <param name="z">初始条件</param>
        /// <param name="resetFilter">重置滤波器</param>
        public static double[,] FIRFilter(double[] b, double[,] x, ref double[,] z, bool resetFilter = false)
        {
            //初始滤波条件置零
            int n = b.Length;
            int nChannel = x.GetLength(1);
            // Null, empty or reset starts every channel from zero state.
            if ((z == null || z.Length == 0) | resetFilter)
            {
                // One state column per channel, nb - 1 rows deep, updated in place so the next
                // call resumes each channel.
                z = new double[b.Length - 1, nChannel];
            }
            else
            {
                if (z.GetLength(0) != n - 1)
                {
                    throw new Exception("初始条件数组的行数必须等于系数长度的最大值-1");
                }
                if (z.GetLength(1) != nChannel)
                {
                    throw new Exception("初始条件数组的列数必须等于通道数");
                }
            }

            //开始滤波
            double[,] out_signal = new double[x.GetLength(0), nChannel];
            // Channels are independent; each reads and writes only its own column of z.
            for (int j = 0; j < nChannel; j++)
            {
                for (int i = 0; i < out_signal.GetLength(0); i++)
                {
                    out_signal[i, j] = b[0] * x[i, j] + z[0, j];
                    for (int k = 1; k < n - 1; k++)
                    {
                        z[k - 1, j] = b[k] * x[i, j] + z[k, j];
                    }
                    z[n - 2, j] = b[n - 1] * x[i, j];
                }
            }
            return out_signal;
        }

        #endregion

        #region 谱平滑Sgolay滤波
        /// <summary>
        /// 谱平滑滤波（Savitzky-Golay滤波）
        /// </summary>
        public static double[] SgolayFilter(double[] x, int order = 3, int frameLength = 11, double[] weights = null)
        {
            // This overload's default order is 3, unlike the matrix overload's 2, and is passed on
            // explicitly.
            return SgolayFilter(x.BuildArray(Direction.Column), order, frameLength, weights).SubArray(0, Direction.Column);
        }

        /// <summary>
        /// 谱平滑滤波（Savitzky-Golay滤波）
        /// </summary>
        public static double[,] SgolayFilter(double[,] x, int order = 2, int frameLength = 11, double[] weights = null)
        {
            // Head and tail each read a full frame, and the middle needs at least one complete
            // frame.
            if (x.GetLength(0) < frameLength)
            {
                throw new Exception("信号长度不能小于帧长度");
            }

            //构建Sgolay滤波器
            var filterMatrix = FIRDesign.Sgolay(order, frameLength, weights);

            //对信号开头点进行滤波计算
            var headMatrix = filterMatrix.SubMatrix((frameLength - 1) / 2 + 1, (frameLength - 1) / 2, 0, filterMatrix.ColumnCount).FoldByDirection(FoldDirection.Horizontal);
            // The filter matrix rows past its centre row, reshaped by FoldByDirection, act on the
            // first frameLength samples taken in reverse row order (frameLength - 1 down to 0),
            // giving outputs at the start that no centred window covers.
            var headXMatrix = Matrix<double>.Build.DenseOfArray(x.SubArray(Generate.LinearRangeInt32(frameLength - 1, -1, 0), Direction.Row));
            double[,] headY = headMatrix.Multiply(headXMatrix).ToArray();

            //对信号序列进行滤波计算
            double[,] middleY = FIRFilter(filterMatrix.Row((frameLength - 1) / 2).ToArray(), x);
            // The centre row used as FIR coefficients smooths each full window; the first
            // frameLength - 1 outputs come from partial windows and are dropped, so row m belongs
            // to sample m + (frameLength - 1) / 2.
            middleY = middleY.SubArray(frameLength - 1, middleY.GetLength(0) - frameLength + 1, Direction.Row);

            //对信号结尾点进行滤波计算
            var tailMatrix = filterMatrix.SubMatrix(0, (frameLength - 1) / 2, 0, filterMatrix.ColumnCount).FoldByDirection(FoldDirection.Horizontal);
            // Mirrors the head: the rows before the centre row act on the last frameLength
            // samples, also in reverse order.
            var tailXMatrix = Matrix<double>.Build.DenseOfArray(x.SubArray(Generate.LinearRangeInt32(x.GetLength(0) - 1, -1, x.GetLength(0) - frameLength), Direction.Row));
            double[,] tailY = tailMatrix.Multiply(tailXMatrix).ToArray();

            // Stacks head, middle and tail by rows; for frameLength = 11 and head and tail rows of
            // 5 each, that is 5 + (nx - 10) + 5 = nx rows.
            return headY.BuildArray(middleY, Direction.Row).BuildArray(tailY, Direction.Row);
        }
        #endregion
    }
}
