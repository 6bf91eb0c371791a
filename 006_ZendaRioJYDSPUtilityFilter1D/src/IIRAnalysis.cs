using System;
using System.Linq;
using System.Collections.Generic;
using MathNet.Numerics;
using ZendaRio.JY.DSP.Utility.Filter1D.Transform;

using Complex = System.Numerics.Complex;
using Trig = MathNet.Numerics.Trig;

namespace ZendaRio.JY.DSP.Utility.Filter1D
{
    /// <summary>
    /// This class contains filter analysis values such as the frequency response of Infinite Impulse Reponse (IIR) filters.
    /// </summary>
    public static class IIRAnalysis
    {
        #region Bode

        /// <summary>
        ///     Bode plot.
        /// </summary>
        /// <param name="b"> Coefficients of numerator polynomial. </param>
        /// <param name="a"> Coefficients of denominator polynomial. </param>
        /// <param name="sampleRate"> Sample rate. </param>
        /// <param name="n"> Number of frequency points to plot. </param>
        /// <returns> mag: Magnitudes of response of filter at frequency points. phi: Phase angles of response of filter at frequency points. f: Frequency points. </returns>
        public static (double[] mag, double[] phi, double[] f) Bode(double[] b, double[] a,
                                                                    double sampleRate = 2.0, int n = 512)
        {
            var (h, f) = FrequencyResponse(b, a, sampleRate, n, false);
            var mag = h.Select(num => 20 * Math.Log10(Complex.Abs(num))).ToArray(); // Magnitude with decibel unit
            var phi = h.Select(num => Math.Atan2(num.Imaginary ,num.Real)).ToArray(); // Angel of complex vector
            phi = Unwrap(phi);
            phi = phi.Select(num => Trig.RadianToDegree(num)).ToArray();
            return (mag, phi, f);
        }

        /// <summary>
        ///     Unwrap the angle phase.
        /// </summary>
        /// <param name="phase"> Angle phase to be unwrapped. </param>
        /// <param name="tolerance"> Jump tolerance. </param>
        /// <returns> Angle phase after unwrapping. </returns>
        internal static double[] Unwrap(double[] phase, double tolerance=Math.PI)
        {
            var phaseResult = phase.ToArray();

            var div = ArrayUtility.Diff(phase);
            // Maps each raw step into [-π, π). For example, a step of 5.5 becomes 5.5 - 2π ≈
            // -0.783.
            var div_mod = div.Select(num => ArrayUtility.Mod(num + Math.PI, 2 * Math.PI) - Math.PI).ToArray();
            for (int i = 0; i < div_mod.Length; i++)
            {
                // When a difference wraps to exactly -π but the raw step was positive, keep +π so
                // that a forward half-turn stays forward.
                if (div_mod[i]== -Math.PI && div[i] > 0) // tweak to match https://www.mathworks.com/help/signal/ref/unwrap.html
                {
                    div_mod[i] = Math.PI;
                }
            }

            // The correction for each step is wrapped minus raw, which is always a multiple of 2π.
            var div_sub = div_mod.Zip(div, (a, b) => a - b).ToArray();
            for (int ii = 0; ii < div_sub.Length; ii++)
            {
                // Steps smaller than the tolerance are treated as genuine phase change and get no
                // correction.
                if (Math.Abs(div[ii]) < tolerance)
                {
                    div_sub[ii] = 0.0;
                }
            }
            // Each sample gets the sum of all corrections before it, so phaseResult[0] is never
            // changed.
            for (int ii = 1; ii < phase.Length; ii++)
            {
                for (int jj = 0; jj < ii; jj++)
                    phaseResult[ii] += div_sub[jj];
            }
            return phaseResult;
        }

        /// <summary>
        /// Compute the complex frequency response corresponding to the digital filter specified frequency vector.
        /// </summary>
        /// <param name="b">Coefficients of numerator polynomial.</param>
        /// <param name="a">Coefficients of denominator polynomial.</param>
        /// <param name="f">Frequency points.</param>
        /// <param name="sampleRate">Sample rate.</param>
        /// <returns> Frequency response of filter. </returns>
        public static System.Numerics.Complex[] FrequencyResponse(double[] b, double[] a, double[] f, double sampleRate = 2.0)
        {
            // Converts Hz to rad/sample. At the default sampleRate of 2, f = 1 maps to π, the
            // Nyquist frequency.
            var w = f.Select(num => 2 * Math.PI * num / sampleRate).ToArray();
            // Polynomial.Evaluate expects the lowest power first, so b and a are evaluated as is at
            // z^-1 = e^{-jw}: H = Σ b[k]·e^{-jwk} / Σ a[k]·e^{-jwk}.
            var h = w.Select(num => Complex.Exp(-Complex.ImaginaryOne * (Complex)num))
                     .Select(num => Polynomial.Evaluate(num, b) / Polynomial.Evaluate(num, a)).ToArray();
            return h;
        }

        /// <summary>
        /// Compute the complex frequency response and frequency vector of the n-point digital filter.
        /// </summary>
        /// <param name="b">Coefficients of numerator polynomial.</param>
        /// <param name="a">Coefficients of denominator polynomial.</param>
        /// <param name="sampleRate">Sample rate.</param>
        /// <param name="n"> Number of points at which the response to be evaluated. </param>
        /// <param name="whole">true for [0, 2π) and false for [0, π)</param>
        /// <returns>Frequency response of filter, Frequency points. </returns>
        public static (System.Numerics.Complex[], double[]) FrequencyResponse(double[] b, double[] a, double sampleRate = 2.0,
                                                                              int n = 512, bool whole = false)
        {
            // Half range: evaluate a 2n-point FFT and keep its first n bins, so the n points cover
            // [0, π) with spacing π/n.
            int npoints;
            int side;
            if (whole)
            {
                side = 1;
                npoints = n;
            }
            else
            {
                side = 2;
                npoints = 2 * n; // Double the number of frequency points if whole is false
            }
            var f = FrequencyVector(n, sampleRate, side);
            var h = Freqz(b, a, npoints);
            // Freqz may return more bins than requested, so only the first n, matching f, are
            // kept.
            if (n < h.Length)
            {
                h = h.Take(n).ToArray();
            }
            return (h, f);
        }

        /// <summary>
        /// Compute the complex frequency response and frequency vector of the 2-D second-order-section digital filter.
        /// </summary>
        /// <param name="sos">2-D second-order section matrix. </param>
        /// <param name="sampleRate">Sample rate.</param>
        /// <param name="n"> Number of frequency points. </param>
        /// <param name="whole">true for [0, 2π) and false for [0, π)</param>
        /// <returns>Frequency response of filter, Frequency points. </returns>
        public static (System.Numerics.Complex[], double[]) FrequencyResponse(double[,] sos, double sampleRate = 2.0,
                                                                              int n = 512, bool whole = false)
        {
            int npoints, side;
            if (whole)
            {
                side = 1;
                npoints = n;
            }
            else
            {
                side = 2;
                npoints = 2 * n; // Double the number of frequency points if whole is false
            }

            var f = FrequencyVector(n, sampleRate, side);
            // Each sos row is [b0 b1 b2 a0 a1 a2]. The first three entries are the section
            // numerator and the next three its denominator. At least one row is required.
            var b = ArrayUtility.SubArray(sos, 0, Direction.Row).Take(3).ToArray();
            var a = ArrayUtility.SubArray(sos, 0, Direction.Row).Take(6).Skip(3).ToArray();
            var h = Freqz(b, a, npoints);
            for (int ii = 1; ii < sos.GetLength(0); ii++)
            {
                b = ArrayUtility.SubArray(sos, ii, Direction.Row).Take(3).ToArray();
                a = ArrayUtility.SubArray(sos, ii, Direction.Row).Take(6).Skip(3).ToArray();
                // The cascade response is the product of section responses, all evaluated on the
                // same npoints grid.
                h = h.Zip(Freqz(b, a, npoints), (x, y) => (x * y)).ToArray(); // multiply filter response by sections response
            }
            if (n < h.Length)
            {
                h = h.Take(n).ToArray();
            }
            return (h, f);
        }

        internal static Complex[] Freqz(double[] b, double[] a, int npoints)
        {
            Complex[] num, den;
            var maxLength = Math.Max(b.Length, a.Length);
            // Zero-pad the shorter polynomial so num and den are evaluated on the same FFT length.
            a = a.Concat(new double[Math.Max(0, b.Length - a.Length)]).ToArray();
            b = b.Concat(new double[Math.Max(0, a.Length - b.Length)]).ToArray();
            // With more coefficients than points, the sequences are wrapped modulo npoints.
            // Time-aliasing this way gives the same npoints samples of the spectrum as the full
            // sequence would.
            if (npoints < maxLength) // zero truncation if number of coeff is larger than npoints
            {
                var B = ArrayUtility.DataWrap(b, npoints);
                var A = ArrayUtility.DataWrap(a, npoints);
                num = Fourier.Forward(B, double.NaN);
                den = Fourier.Forward(A, double.NaN);
            }
            else
            {
                // Otherwise the coefficients are zero-padded to npoints, giving samples of the
                // response at 2πk/npoints.
                num = Fourier.Forward(b, npoints);
                den = Fourier.Forward(a, npoints);
            }
            var h = ArrayUtility.Divide(num, den);
            return h;
        }

        internal static double[] FrequencyVector(int nfft, double sampleRate, int side)
        {
            double[] f_shift;
            var fs = sampleRate;
            double df, f_first, f_last;
            if (side == 1) // Two-sided frequency vector if HALF_RANGE is false, else single-side frequency vector
            {
                // One-sided full circle: nfft bins over [0, fs). For example, nfft = 4 and fs = 8
                // give 0, 2, 4, 6. The middle and last entries are then set exactly to avoid
                // rounding drift.
                df = fs / nfft;
                f_shift = Generate.LinearSpaced(nfft, 0, fs - df);
                if (nfft % 2 != 0)
                {
                    f_shift[(nfft - 1) / 2] = fs / 2 - fs / (2 * nfft);
                    f_shift[(nfft + 1) / 2] = fs / 2 + fs / (2 * nfft);
                }
                else
                {
                    f_shift[nfft / 2] = fs / 2;
                }
                f_shift[nfft - 1] = fs - df;
            }
            else if (side == 2)
            {
                // Half range: nfft points over [0, fs/2) with spacing fs/(2·nfft). For example,
                // nfft = 4 and fs = 2 give 0, 0.25, 0.5, 0.75.
                df = fs / 2 / nfft;
                f_shift = Generate.LinearSpaced(nfft, 0, fs / 2 - df);
                f_shift[nfft - 1] = fs / 2 - fs / 2 / nfft;
            }
            else
            {
                df = fs / nfft;
                if (nfft % 2 != 0)
                {
                    f_first = -(fs - df) / 2;
                    f_last = (fs - df) / 2;
                }

                f_first = -fs / 2;
                f_last = fs / 2 - df;
                f_shift = Generate.LinearSpaced(nfft, f_first, f_last);
                if (nfft % 2 != 0)
                {
                    // Two-sided grid centred on zero. The middle entry is forced to exactly 0.
                    f_shift[(nfft - 1) / 2] = 0;
                }
                else
                {
                    f_shift[nfft / 2] = 0;
                }
            }

            return f_shift;
        }
        #endregion

        #region GroupDelay
        /// <summary>
        /// Group delay.
        /// </summary>
        /// <param name="b">  Numerator coeffs of transfer function. </param>
        /// <param name="a">  Denominator coeffs of transfer function. </param>
        /// <param name="sampleRate">  Sample rate. </param>
        /// <param name="n">  Number of points at which the group delay to be evaluated. </param>
        /// <param name="whole">  Bolean value to determine whether compute group delay at all frequencies. </param>
        /// <returns> wDelay - The group delay frequency respone. wFreq - Allocated vector of n equally spaced points around the upper half of the unit circle. </returns>
        public static (double[] wDelay, double[] wFreq) GroupDelay(double[] b, double[] a, double sampleRate = 2.0,
                                                                   int n = 512, bool whole = false)
        {
            // Choose the method by filter kind. Smith's method is used when a is FIR, and the
            // section-wise Shpak method otherwise.
            var isfir = FilterExploration.IsFIR(a);
            // Both paths need b and a of equal length.
            var (num, den) = FilterHelper.Eqtflength(b, a);

            double[] wDelay;
            double[] wFreq;
            if (isfir)
            {
                (wDelay, wFreq) = SmithDly(num, den, n, whole);
            }
            else
            {
                (wDelay, wFreq) = ShpakDly(num, den, n, whole);
            }
            // Converts rad/sample to Hz as w·fs/(2π). At the default sampleRate of 2, π maps to 1.
            wFreq = ArrayUtility.Multiply(wFreq, sampleRate / (2 * Math.PI));
            return (wDelay, wFreq);
        }

        internal static (double[], double[]) ShpakDly(double[] b, double[] a, int n, bool whole)
        {
            var k = whole ? 2 * Math.PI : Math.PI;
            // Points are spaced k/n starting at 0, so the upper end is excluded. For example, n =
            // 4 without whole gives 0, π/4, π/2, 3π/4.
            var w = ArrayUtility.Multiply(Generate.LinearRange(0, n - 1), k / n); // The discretization of the frequncy from [0 2pie]
            var t1 = w.Select(num => Math.Cos(num)).ToArray(); // cos(wi)
            var t2 = w.Select(num => Math.Cos(2 * num)).ToArray(); // cos(2wi)
            var t3 = w.Select(num => Math.Sin(num)).ToArray(); // sin(wi)
            var t4 = w.Select(num => Math.Sin(2 * num)).ToArray(); // sin(2wi)
            var wd = new double[n];
            // The delay of a product of sections is the sum of their delays. A numerator section
            // adds its delay, and a denominator section subtracts it because the delay of 1/D is
            // minus the delay of D.
            var (sos, _) = IIRDesign.tf2sos(b, a);
            for (int k2 = 0; k2 < sos.GetLength(0); k2++)
            {
                // Entries 0..2 of a row are the section numerator and entries 3..5 are its
                // denominator.
                wd = ArrayUtility.Add(wd, GrpSection(ArrayUtility.SubArray(ArrayUtility.SubArray(sos, k2, Direction.Row), 0, 3), t1, t3, t2, t4));
                wd = ArrayUtility.Substract(wd, GrpSection(ArrayUtility.SubArray(ArrayUtility.SubArray(sos, k2, Direction.Row), 3, 3), t1, t3, t2, t4));
            }

            return (wd, w);
        }

        internal static double[] GrpSection(double[] q, double[] cw, double[] sw, double[] cw2, double[] sw2)
        {
            var gr = new double[cw.Length];
            var q0 = q[0];
            var q1 = q[1];
            var q2 = q[2];
            var Nr = 0.0;
            var Nj = 0.0;
            var Nt = 0.0;
            var numRe = new double[cw.Length];
            var numIm = new double[cw.Length];
            var denRe = new double[cw.Length];
            var denIm = new double[cw.Length];
            var den = new double[cw.Length];
            // A section with q1 = q2 = 0 is a constant and contributes zero delay, so gr stays all
            // zeros.
            if (q[1] != 0 || q[2] != 0)
            {
                // First-order section q0 + q1·z^-1. Its delay is 1 minus the numerator-phase
                // derivative term. Nr, Nj and Nt are always 0 here, so only the real coefficients
                // contribute.
                if (q[2] == 0)
                {
                    for (int k = 0; k < cw.Length; k++)
                    {
                        numRe[k] = Nr * cw[k] + q0 * sw[k] + Nj;
                        numIm[k] = q0 * cw[k] - Nr * sw[k] + q1;
                        denRe[k] = -Nr * sw[k] + q0 * cw[k];
                        denIm[k] = -q0 * sw[k] - Nr * cw[k];
                        den[k] = q0 * q0 + Nr * Nr + q1 * q1 + Nj * Nj + 2 * (q0 * q1 + Nr * Nj) * cw[k] + 2 * (q0 * Nj - q1 * Nr) * sw[k];
                    }
                    // Frequencies where |den| is near zero are left at 0 rather than dividing by a
                    // vanishing magnitude.
                    var ind_nz = ArrayUtility.FindAllIndex(den, i => Math.Abs(i) > 3.6669e-11);
                    for (int ii = 0; ii < ind_nz.Length; ii++)
                        gr[ind_nz[ii]] += 1 - (numIm[ind_nz[ii]] * denRe[ind_nz[ii]] - numRe[ind_nz[ii]] * denIm[ind_nz[ii]]) / den[ind_nz[ii]];
                }
                else if (FilterHelper.Symmetrytest(q, true, 2.2204e-16) != "none")
                {
                    gr = Generate.Repeat(cw.Length, 1.0);
                }
                else
                {
                    for (int k = 0; k < cw.Length; k++)
                    {
                        numRe[k] = Nr * cw2[k] + q0 * sw2[k] + Nj * cw[k] + q1 * sw[k] + Nt;
                        numIm[k] = q0 * cw2[k] - Nr * sw2[k] + q1 * cw[k] - Nj * sw[k] + q2;
                        denRe[k] = -2 * Nr * sw2[k] + 2 * q0 * cw2[k] - Nj * sw[k] + q1 * cw[k];
                        denIm[k] = -(2 * q0 * sw2[k] + 2 * Nr * cw2[k] + q1 * sw[k] + Nj * cw[k]);
                        den[k] = q0 * q0 + Nr * Nr + (q1 * q1 + Nj * Nj) + (q2 * q2 + Nt * Nt) 
                                 + 2 * (q0 * q1 + Nr * Nj + q1 * q2 + Nj * Nt) * cw[k]  + 2 * (q0 * Nj - q1 * Nr + q1 * Nt - q2 * Nj) * sw[k]  
                                 + 2 * (q0 * q2 + Nr * Nt) * cw2[k] + 2 * (q0 * Nt - q2 * Nr) * sw2[k];
                        // A second-order section starts from a base delay of 2 samples, minus the
                        // derivative term.
                        gr[k] += 2 - (numIm[k] * denRe[k] - numRe[k] * denIm[k]) / den[k];
                    }
                }
            }
            return gr;
        }

        internal static (double[], double[]) SmithDly(double[] b, double[] a, int n, bool whole)
        {
            // Real numerator and real denominator
            var num = FilterHelper.Convolve(b, a.Reverse().ToArray(), Shape.Full, Algorithm.Direct);
            var ii = num.Length; // length of num before zero padding
            // Weights each coefficient by its index k. The ratio of this sequence's DFT to the DFT
            // of c gives the derivative term of the phase.
            var numr = ArrayUtility.Multiply(num, Generate.LinearRange(0, ii - 1));
            var k1 = whole ? 1 : 2;
            var w = ArrayUtility.Multiply(Generate.LinearRange(0, n - 1), 2 * Math.PI / k1 / n);
            var wDelay = new double[n];
            // When the padded grid of k1·n points holds every coefficient, zero-pad to that length
            // and keep the first n bins.
            if (k1 * n > ii)
            {
                var A = Fourier.Forward(ArrayUtility.BuildArray(numr, new double[((k1 * n) - ii)]), double.NaN); // prepare arguments for zero padding
                var B = Fourier.Forward(ArrayUtility.BuildArray(num, new double[((k1 * n) - ii)]), double.NaN);
                wDelay = ArrayUtility.Substract(ArrayUtility.SubArray(ArrayUtility.ToReal(ArrayUtility.Divide(A, B)), 0, n),
                                                  Generate.Repeat(n, a.Length - 1.0));
            }
            else
            {
                // Otherwise use an FFT of n·l points, with l a multiple of k1, and take n bins
                // from it, every l/k1-th. For example, ii = 10, n = 4, k1 = 2 gives l = 2·ceil(10/8)
                // = 4, n1 = 16 and the bins 0, 2, 4, 6.
                var l = k1 * (int)Math.Ceiling(ii * 1.0 / (k1 * n));
                int n1 = n * l;
                var A = Fourier.Forward(numr, n1); // prepare arguments for zero padding
                var B = Fourier.Forward(num, n1);

                wDelay = ArrayUtility.Substract(ArrayUtility.ToReal(
                                                  ArrayUtility.SubArray(ArrayUtility.Divide(A, B), 0, l / k1, (n - 1) * l / k1)),
                                                  Generate.Repeat(n, a.Length - 1.0));
            }

            // A linear-phase filter has a constant delay, so the FFT estimate is replaced by
            // first-nonzero index + (nonzero span length - 1) / 2. For example, b = [0, 1, 2, 1]
            // gives nzero = 1, a span of length 3, D = 1 and a delay of 2.
            if (FilterExploration.IsLinearPhase(b, a, 0))
            {
                var nzero = Array.FindIndex(b, i => (i != 0));
                var lastnz = Array.FindLastIndex(b, i => (i != 0));
                double[] bnz;
                double delay;
                // An all-zero b gives a one-element span, so D = 0. With nzero = -1, the delay is
                // 0 as well.
                if (b.Max(x => Math.Abs(x)) == 0)
                {
                    bnz = new double[1];
                }
                else
                {
                    bnz = ArrayUtility.SubArray(b, nzero, 1, lastnz);
                }

                if (nzero == -1)
                {
                    delay = 0.0;
                }
                else
                {
                    delay = Math.Max(nzero, 0);
                }
                var D = (bnz.Length - 1) / 2.0;
                wDelay = Generate.Repeat(n, delay + D);
            }

            return (wDelay, w);
        }
        #endregion

        #region ImpulseResponse and StepResponse
        /// <summary>
        ///     Compute the impulse response length.
        /// </summary>
        /// <param name="b">  Coefficients of numerator polynomial. </param>
        /// <param name="a">  Coefficients of denominator polynomial. </param>
        /// <returns> Impuse response length. </returns>
        public static int ImpulseResponseLength(double[] b, double[] a)
        {
            int N;
            // An IIR response is considered to have died out once it has decayed to 5e-5 of its
            // peak envelope.
            double tol = 0.5e-4;
            if (FilterExploration.IsFIR(a))
            {
                // For an FIR filter, the impulse response length is simply the number of numerator
                // taps.
                N = b.Length;
            }
            else
            {
                // FIND PURE DELAY
                int delay;
                // The pure delay is the index of the first nonzero numerator tap. An all-zero b
                // gives a delay of 0.
                var nzero = ArrayUtility.FindAllIndex(b, j => j != 0);
                if (nzero.Length == 0)
                {
                    delay = 0;
                }
                else
                {
                    delay = nzero[0];
                }

                // FIND MAX POLE
                var p = MathNet.Numerics.FindRoots.Polynomial(a.Reverse().ToArray());
                // If unstable, impulse response is infinite.Calculate an upper bound on length here.
                var unstable = p.Select(num => Complex.Abs(num)).Any(num => num > 1.0001);
                if (unstable)
                {
                    var sel = new List<int>();
                    for (int nn = 0; nn < p.Length; nn++)
                    {
                        if (Complex.Abs(p[nn]) > 1) { sel.Add(nn); }
                    }
                    // For an unstable filter, the length is bounded by where the largest pole
                    // grows by 10^6. This is N = 6 / log10(|p|); for example, |p| = 10 gives 6.
                    N = (int)(6 / Math.Log10(ArrayUtility.SubArray(p, sel.ToArray()).Select(
                             num => Complex.Abs(num)).Max()));
                }
                else
                {
                    // If stable, calculate lenght
                    N = StableNmarginalLength(p, tol, delay);
                }
                // The length is never shorter than a full convolution of b and a.
                N = Math.Max(b.Length + a.Length-1, N);
            }
            return N;
        }

        internal static int StableNmarginalLength(System.Numerics.Complex[] p, double tol, int delay)
        {
            int n = p.Length;
            int ucnt = 0;
            int[] uind = new int[n];
            int ncnt = 0;
            int[] nind = new int[n];
            for (var ii = 0; ii < n; ii++)
            {
                if (Complex.Abs(p[ii] - 1) < 1e-5) { p[ii] = -p[ii]; }
                if (Math.Abs(Complex.Abs(p[ii]) - 1) < 1e-5)
                {
                    uind[ucnt] = ii;
                    ucnt++;
                }
                else
                {
                    nind[ncnt] = ii;
                    ncnt++;
                }
            }

            int N;
            if (ucnt == n)
            {
                // When every pole is marginal, use five periods of the slowest oscillation, where
                // the period is 2π/|angle|. For example, a pole at angle π/4 has period 8, giving
                // N = 40.
                N = 5 * (int)p.Select(num => (2 * Math.PI) / Math.Abs(Math.Atan2(num.Imaginary, num.Real))).Max();
            }
            else if (ucnt == 0)
            {
                var (maxPole, polej) = ArrayUtility.Max(p.Select(num => Complex.Abs(num)).ToArray());
                // Decay length is log(tol)/log(maxPole), scaled by the pole's multiplicity, plus
                // the delay. For example, maxPole = 0.5 gives -4.30 / -0.301 ≈ 14.3, which
                // truncates to 14.
                N = Mltplcty(p, polej) * (int)(Math.Log10(tol) / Math.Log10(maxPole)) + delay;
            }
            else
            {
                var upoles = ArrayUtility.SubArray(p, uind.Take(ucnt).ToArray());
                var sNm = 5 * (int)upoles.Select(num => (2 * Math.PI) / Math.Abs(Math.Atan2(num.Imaginary, num.Real))).Max();

                var npoles = ArrayUtility.SubArray(p, nind.Take(ncnt).ToArray());
                var (maxPole, polej) = ArrayUtility.Max(npoles.Select(num => Complex.Abs(num)).ToArray());
                // With both kinds of pole present, take the longer of the oscillation length and
                // the decay length.
                N = Math.Max(sNm, Mltplcty(npoles, polej) * (int)(Math.Log10(tol) / Math.Log10(maxPole)) + delay);
            }
            return N;
        }

        internal static int Mltplcty(System.Numerics.Complex[] p, int ind)
        {
            double testtol;
            var tol = 1.0e-3;
            // Uses an absolute tolerance of 1e-3 if any pole is zero, and otherwise a tolerance
            // relative to |p[ind]|.
            if (p.Any(num => num == 0.0))
            {
                testtol = tol;
            }
            else
            {
                testtol = tol * Complex.Abs(p[ind]);
            }
            int im = 0;
            for (int nn = 0; nn < p.Length; nn++)
            {
                // The pole at ind counts itself, so the multiplicity is always at least 1.
                if (Complex.Abs(p[nn] - p[ind]) < testtol)
                {
                    im++;
                }
            }
            return im;
        }

        /// <summary>
        /// Compute the impulse response.
        /// </summary>
        /// <param name="b">Coefficients of numerator polynomial.</param>
        /// <param name="a">Coefficients of denominator polynomial.</param>
        /// <param name="sampleRate"> Sample rate. </param>
        /// <param name="n"> Number of time points at which the impulse respons to be computed. </param>
        /// <returns> Impulse response of filter, Time points. </returns>
        public static (double[], double[]) ImpulseResponse(double[] b, double[] a, double sampleRate = 2.0,
                                                           double n = double.NaN)
        {
            // When no length is given, use the estimate from ImpulseResponseLength. A fractional n
            // is truncated by the int casts.
            if (double.IsNaN(n))
            {
                n = IIRAnalysis.ImpulseResponseLength(b, a);
            }
            // Time points run k/sampleRate for k = 0..n-1. The input is a unit impulse at k = 0.
            var x = Generate.LinearSpaced((int)n, 0, (n - 1) / sampleRate);
            var imp = new double[(int)n];
            imp[0] = 1;

            return (IIRFiltering.IIRFilter(b, a, imp), x);
        }

        /// <summary>
        /// Compute the step response.
        /// </summary>
        /// <param name="b">Coefficients of numerator polynomial.</param>
        /// <param name="a">Coefficients of denominator polynomial.</param>
        /// <param name="sampleRate"> Sample rate. </param>
        /// <returns> Step response of filter, Time points. </returns>
        public static (double[], double[]) StepResponse(double[] b, double[] a, double sampleRate = 2.0)
        {
            var N = IIRAnalysis.ImpulseResponseLength(b, a);
            // Time axis 0, 1/fs, …, (N-1)/fs matches the N samples of the unit step.
            var x = Generate.LinearRange(0, 1 / sampleRate, (N - 1) / sampleRate);
            var step = Generate.Repeat(N, 1.0);
            return (IIRFiltering.IIRFilter(b, a, step), x);
        }
        #endregion

        #region PhaseResponse
        /// <summary>
        /// Phase response of digital filters.
        /// </summary>
        /// <param name="b">Coefficients of numerator polynomial.</param>
        /// <param name="a">Coefficients of denominator polynomial.</param>
        /// <param name="sampleRate"> Sample rate. </param>
        /// <param name="n">Number of frequency points.</param>
        /// <param name="whole">true for [0, 2π) and false for [0, π)</param>
        /// <returns> phi: Phase response of filter. w: Frequency points. </returns>
        public static (double[] phi, double[] w) PhaseResponse(double[] b, double[] a, double sampleRate = 2.0,
                                                               int n = 512, bool whole = false)
        {
            // The response is evaluated on a denser grid and decimated by interpfact at the end,
            // returning to the requested number of points.
            var (npoints, interpfact) = FilterHelper.Getinterpfrequencies(n, whole);
            var (h, w) = FrequencyResponse(b, a, sampleRate, npoints, whole);
            var lastNegative = Array.FindLastIndex(w, num => num < 0);
            double[] phi;
            // With no negative frequencies, the whole phase array is unwrapped in one pass.
            if (lastNegative == -1)
            {
                phi = h.Select(num => Math.Atan2(num.Imaginary, num.Real)).ToArray();
                phi = Unwrap(phi);
            }
            else
            {
                var negativePart = h.Take(lastNegative + 1).Reverse().Select(num => Math.Atan2(num.Imaginary, num.Real)).ToArray();
                double[] positivePart;
                if (lastNegative < w.Length - 1)
                {
                    positivePart = h.Skip(lastNegative + 1).Select(num => Math.Atan2(num.Imaginary, num.Real)).ToArray();
                }
                else
                {
                    positivePart = new double[0];
                }
                phi = negativePart.Reverse().Concat(positivePart).ToArray();
            }
            // Offset 0 keeps the first grid point, so both phi and w still start at zero
            // frequency.
            phi = Multirate.Downsample(phi, interpfact, 0);
            w = Multirate.Downsample(w, interpfact, 0);
            return (phi, w);
        }
        #endregion

        #region Response with Zero Phase
        /// <summary>
        /// Zero phase response of digital filters.
        /// </summary>
        /// <param name="b">Coefficients of numerator polynomial.</param>
        /// <param name="a">Coefficients of denominator polynomial.</param>
        /// <param name="sampleRate"> Sample rate. </param>
        /// <param name="n">Number of frequency points.</param>
        /// <param name="whole">true for [0, 2π) and false for [0, π)</param>
        /// <returns> hr: Zero phase response of filter. ww: Equally spaced frequency vector. phai_u: Zero-phase angle response. </returns>
        public static (double[] hr, double[] ww, double[] phai_u) ZeroPhaseResponse(double[] b, double[] a, double sampleRate = 2.0,
                                                                                    int n = 512, bool whole = false)
        {
            double[] phaseAngle;
            if (FilterExploration.IsFIR(a) && FilterExploration.IsLinearPhase(b, a, double.NaN))
            {
                // determine the portion of b before the end of the last nonzero element
                var L = Array.FindLastIndex(b, num => num != 0) + 1;
                int R;
                if (L != 0)
                {
                    b = ArrayUtility.SubArray(b, 0, L);
                    R = Array.FindIndex(b, num => num != 0);
                }
                else
                {
                    R = 0;
                }

                // Determine the type of FIR filter
                int ret;
                int N;
                if (b.Length == 1)
                {
                    ret = 1;
                    N = 0;
                }
                else
                {
                    N = b.Length - 1;
                    bool isSym = FilterHelper.Symmetrytest(b, true, double.NaN) == "symmetric";
                    // Type 1 is symmetric with even N, 2 is symmetric with odd N, 3 is
                    // antisymmetric with even N, and 4 is antisymmetric with odd N.
                    ret = DeterminFIRFilterType(N, isSym); // ret 1/2/3/4 represent four types filter respectively
                }
                var (hh, wf) = FIRAnalysis.FrequencyResponse(b, sampleRate, n, whole);
                double[] wf2;
                if (double.IsNaN(sampleRate))
                {
                    wf2 = wf.ToArray();
                }
                else
                {
                    // Converts Hz to rad/sample, so the phase correction below uses radian
                    // frequency.
                    wf2 = wf.Select(num => 2 * Math.PI * num / sampleRate).ToArray();
                }

                double lambda; // lambda-adjustment vector
                if (ret == 1 || ret == 2)
                {
                    lambda = 0.0;
                }
                else
                {
                    lambda = Math.PI / 2;
                }

                // Removes the linear phase of (N + R)/2 samples, plus π/2 for the antisymmetric
                // types, so the product is real. For example, b = [0, 1, 2, 1] gives N = 3 and R =
                // 1, a 2-sample shift centred on the middle tap 2.
                double[] ss = wf2.Select(num => lambda - num * ((N + R) / 2.0)).ToArray();
                var spr = ss.Select(num => Complex.Exp(-Complex.ImaginaryOne * (Complex)num)).ToArray(); // phase-correction vector
                return (ArrayUtility.ToReal(ArrayUtility.Multiply(hh, spr)), wf, ss);
            }

            var (npoints, interpfact) = FilterHelper.Getinterpfrequencies(n, whole);
            var phi = PhaseResponse(b, a, sampleRate, npoints, whole).phi;
            var (Hsign, isodd, Nj, Nt) = EstimateHsign(b, a, phi, whole, npoints);
            var (H, wn) = FrequencyResponse(b, a, sampleRate, npoints, whole);
            // The amplitude is signed: the magnitude is multiplied by the ±1 sign of each block
            // between phase jumps.
            var Hphase = Hsign.Zip(H, (a1, b1) => a1 * Complex.Abs(b1)).ToArray();
            // The term (Hsign - 1)/2 is 0 for +1 and -1 for -1, so its absolute differences mark
            // sign flips. Their running count tells how many multiples of π to subtract from the
            // phase.
            var blockjm = ArrayUtility.CumSum(new double[] { 0.0 }.Concat(ArrayUtility.Diff(Hsign.Select(num => (num - 1) / 2).ToArray())).Select(num => Math.Abs(num)).ToArray(), false);
            phaseAngle = phi.Zip(blockjm, (a1, b1) => a1 - b1 * Math.PI).ToArray();
            // When the initial sign is negative (e = 0), the phase is shifted by π toward zero to
            // absorb that sign.
            if (!isodd)
            {
                if (phaseAngle[0] >= 0)
                {
                    phaseAngle = ArrayUtility.Substract(phaseAngle, Math.PI);
                }
                else
                {
                    phaseAngle = ArrayUtility.Add(phaseAngle, Math.PI);   
                }
            }
            // Decimation returns Hphase, the phase and the frequencies to the caller's n points.
            Hphase = Multirate.Downsample(Hphase, interpfact);
            phaseAngle = Multirate.Downsample(phaseAngle, interpfact);
            wn = Multirate.Downsample(wn, interpfact);
            return (Hphase, wn, phaseAngle);
        }

        /// <summary>
        /// Zero phase response of digital filters.
        /// </summary>
        /// <param name="b">Coefficients of numerator polynomial.</param>
        /// <param name="a">Coefficients of denominator polynomial.</param>
        /// <param name="sampleRate"> Sample rate. </param>
        /// <param name="w">Frequency points.</param>
        /// <param name="whole">true for [0, 2π) and false for [0, π)</param>
        /// <returns> return the Zero phase response of filter.</returns>
        public static double[] ZeroPhaseResponse(double[] b, double[] a, double[] w, double sampleRate = 2.0, bool whole = false)
        {
            if (FilterExploration.IsFIR(a) && FilterExploration.IsLinearPhase(b, a, double.NaN))
            {
                // determine the portion of b before the end of the last nonzero element
                var L = Array.FindLastIndex(b, num => num != 0) + 1;
                int R;
                if (L != 0)
                {
                    b = ArrayUtility.SubArray(b, 0, L);
                    R = Array.FindIndex(b, num => num != 0);
                }
                else
                {
                    R = 0;
                }

                // Determine the type of FIR filter
                int ret;
                int N;
                if (b.Length == 1)
                {
                    ret = 1;
                    N = 0;
                }
                else
                {
                    N = b.Length - 1;
                    bool isSym = FilterHelper.Symmetrytest(b, true, double.NaN) == "symmetric";
                    ret = DeterminFIRFilterType(N, isSym); // ret 1/2/3/4 represent four types filter respectively
                }

                var hh = FrequencyResponse(b, a, w, sampleRate);
                double lambda; // lambda-adjustment vector
                if (ret == 1 || ret == 2)
                {
                    lambda = 0.0;
                }
                else
                {
                    lambda = Math.PI / 2;
                }

                var ss = w.Select(num => lambda - 2 * Math.PI * num / sampleRate * ((N + R) / 2.0)).ToArray();
                var spr = ss.Select(num => Complex.Exp(-Complex.ImaginaryOne * (Complex)num)).ToArray(); // phase-correction vector
                return ArrayUtility.ToReal(ArrayUtility.Multiply(hh, spr));
            }
            else
            {
                var (npoints, interpfact) = FilterHelper.Getinterpfrequencies(w.Length, whole);
                var phi = PhaseResponse(b, a, sampleRate, npoints, whole).phi;
                var (Hsign, isodd, Nj, Nt) = EstimateHsign(b, a, phi, whole, npoints);
                var (_, wn) = FrequencyResponse(b, a, sampleRate, npoints, whole);
                // |H| at each w, signed by Hsign at the grid point nearest w.
                var Hphase = ArrayUtility.Abs(FrequencyResponse(b, a, w, sampleRate)).Select((m, i) => Hsign[Math.Min((int)Math.Round(w[i] / wn[1]), npoints - 1)] * m).ToArray();
                var blockjm = ArrayUtility.CumSum(new double[] { 0.0 }.Concat(ArrayUtility.Diff(Hsign.Select(num => (num - 1) / 2).ToArray())).Select(num => Math.Abs(num)).ToArray(), false);
                var phaseAngle = phi.Zip(blockjm, (a1, b1) => a1 - b1 * Math.PI).ToArray();
                if (!isodd)
                {
                    if (phaseAngle[0] >= 0)
                    {
                        phaseAngle = ArrayUtility.Substract(phaseAngle, Math.PI);
                    }
                    else
                    {
                        phaseAngle = ArrayUtility.Add(phaseAngle, Math.PI);
                    }
                }

                phaseAngle = Multirate.Downsample(phaseAngle, interpfact);
                wn = Multirate.Downsample(wn, interpfact);

                return Hphase;
            }
        }

        internal static int DeterminFIRFilterType(int n, bool issymflag)
        {
            var ret = 1;
            if (issymflag)
            {
                // Symmetric filters give type 1 or 2 and antisymmetric filters give type 3 or 4.
                // The odd filter order selects the even-numbered type in each pair.
                ret += Convert.ToInt32(n % 2 != 0);
            }
            else
            {
                ret += 2;
                ret += Convert.ToInt32(n % 2 != 0);
            }
            return ret;
        }

        internal static (double[], bool, int, int) EstimateHsign(double[] b, double[] a, double[] phi, bool whole, double upN_or_w)
        {
            var len = phi.Length;
            if (whole)
            {
                // For the full circle, only the first half is analysed, and the signs are mirrored
                // afterwards.
                len = len / 2;
            }
            var ind1 = FindPhaseJumps(phi.Take(len).ToArray());
            double e;
            var ft = 0;
            // Skips leading NaN phase samples. Without a NaN at index 0, the sign of the DC gain
            // sum(b)/sum(a) decides the starting sign.
            while (double.IsNaN(phi[ft])) { ft++; }
            if (ft == 0)
            {
                // Sign +1 gives e = 1 and -1 gives 0. A zero DC gain (a highpass) also gives 1.
                e = Math.Sign(b.Sum() /  a.Sum()) < 0 ? 0 : 1;
            }
            else
            {
                e = Math.Sign(phi[ft]) / 2.0 + 0.5;
            }
            var ind2 = ArrayUtility.Diff(ind1);
            var hSign = new List<double>();
            for (int ii = 1; ii <= ind2.Length; ii++)
            {
                // Block ii gets the sign (-1)^(ii+e). With e = 1 the first block is +1, and the
                // blocks alternate from there.
                hSign.AddRange(Generate.Repeat(ind2[ii - 1], Math.Pow(-1, ii + e)));
            }

            var Nj = 0;
            var Nt = 0;
            if (whole)
            {
                var (isSymL, isSymH, nsteps, fm) = FindSym(phi, upN_or_w);
                Nj = nsteps;
                Nt = fm;
                if (isSymL && isSymH)
                {
                    // Mirrors the first-half signs onto the second half. They are negated when
                    // only the low end is symmetric, or when neither end is.
                    hSign.AddRange(hSign.ToArray().Reverse());
                }
                else if (isSymL)
                {
                    hSign.AddRange(hSign.ToArray().Reverse().Select(num => -num));
                }
                else if (isSymH)
                {
                    hSign.AddRange(hSign.ToArray().Reverse());
                }
                else
                {
                    hSign.AddRange(hSign.ToArray().Reverse().Select(num => -num));
                }
            }

            return (hSign.ToArray(), Convert.ToBoolean(e), Nj, Nt);
        }

        internal static int[] FindPhaseJumps(double[] phi)
        {
            var ind1 = new List<int>();
            var div = ArrayUtility.Diff(phi);
            for (int i = 0; i < div.Length; i++)
            {
                // A step above 17π/18 (170°) is treated as a sign flip of the amplitude rather
                // than a smooth phase change.
                if (Math.Abs(div[i]) > Math.PI - Math.PI / 18)
                {
                    ind1.Add(i);
                }
            }

            // Block boundaries include the start and the end of the array, all shifted by one.
            var ind1_ext = new int[] { 0 }.Concat(ind1).Concat(new int[] { phi.Length }).Select(num => num + 1).ToArray();// ind1 = [1, ind1, length(phi)] + 1;
            var ind2 = new List<int>();
            for (int i = 0; i < phi.Length; i++)
            {
                if (double.IsNaN(phi[i]))
                {
                    ind2.Add(i);
                }
            }

            int[] ind2_sort;
            if (ind2.Count == 0)
            {
                ind2_sort = new int[] { };
            }
            else
            {
                var tmp = ind2[0];
                ind2.RemoveAt(0);
                // Keeps only NaN indices that directly follow a non-NaN sample, so each NaN run
                // adds one boundary.
                var prevIsNaN = ind2.Select(num => num - 1).ToArray().Select(num => double.IsNaN(phi[num])).ToArray();
                var inan_nonnan = new List<int>();
                for (int i = 0; i < prevIsNaN.Length; i++)
                {
                    if (!prevIsNaN[i])
                    {
                        inan_nonnan.Add(i);
                    }
                }
                ind2_sort = new int[] { tmp }.Concat(ArrayUtility.SubArray(ind2.ToArray(), inan_nonnan.ToArray())).ToArray();
            }
            // The union removes duplicate boundaries, and the result is sorted ascending for the
            // block lengths taken from Diff.
            return ind1_ext.Union(ind2_sort).OrderBy(num => num).ToArray();
        }

        internal static (bool, bool, int, int) FindSym(double[] phi, double upN_or_w)
        {
            var isSymL = Issymmetric(phi, 0);
            // Tests symmetry at index 0 and at the midpoint of the upN_or_w grid.
            var isSymH = Issymmetric(phi, (int)upN_or_w / 2);
            var fm = 0;
            int nsteps;
            if (isSymL & isSymH)
            {
                nsteps = 2;
            }
            else if (isSymL)
            {
                nsteps = 4;
            }
            else if (isSymH)
            {
                nsteps = 2;
            }
            else
            {
                nsteps = 4;
                fm = 1;
            }
            return (isSymL, isSymH, nsteps, fm);
        }

        internal static bool Issymmetric(double[] phi, int val)
        {
            var delta = Math.PI / 10;
            var i = val;
            while (double.IsNaN(phi[i])) { i++; }
            // Returns true whenever the sample at val itself is not NaN.
            if (i == val)
            {
                return true;
            }
            // A phase within π/10 of ±π/2, modulo π, marks the point as not symmetric.
            var m = Euclid.Remainder(phi[i], Math.PI);
            if (Math.Abs(m) > (Math.PI / 2 - delta) && Math.Abs(m) < (Math.PI / 2 + delta))
            {
                return false;
            }
            return true;
        }
        #endregion
    }
}
