/*
 * Wraps the MathNet FFT with Matlab scaling: forward transforms are unscaled and inverse
 * transforms divide by N. The vector methods first copy the input into a buffer of the requested
 * length through Resize, which zero-pads or truncates, so only Forward(ref) changes the array it
 * is given. The matrix methods send each row or column through the vector methods in Transform2D.
 * ChirpZ builds a convolution from the in-place Forward and the Inverse.
 */
using System;
using System.Numerics;
using MathNet.Numerics;
using MathNet.Numerics.IntegralTransforms;
using ZendaRio.JY.DSP.Utility.Spectrum;

// Declared in the namespace part 006 imports (ZendaRio.JY.DSP.Utility.Filter1D.Transform);
// part 002 reaches it through a using directive. One class serves both parts.
namespace ZendaRio.JY.DSP.Utility.Filter1D.Transform
{
    /// <summary>
    /// 傅里叶变换（与Matlab一致：正变换不缩放，逆变换除以N；长度为NaN时取输入长度，整数长度补零或截断）
    /// </summary>
    public static class Fourier
    {
        /// <summary>
        /// 实序列的DFT
        /// </summary>
        /// <param name="x">输入信号</param>
        /// <param name="n">DFT点数，NaN为输入长度</param>
        public static Complex[] Forward(double[] x, double n = double.NaN)
        {
            return Forward(x.RealToComplex(), n);
        }

        /// <summary>
        /// 复序列的DFT
        /// </summary>
        /// <param name="x">输入信号</param>
        /// <param name="n">DFT点数，NaN为输入长度</param>
        /// <param name="realInput">true时只变换实部</param>
        public static Complex[] Forward(Complex[] x, double n = double.NaN, bool realInput = false)
        {
            var buffer = Resize(x, n);
            // The imaginary parts are zeroed in the resized copy, so x keeps its own values.
            if (realInput)
            {
                for (int i = 0; i < buffer.Length; i++)
                {
                    buffer[i] = new Complex(buffer[i].Real, 0);
                }
            }
            Forward(ref buffer);
            return buffer;
        }

        /// <summary>
        /// 原位DFT
        /// </summary>
        public static void Forward(ref Complex[] x)
        {
            // An empty array is left as it is, so a zero-length request gives an empty spectrum
            // without calling MathNet.
            if (x.Length > 0)
            {
                MathNet.Numerics.IntegralTransforms.Fourier.Forward(x, FourierOptions.Matlab);
            }
        }

        /// <summary>
        /// 逆DFT（除以N）
        /// </summary>
        /// <param name="x">频谱</param>
        /// <param name="n">点数，NaN为输入长度</param>
        public static Complex[] Inverse(Complex[] x, double n = double.NaN)
        {
            // Resizing comes before the inverse, so the division uses the new length; for example,
            // 4 bins padded to 8 are divided by 8.
            var buffer = Resize(x, n);
            if (buffer.Length > 0)
            {
                MathNet.Numerics.IntegralTransforms.Fourier.Inverse(buffer, FourierOptions.Matlab);
            }
            return buffer;
        }

        /// <summary>
        /// 矩阵按行或列做DFT
        /// </summary>
        public static Complex[,] Forward(double[,] x, double n, Direction direction)
        {
            return Transform2D(x.RealToComplex(), n, direction, false);
        }

        /// <summary>
        /// 复矩阵按行或列做DFT
        /// </summary>
        public static Complex[,] Forward(Complex[,] x, double n, bool realInput, Direction direction)
        {
            // The clone keeps the caller's matrix unchanged when the imaginary parts are zeroed.
            var c = (Complex[,])x.Clone();
            if (realInput)
            {
                for (int i = 0; i < c.GetLength(0); i++)
                {
                    for (int j = 0; j < c.GetLength(1); j++)
                    {
                        c[i, j] = new Complex(c[i, j].Real, 0);
                    }
                }
            }
            return Transform2D(c, n, direction, false);
        }

        /// <summary>
        /// 复矩阵按行或列做逆DFT
        /// </summary>
        public static Complex[,] Inverse(Complex[,] x, double n, Direction direction)
        {
            return Transform2D(x, n, direction, true);
        }

        /// <summary>
        /// Chirp Z变换：X(k) = Σ x(n)·A^(-n)·W^(nk)，k = 0..m-1（Bluestein算法）
        /// </summary>
        public static Complex[] ChirpZ(double[] x, Complex W, Complex A, int m)
        {
            int n = x.Length;
            // The buffer must hold at least n + m - 1 points, so the circular convolution matches
            // the linear one for k < m. For example, n = 5 and m = 4 give 8, and n = 6 and m = 4
            // give 9, rounded up to 16.
            int length = Euclid.CeilingToPowerOfTwo(n + m - 1);
            Complex logW = Complex.Log(W);
            Complex logA = Complex.Log(A);
            var a = new Complex[length];
            var b = new Complex[length];
            for (int i = 0; i < n; i++)
            {
                // The input is premultiplied by A^(-i)·W^(i²/2), formed through exponentials of
                // the principal logarithms.
                a[i] = x[i] * Complex.Exp(-i * logA + i * (double)i / 2 * logW);
            }
            for (int k = 0; k < m; k++)
            {
                b[k] = Complex.Exp(-k * (double)k / 2 * logW);
            }
            // Negative lags -1 to -(n-1) of the chirp W^(-k²/2) wrap to the end of the buffer.
            // Because the length is at least n + m - 1, these slots start at index m or later and
            // never overwrite the lags 0 to m-1.
            for (int i = 1; i < n; i++)
            {
                b[length - i] = Complex.Exp(-i * (double)i / 2 * logW);
            }
            Forward(ref a);
            Forward(ref b);
            // Multiplying the two spectra bin by bin gives their circular convolution after the
            // inverse, which divides by length to undo the two unscaled forward transforms.
            for (int i = 0; i < length; i++)
            {
                a[i] *= b[i];
            }
            var conv = Inverse(a);
            var result = new Complex[m];
            for (int k = 0; k < m; k++)
            {
                // The postmultiplication by W^(k²/2) completes the identity nk = (n² + k² -
                // (k-n)²)/2.
                result[k] = conv[k] * Complex.Exp(k * (double)k / 2 * logW);
            }
            return result;
        }

        private static Complex[,] Transform2D(Complex[,] x, double n, Direction direction, bool inverse)
        {
            // Any direction other than Row is treated as column-wise.
            bool byColumn = direction != Direction.Row;
            int count = byColumn ? x.GetLength(1) : x.GetLength(0);
            int length = byColumn ? x.GetLength(0) : x.GetLength(1);
            // A non-NaN n is cut to an integer, so 5.7 becomes 5, and every line is padded or
            // truncated to that size.
            int size = double.IsNaN(n) ? length : (int)n;
            var result = byColumn ? new Complex[size, count] : new Complex[count, size];
            for (int c = 0; c < count; c++)
            {
                var line = new Complex[length];
                for (int i = 0; i < length; i++)
                {
                    line[i] = byColumn ? x[i, c] : x[c, i];
                }
                line = inverse ? Inverse(line, size) : Forward(line, size);
                for (int i = 0; i < size; i++)
                {
                    if (byColumn) result[i, c] = line[i]; else result[c, i] = line[i];
                }
            }
            return result;
        }

        private static Complex[] Resize(Complex[] x, double n)
        {
            int size = double.IsNaN(n) ? x.Length : (int)n;
            var buffer = new Complex[size];
            Array.Copy(x, buffer, Math.Min(size, x.Length));
            return buffer;
        }
    }
}
