/*
 * Internal helpers for the filter-analysis code: equalising and trimming numerator/denominator
 * lengths, classifying coefficient symmetry, normalising by the leading nonzero denominator term,
 * choosing an interpolation grid size, and linear convolution of real or complex sequences. The
 * methods share no state and do not call each other, so each can be used alone.
 */
using ZendaRio.JY.DSP.Utility.Filter1D.Transform;
using ZendaRio.JY.DSP.Utility.Window1D;
using System;
using System.Linq;

namespace ZendaRio.JY.DSP.Utility.Filter1D
{
    internal static class FilterHelper
    {
        internal static (double[] left, double[] right) Eqtflength(double[] num, double[] den)
        {
            // Both vectors are zero-padded to the longer length and then cut back to just past the
            // last nonzero entry of either. For num=[1,2,0] and den=[1], den1 becomes [1,0,0],
            // idx1=1 and idx2=0, so maxidx=2 and the result is ([1,2],[1,0]).
            var num1 = ArrayUtility.BuildArray(num, new double[Math.Max(0, den.Length - num.Length)]);
            var den1 = ArrayUtility.BuildArray(den, new double[Math.Max(0, num.Length - den.Length)]);
            var idx2 = Array.FindLastIndex(den1, x => x != 0);
            var idx1 = Array.FindLastIndex(num1, x => x != 0);
            // An all-zero numerator gives idx1=-1, so at least one element is still kept.
            var maxidx = Math.Max(idx2 + 1, (idx1 == -1 ? 1 : idx1 + 1));
            return (num1.SubArray(0, maxidx), den1.SubArray(0, maxidx));
        }
        internal static string Symmetrytest(double[] b, bool removezerosFlag = true, double tol = double.NaN)
        {
            if (double.IsNaN(tol))
            {
                tol = 3.6669e-11;
            }
            if (removezerosFlag)
            {
                b = b.RemoveZeros();
            }
            // The largest absolute difference between b and its reverse measures symmetry; an
            // empty b gives 0 through DefaultIfEmpty and is reported as symmetric.
            var mmin = b.Zip(b.Reverse(), (a1, b1) => a1 - b1).Select(num => Math.Abs(num)).DefaultIfEmpty(0).Max();
            if (mmin <= tol)
            {
                return "symmetric";
            }
            // The sum with the reverse tests antisymmetry; an empty b has already returned above,
            // so Max needs no default here.
            mmin = b.Zip(b.Reverse(), (a1, b1) => a1 + b1).Select(num => Math.Abs(num)).Max();
            if (mmin <= tol)
            {
                return "antisymmetric";
            }
            return "none";
        }
        internal static (double[], double[]) Normalize(double[] b, double[] a)
        {
            var num = b;
            var den = a;
            // Leading zeros of the denominator are skipped so that the first remaining term
            // becomes 1 after division.
            var idx = Array.FindIndex(den, i => i != 0);
            den = den.Skip(idx).ToArray();
            // num is divided first; den[0] inside the next Select still reads the old value
            // because ToArray runs before den is reassigned.
            var num1 = num.Select(x => x / den[0]).ToArray();
            den = den.Select(x => x / den[0]).ToArray();
            return (num1, den);
        }
        internal static (int, int) Getinterpfrequencies(int n, bool whole)
        {
            // The grid is widened to at least 8192 points: for n=512 and whole=false,
            // nw=ceil(8192/512)=16, giving (8192,16); with whole=true, nw=32, giving (16384,32).
            var minwidth = Math.Pow(2, 13);
            int nw;
            if (n < minwidth)
            {
                nw = (int)Math.Ceiling(minwidth / n);
                if (whole)
                {
                    nw *= 2;
                }
            }
            else
            {
                nw = whole ? 2 : 1;
            }
            return (n * nw, nw);
        }
        internal static double[] Convolve(double[] x, double[] y, Shape shape = Shape.Full, Algorithm algorithm = Algorithm.FrequencyDomain)
        {
            if (x.Length == 0 || y.Length == 0)
            {
                throw new Exception("不能为空数组");
            }
            var nx = x.Length;
            var ny = y.Length;
            // nfft is the full linear-convolution length, so zero-padding both FFTs to it makes
            // their circular product equal the linear convolution.
            var nfft = ny + nx - 1;
            double[] result = new double[nfft];
            if (algorithm == Algorithm.Direct)
            {
                for (int ii = 0; ii < nfft; ii++)
                {
                    for (int jj = 0; jj < nx; jj++)
                    {
                        //this convolution algorithm is the most general way of doing it, but it can be much more efficient to leverage the commutative
                        //property of convolution to always use the shorter kernel (i.e. y) for the flipping operation (i.e. x)
                        //however, the results are identical...
                        double i = ii - jj;
                        // Each output ii sums x[jj]*y[ii-jj] over valid indices; for x=[1,2] and
                        // y=[1,1] this gives [1,3,2].
                        if (i >= 0 && i < ny)
                            result[ii] += x[jj] * y[(int)i];
                    }
                }
            }
            else
            {
                var ld1 = Fourier.Forward(x.Select(num => new System.Numerics.Complex(num, 0)).ToArray(), nfft);
                var ld2 = Fourier.Forward(y.Select(num => new System.Numerics.Complex(num, 0)).ToArray(), nfft);
                // Only real parts are kept, since real inputs give a real convolution up to
                // rounding.
                result = Fourier.Inverse(ld1.Zip(ld2, (a, b) => a * b).ToArray(), nfft).Select(num => num.Real).ToArray();
            }
            if (shape == Shape.Full)
            {
                return result;
            }
            else if (shape == Shape.Same)
            {
                // Same keeps the part of length nx taken by Center.
                return result.Center(nx);
            }
            var newsize = 0;
            if (y.Length == 0)
            {
                newsize = x.Length;
            }
            else
            {
                // Valid keeps nx-ny+1 samples, floored at 0 when y is longer than x.
                newsize = Math.Max(x.Length - y.Length + 1, 0);
            }
            return result.Center(newsize);
        }
        internal static System.Numerics.Complex[] Convolve(System.Numerics.Complex[] x, System.Numerics.Complex[] y, Shape shape = Shape.Full)
        {
            if (x.Length == 0 || y.Length == 0)
            {
                throw new Exception("不能为空数组");
            }

            var nx = x.Length;
            var ny = y.Length;
            var nfft = ny + nx - 1;
            // The complex overload always uses the FFT path and keeps the full complex result.
            var ld1 = Fourier.Forward(x, nfft);
            var ld2 = Fourier.Forward(y, nfft);
            var result = Fourier.Inverse(ld1.Zip(ld2, (a, b) => a * b).ToArray(), nfft);
            if (shape == Shape.Full)
            {
                return result;
            }
            else if (shape == Shape.Same)
            {
                return result.Center(nx);
            }
            var newsize = 0;
            if (y.Length == 0)
            {
                newsize = x.Length;
            }
            else
            {
                newsize = Math.Max(x.Length - y.Length + 1, 0);
            }
            return result.Center(newsize);
        }
    }
}
