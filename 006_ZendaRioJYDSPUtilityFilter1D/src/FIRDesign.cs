/*
 * Designs real FIR filter coefficients by several methods: weighted least squares, least squares
 * under per-band upper and lower response bounds, Parks-McClellan equiripple exchange, Kaiser and
 * equiripple order estimates, Gaussian and raised-cosine pulses, polynomial-fit smoothing
 * matrices, windowed ideal responses and frequency sampling. Public methods check their inputs
 * first, either through a Check method, ValidateInputs or inline tests, and throw System.Exception
 * with a message on bad input. Most of them rescale frequencies so that half the sample rate maps
 * to 1; the order estimators instead divide by the full sample rate. The Parks-McClellan path runs
 * ParksMcClellan, then CheckFIR_PM, then firpminit (which builds the grid with firpmgrid and the
 * desired response and weights with firpmfrf), then Remezm, which calls remezdd and Gee inside its
 * exchange loop. The class is static and has no fields, so data moves only through arguments and
 * return values.
 */
using MathNet.Numerics;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Factorization;
using ZendaRio.JY.DSP.Utility.Filter1D.Transform;
using System;
using System.Collections.Generic;
using System.Linq;
using Complex = System.Numerics.Complex;

namespace ZendaRio.JY.DSP.Utility.Filter1D
{
    /// <summary>
    /// Stateless set of design routines; callers give frequencies in the same unit as sampleRate.
    /// </summary>
    public static class FIRDesign
    {
        #region 最小二乘法

        /// <summary>
        /// 最小二乘法FIR滤波器设计
        /// </summary>
        /// <param name="n">滤波器阶数</param>
        /// <param name="bands">频率数组</param>
        /// <param name="amplitudes">增益数组</param>
        /// <param name="weight">权重数组</param>
        /// <param name="sampleRate">采样率</param>
        /// <returns></returns>
        public static double[] LeastSquare(int n, double[] bands, double[] amplitudes, double[] weight = null, double sampleRate = 2)
        {
            // The coefficient count is the order plus one. The check below rejects even counts, so
            // M is exactly half of numtaps-1: n = 4 gives 5 taps and M = 2.
            int numtaps = n + 1;

            // Validation runs on the raw frequencies, so every edge must lie in 0..sampleRate/2
            // before the division below.
            CheckFIR_LeastSquare(numtaps, bands, amplitudes, weight, sampleRate);

            int M = (numtaps - 1) / 2;

            // bands /= sample_rate / 2
            bands = ArrayUtility.Divide(bands, sampleRate / 2);

            // Edges are read as consecutive pairs. L is the band count, and band and a hold each
            // band's start and end edge and the gains at those edges. For bands {0, 0.3, 0.5, 1},
            // band is {{0, 0.3}, {0.5, 1}}.
            int L = bands.Length / 2;
            int numsec = 2;
            double[,] band = new double[bands.Length / 2, 2];

            for (int i = 0; i < L; i++)
            {
                for (int j = 0; j < numsec; j++)
                {
                    band[i, j] = bands[i * numsec + j % 2];
                }
            }

            double[,] a = new double[L, 2];

            for (int i = 0; i < L; i++)
            {
                for (int j = 0; j < numsec; j++)
                {
                    a[i, j] = amplitudes[i * numsec + j % 2];
                }
            }

            // Without weights every band weighs 1.
            if (weight == null)
            {
                weight = Generate.Repeat(amplitudes.Length / 2, 1d);
            }

            // alpha[i] holds the coefficient index i in a 1x1 matrix. Only its [0,0] entry is
            // read, as the cosine index in the integrals below.
            var alpha = new Matrix<double>[numtaps];

            for (int i = 0; i < numtaps; i++)
            {
                alpha[i] = MathNet.Numerics.LinearAlgebra.CreateMatrix.Dense(1, 1, (double)i);
            }

            double[] m = new double[L];

            double[,] c_ = new double[L, numsec];
            double[] c = new double[numtaps];

            // c[i] is the weighted sum over bands of the integral of cos(pi*i*f) across the band.
            // MathNet's Trig.Sinc is the normalized sinc, so sinc(f*i)*f equals
            // sin(pi*i*f)/(pi*i), and equals f when i = 0. The loop pairs the j-th value from
            // ArrayUtility.Diff with weight[j], the weight of band j.
            for (int i = 0; i < numtaps; i++)
            {
                for (int j = 0; j < L; j++)
                {
                    for (int l = 0; l < numsec; l++)
                    {
                        c_[j, l] = Trig.Sinc(band[j, l] * alpha[i][0, 0]) * band[j, l];
                    }
                }

                m = ArrayUtility.Diff(c_);
                for (int j = 0; j < m.Length; j++)
                {
                    c[i] += m[j] * weight[j];
                }
            }

            // The normal-equation matrix is Toeplitz(c[0..M]) plus Hankel(c[0..M], c[M..2M]). A
            // product of two cosines splits into cos(i-j) and cos(i+j) terms, and the two
            // structures index those terms. For 5 taps the matrix is 3x3.
            MathNet.Numerics.LinearAlgebra.Matrix<double> Y = MatrixUtility.Toeplitz(c.Take(M + 1).ToArray());

            // Y_temp
            MathNet.Numerics.LinearAlgebra.Matrix<double> Y_temp = MatrixUtility.Hankle(c.Take(M + 1).ToArray(), c.Skip(M).ToArray());

            MathNet.Numerics.LinearAlgebra.Matrix<double> Y_ = Y + Y_temp;

            // Only the first M+1 indices are needed for the right-hand side.
            alpha = alpha.Take(M + 1).ToArray();

            // k is each band's gain slope and A1 its intercept, so the desired gain inside band j
            // is k[j]*f + A1[j]. A flat band with gains 1 and 1 gives k = 0 and A1 = 1.
            double[] k = (ArrayUtility.Diff(a).Zip(ArrayUtility.Diff(band), (x, y) => x / y)).ToArray();

            double[] A1 = new double[L];
            for (int i = 0; i < A1.Length; i++)
            {
                A1[i] = a[i, 0] - band[i, 0] * k[i];
            }

            MathNet.Numerics.LinearAlgebra.Matrix<double>[] b_values = new MathNet.Numerics.LinearAlgebra.Matrix<double>[M + 1];
            for (int i = 0; i < b_values.Length; i++)
            {
                b_values[i] = MathNet.Numerics.LinearAlgebra.CreateMatrix.Dense(L, numsec, 0d);
            }

            // b0
            double[] b = new double[M + 1];

            // b[i] integrates the desired linear gain times cos(pi*i*f) over each band. The sinc
            // term is the first part of an integration by parts. The cosine term is the second
            // part, which needs i > 0. For i = 0, subtracting k*f^2/2 leaves the exact integral
            // k*f^2/2 + A1*f.
            for (int i = 0; i < b_values.Length; i++)
            {
                for (int j = 0; j < L; j++)
                {
                    for (int l = 0; l < numsec; l++)
                    {
                        b_values[i][j, l] = band[j, l] * (k[j] * band[j, l] + A1[j]) * Trig.Sinc(band[j, l] * alpha[i][0, 0]);

                        if (i == 0)
                        {
                            b_values[i][j, l] -= k[j] * band[j, l] * band[j, l] / 2;
                        }
                        else
                        {
                            b_values[i][j, l] += k[j] * Math.Cos(alpha[i][0, 0] * Math.PI * band[j, l]) / Math.Pow(alpha[i][0, 0] * Math.PI, 2);
                        }
                    }
                }

                // As with c, ArrayUtility.Diff reduces this L x 2 matrix of edge values, and each
                // result is scaled by that band's weight.
                m = ArrayUtility.Diff(b_values[i].ToArray());
                for (int j = 0; j < m.Length; j++)
                {
                    b[i] += m[j] * weight[j];
                }
            }

            // The (M+1)x(M+1) system is solved through a thin QR decomposition.
            double[] RESULT = Y_.QR(QRMethod.Thin).Solve(CreateVector.Dense(b)).ToArray();

            // The half solution is mirrored into a symmetric impulse response of length 2M+1. For
            // RESULT {r0, r1, r2} the output is {r2, r1, 2*r0, r1, r2}: the centre tap is doubled
            // and each other value appears once on each side.
            return RESULT.Skip(1).Reverse().ToArray().Concat(new double[] { 2 * RESULT[0] }).Concat(RESULT.Skip(1)).ToArray();
        }

        /// <summary>
        /// 有约束的最小二乘法FIR滤波器设计
        /// </summary>
        /// <param name="n"></param>
        /// <param name="bands"></param>
        /// <param name="amplitudes"></param>
        /// <param name="upperBounds"></param>
        /// <param name="lowerBounds"></param>
        /// <param name="sampleRate"></param>
        /// <returns></returns>
        public static double[] ConstrainedLeastSquare(int n, double[] bands, double[] amplitudes, double[] upperBounds, double[] lowerBounds, double sampleRate = 2)
        {
            // Bands here are consecutive edges, with one gain and one upper and one lower bound
            // per interval between neighbouring edges.
            CheckFIR_ConstrainedLeastSquare(n, bands, amplitudes, upperBounds, lowerBounds, sampleRate);

            // numtaps
            int numtaps = n + 1;

            // N
            int N = (int)Math.Pow(2, Math.Ceiling(Math.Log(3 * numtaps, 2)));

            // N, computed above, is the smallest power of two not below 3*numtaps and sets the N+1
            // point search grid on 0..pi. For example, 21 taps give 63, whose log2 is about 5.98,
            // so N = 64. Nf is the number of bands, one per gain.
            int Nf = amplitudes.Length;

            int mtype, M;

            // mtype 1 (odd length) uses cosine indices 0..M with M = (numtaps-1)/2. mtype 0 (even
            // length) uses M half-integer indices 0.5..M-0.5 with M = numtaps/2. So 21 taps give
            // mtype 1 and M = 10, and 20 taps give mtype 0 and M = 10.
            if (numtaps % 2 == 0)
            {
                mtype = 0;
                M = numtaps / 2;
            }
            else
            {
                mtype = 1;
                M = (numtaps - 1) / 2;
            }

            // In the odd case the constant term is carried scaled by 1/sqrt(2) in des and h. The
            // offset 1 - 1/sqrt(2) corrects h[0] whenever the response is evaluated as a plain
            // cosine sum, so that sum matches the FFT evaluation below.
            double coscoef = Math.Sqrt(2);
            double offset;

            // bands /= sample_rate / 2, then to radians (0..pi)
            bands = ArrayUtility.Divide(bands, sampleRate / 2).Select(num => num * Math.PI).ToArray();

            Vector<double> des;
            double[] c;
            Vector<double> idx;

            // c is a zero buffer reused by every FFT evaluation. For odd length it is the gap that
            // makes the sequence 2N long; for even length it is the full 4N buffer into which h is
            // written. idx lists the cosine indices of each case.
            if (mtype == 1)
            {
                des = CreateVector.Dense(M + 1, 0d);
                c = new double[2 * N - 1 - 2 * M];
                idx = CreateVector.DenseOfArray(Generate.LinearRange(0, M));
                offset = 1 - 1 / coscoef;
            }
            else
            {
                des = CreateVector.Dense(M, 0d);
                c = new double[4 * N];
                idx = CreateVector.DenseOfEnumerable(Generate.LinearRange(1, M).Select(num => num - 0.5));
                offset = 0;
            }

            // upper and lower will hold one bound for each grid frequency j*pi/N, j = 0..N, and
            // are built band by band.
            Vector<double> upper = CreateVector.Dense<double>(0);
            Vector<double> lower = CreateVector.Dense<double>(0);

            // k = 1..M indexes the sine terms of the per-band integrals.
            Vector<double> k = CreateVector.DenseOfArray(Generate.LinearRange(1, M));

            // Each band, with constant gain amplitudes[i] between edges bands[i] and bands[i+1],
            // adds its least-squares cosine coefficients. For odd length these are differences of
            // (2/pi)*sin(k*w)/k, with w/sqrt(2) for the constant term. For even length they are
            // differences of (4/pi)*sin((2k-1)*w/2)/(2k-1).
            for (int i = 0; i < Nf; i++)
            {
                if (mtype == 1)
                {
                    var p1 = CreateVector.DenseOfEnumerable(new double[] { bands[i + 1] / coscoef }.Concat((k * bands[i + 1]).PointwiseSin().PointwiseDivide(k)));
                    var p0 = CreateVector.DenseOfEnumerable(new double[] { bands[i] / coscoef }.Concat((k * bands[i]).PointwiseSin().PointwiseDivide(k)));

                    des = (des + amplitudes[i] * (2 * p1 / Math.PI - 2 * p0 / Math.PI));
                }
                else
                {
                    var p1 = CreateVector.DenseOfEnumerable(((2 * k - 1) * bands[i + 1] / 2).PointwiseSin().PointwiseDivide(2 * k - 1));
                    var p0 = CreateVector.DenseOfEnumerable(((2 * k - 1) * bands[i] / 2).PointwiseSin().PointwiseDivide(2 * k - 1));

                    des = (des + amplitudes[i] * (4 * p1 / Math.PI - 4 * p0 / Math.PI));
                }

                // Each band gets round(N*width/pi) grid points of its bounds. A band from 0 to
                // 0.4*pi with N = 64 gets round(25.6) = 26 points.
                int nPoints = (int)Math.Round(N * (bands[i + 1] - bands[i]) / Math.PI);

                upper = CreateVector.DenseOfEnumerable(upper.Concat(Generate.Repeat(nPoints, 1).Select(num => num * upperBounds[i])));
                lower = CreateVector.DenseOfEnumerable(lower.Concat(Generate.Repeat(nPoints, 1).Select(num => num * lowerBounds[i])));
            }

            // len
            int len = upper.Count;

            // Rounding can leave the bound vectors shorter or longer than N+1 points. A shortfall
            // is filled with the last band's bounds and any excess is cut, so index j always
            // refers to frequency j*pi/N.
            if (len < N + 1)
            {
                var g = CreateVector.Dense(N + 1 - len, 1d);

                upper = CreateVector.DenseOfEnumerable(upper.Concat(g * upperBounds[Nf - 1]));
                lower = CreateVector.DenseOfEnumerable(lower.Concat(g * lowerBounds[Nf - 1]));
            }
            else if (len > N + 1)
            {
                upper = upper.SubVector(0, N + 1);
                lower = lower.SubVector(0, N + 1);
            }

            // h starts as the unconstrained least-squares solution des. Each pass resets it to des
            // minus a combination of the active constraint rows.
            var h = CreateVector.DenseOfVector(des);

            // SN is the tolerance for treating a bound as reached or met. Kmax caps the number of
            // passes.
            double SN = 1e-8;

            int count = 0;

            int Kmax = 20000;

            int[] Itmp = new int[0];

            int[] Itmp2 = new int[0];

            var Rtmp = CreateVector.Dense(0, 0d);

            var Rtmp2 = CreateVector.Dense(0, 0d);

            var pr = CreateVector.Dense(0, 0d);

            var pr2 = CreateVector.Dense(0, 0d);

            List<int> I = new List<int>();
            List<int> I2 = new List<int>();

            double delta_R = 0;
            double delta_R2 = 0;
            int min_I = 0;
            int min_I2 = 0;

            // Each pass does one of two things: it restores one constraint from the previous set
            // that the new h breaks, or it searches the current response for peaks outside the
            // bounds. Either way it then solves for the multipliers of the active constraints.
            for (; count < Kmax; count++)
            {
                // delta_R and delta_R2 are the smallest margins of the previous upper and lower
                // sets after the last solve. A margin below -SN/10 means that constraint is now
                // violated, and the more negative of the two goes back into the active set without
                // a fresh peak search.
                if (delta_R < -SN / 10 || delta_R2 < -SN / 10)
                {
                    if (delta_R < delta_R2)
                    {
                        // The violated index and its frequency are appended to the active set and
                        // removed from the previous set, so the next solve includes them.
                        Itmp = ArrayUtility.BuildArray(Itmp, new int[] { I[min_I] });
                        I.RemoveAt(min_I);
                        Rtmp = CreateVector.DenseOfEnumerable(Rtmp.Concat(new double[] { pr[min_I] }));
                        pr = MatrixUtility.RemoveAt(pr, min_I);
                    }
                    else
                    {
                        Itmp2 = ArrayUtility.BuildArray(Itmp2, new int[] { I2[min_I2] });
                        I2.RemoveAt(min_I2);
                        Rtmp2 = CreateVector.DenseOfEnumerable(Rtmp2.Concat(new double[] { pr2[min_I2] }));
                        pr2 = MatrixUtility.RemoveAt(pr2, min_I2);
                    }
                }
                else
                {
                    double[] Q;
                    if (mtype == 1)
                    {
                        // Odd length: one FFT of length 2N over {sqrt(2)*h0, h1..hM, zeros,
                        // hM..h1} evaluates the response at all N+1 grid points. Half the real
                        // part at bin j equals h0/sqrt(2) plus the sum of hk*cos(k*j*pi/N).
                        Q = Transform.Fourier.Forward(new double[] { h[0] * coscoef }.Concat(h.Take(M + 1).Skip(1)).Concat(c).Concat(h.Take(M + 1).Skip(1).Reverse()).ToArray()).Take(N + 1).Select(num => num.Real / 2).ToArray();
                    }
                    else
                    {
                        // Even length: h[l] is placed at odd index 2l+1 of the 4N buffer and
                        // mirrored at 4N-(2l+1). Half the real FFT part at bin j is then the sum
                        // of h[l]*cos((l+0.5)*j*pi/N). The same positions are overwritten on every
                        // pass, so the rest of the buffer stays zero.
                        int m = 1;
                        int l = 0;
                        while (m < 2 * M)
                        {
                            c[m] = h[l];
                            m += 2;
                            l++;
                        }

                        int pos = 4 * N - 2 * M + 1;
                        l = M - 1;
                        while (pos < 4 * N)
                        {
                            c[pos] = h[l];
                            pos += 2;
                            l--;
                        }

                        Q = Transform.Fourier.Forward(c).Take(N + 1).Select(num => num.Real / 2).ToArray();
                    }

                    // I
                    I = Itmp.ToList();

                    // I2
                    I2 = Itmp2.ToList();

                    pr = CreateVector.DenseOfVector(Rtmp);
                    pr2 = CreateVector.DenseOfVector(Rtmp2);

                    // Candidate constraints are the local maxima of the response, for the upper
                    // bounds, and the local maxima of its negation, which are its minima, for the
                    // lower bounds. Both are grid indices from MathUtlity.LocalMax.
                    Itmp = MathUtlity.LocalMax(Q, false);

                    Itmp2 = MathUtlity.LocalMax(Q.Select(num => -num).ToArray(), false);

                    // For even length the response is a sum of cos((l+0.5)w), which is zero at w =
                    // pi, so a peak reported at index N is dropped.
                    if (mtype == 0)
                    {
                        int tmp_i = Itmp.Length;
                        if (Itmp[tmp_i - 1] == N) { Itmp = ArrayUtility.RemoveAt(Itmp, tmp_i - 1); }

                        int tmp_i2 = Itmp2.Length;
                        if (Itmp2[tmp_i2 - 1] == N) { Itmp2 = ArrayUtility.RemoveAt(Itmp2, tmp_i2 - 1); }
                    }

                    // Grid indices become radians (index j becomes j*pi/N), and Frefine then moves
                    // each one to the extremum of the continuous response.
                    Rtmp = CreateVector.DenseOfEnumerable(Itmp.Select(num => num * Math.PI / N));

                    Rtmp2 = CreateVector.DenseOfEnumerable(Itmp2.Select(num => num * Math.PI / N));

                    Rtmp = Frefine(h, idx, Rtmp);
                    Rtmp2 = Frefine(h, idx, Rtmp2);

                    // P and P2 are the response at the refined maxima and minima. The same offset
                    // correction as above keeps them comparable with Q.
                    var P = (Rtmp.OuterProduct(idx).PointwiseCos()) * h - offset * h[0];

                    // Pr
                    var P2 = (Rtmp2.OuterProduct(idx).PointwiseCos()) * h - offset * h[0];

                    // ind
                    var p_idx = P.Zip(MatrixUtility.GetSubtVector(upper, Itmp), (a1, b1) => a1 > b1 - SN).ToArray();

                    // ind
                    var p2_idx = P2.Zip(MatrixUtility.GetSubtVector(lower, Itmp2), (a1, b1) => a1 < b1 + SN).ToArray();

                    // Only peaks within SN of the upper bound or above it, and troughs within SN
                    // of the lower bound or below it, stay as constraints. The flags compare P and
                    // P2 with the bounds at the same grid indices.
                    Itmp = ArrayUtility.SubArray(Itmp, p_idx);

                    Itmp2 = ArrayUtility.SubArray(Itmp2, p2_idx);

                    // Rtmp
                    Rtmp = MatrixUtility.GetSubtVector(Rtmp, p_idx);
                    // Rtmp2
                    Rtmp2 = MatrixUtility.GetSubtVector(Rtmp2, p2_idx);

                    // P
                    P = MatrixUtility.GetSubtVector(P, p_idx);

                    // Pr
                    P2 = MatrixUtility.GetSubtVector(P2, p2_idx);

                    // Pt_ct
                    var T = P - MatrixUtility.GetSubtVector(upper, Itmp);

                    // ind
                    var k_idx = MatrixUtility.GetSubtVector(lower, Itmp2) - P2;

                    // The search stops once no kept peak exceeds its upper bound and no trough
                    // falls below its lower bound by SN or more. DefaultIfEmpty makes an empty set
                    // count as 0, so a response with no candidates ends the loop.
                    if (Math.Max(T.Concat(k_idx).DefaultIfEmpty().Max(), 0) < SN)
                    {
                        break;
                    }
                }

                // Amat has one row per active constraint: upper ones first with +cos(w*idx), lower
                // ones after with -cos(w*idx). For odd length column 0 is divided by sqrt(2) to
                // match the scaled constant term.
                int Nitmp = Itmp.Length;
                int Nitmp2 = Itmp2.Length;

                Matrix<double> Amat;

                if (mtype == 1)
                {
                    Amat = CreateMatrix.Dense(Nitmp, M + 1, 1d).Stack(CreateMatrix.Dense(Nitmp2, M + 1, -1d)).PointwiseMultiply(CreateVector.DenseOfEnumerable(Rtmp.Concat(Rtmp2)).OuterProduct(CreateVector.DenseOfArray(Generate.LinearRange(0, M))).PointwiseCos());

                    Amat.SetColumn(0, Amat.Column(0) / coscoef);
                }
                else
                {
                    Amat = CreateMatrix.Dense(Nitmp, M, 1d).Stack(CreateMatrix.Dense(Nitmp2, M, -1d)).PointwiseMultiply(CreateVector.DenseOfEnumerable(Rtmp.Concat(Rtmp2)).OuterProduct(idx).PointwiseCos());
                }

                // des_pm holds the bound of each row, with lower bounds negated. The multipliers
                // solve (Amat*Amat^T)*xt = Amat*des - des_pm, so h = des - Amat^T*xt meets every
                // active row with equality while staying closest to des.
                var des_pm = CreateVector.DenseOfEnumerable(MatrixUtility.GetSubtVector(upper, Itmp).Concat(MatrixUtility.GetSubtVector(lower, Itmp2).Select(num => -num)));

                // xt
                var xt = ((Amat.TransposeAndMultiply(Amat)).QR().Solve(Amat * des - des_pm));

                (double min_xt, int min_idx) = ArrayUtility.Min(xt.ToArray());

                // A negative multiplier means that constraint should not be active. Drop the most
                // negative one and solve again until every multiplier is zero or above, or none
                // is left.
                while (min_xt < 0)
                {
                    // The row, its bound and, below, the matching index and frequency are removed
                    // together. This keeps Amat, des_pm, Itmp/Rtmp and Itmp2/Rtmp2 aligned row for
                    // row.
                    Amat = Amat.RemoveRow(min_idx);
                    des_pm = MatrixUtility.RemoveAt(des_pm, min_idx);
                    xt = ((Amat.TransposeAndMultiply(Amat)).QR().Solve(Amat * des - des_pm));

                    // Rows are stacked with the upper constraints first, then the lower ones, so
                    // indices from Nitmp on belong to the lower set.
                    if (min_idx >= Nitmp)
                    {
                        Itmp2 = ArrayUtility.RemoveAt(Itmp2, min_idx - Nitmp);
                        Rtmp2 = MatrixUtility.RemoveAt(Rtmp2, min_idx - Nitmp);
                        Nitmp2--;
                    }
                    else
                    {
                        Itmp = ArrayUtility.RemoveAt(Itmp, min_idx);
                        Rtmp = MatrixUtility.RemoveAt(Rtmp, min_idx);
                        Nitmp--;
                    }

                    (min_xt, min_idx) = xt.Count == 0 ? (0, 0) : ArrayUtility.Min(xt.ToArray());
                }

                // New coefficients: the unconstrained design minus the active rows weighted by
                // their multipliers.
                h = des - Amat.TransposeThisAndMultiply(xt);

                if (pr.Count != 0)
                {
                    var vs = pr.OuterProduct(idx).PointwiseCos() * h - offset * h[0];

                    (delta_R, min_I) = ArrayUtility.Min((MatrixUtility.GetSubtVector(upper, I.ToArray()) - vs).ToArray());
                }
                else
                {
                    delta_R = 0;
                }

                // The previous lower set is rechecked the same way, with response minus lower
                // bound as the margin.
                if (pr2.Count != 0)
                {
                    var a = pr2.OuterProduct(idx).PointwiseCos() * h - offset * h[0] - MatrixUtility.GetSubtVector(lower, I2.ToArray());
                    (delta_R2, min_I2) = ArrayUtility.Min(a.ToArray());
                }
                else
                {
                    delta_R2 = 0;
                }
            }

            double[] tempQ;

            // Transform H to real coefficients
            if (mtype == 1)
            {
                // Odd length: {hM..h1, sqrt(2)*h0, h1..hM}/2, of length 2M+1 = numtaps. For M = 2
                // this is {h2, h1, 1.414*h0, h1, h2}/2.
                tempQ = h.Take(M + 1).Skip(1).Reverse().Concat(new double[] { h[0] * coscoef }).Concat(h.Take(M + 1).Skip(1)).ToArray();
            }
            else
            {
                // Even length: {h[M-1]..h0, h0..h[M-1]}/2, of length 2M = numtaps.
                tempQ = h.Take(M).Reverse().Concat(h).ToArray();
            }

            tempQ = tempQ.Select(num => num / 2).ToArray();
            return tempQ;
        }

        /// <summary>
        /// Newton refinement of extremum frequencies of F(w) = sum of a[j]*cos(v[j]*w). Each of
        /// five steps subtracts F'(w)/F''(w) for every entry of rs at once, with F' = -sum
        /// a*v*sin(v*w) and F'' = -sum a*v^2*cos(v*w). A constant offset on F has no derivative, so
        /// it does not enter here.
        /// </summary>
        internal static Vector<double> Frefine(Vector<double> a, Vector<double> v, Vector<double> rs)
        {
            for (int i = 0; i < 5; i++)
            {
                var num = ((0 - rs.OuterProduct(v).PointwiseSin()).Multiply(v.PointwiseMultiply(a)));
                var den = ((0 - rs.OuterProduct(v).PointwiseCos()).Multiply(((v.PointwisePower(2)).PointwiseMultiply(a))));

                rs = rs - num / den;
            }

            return rs;
        }

        /// <summary>
        /// Validates LeastSquare input on the unscaled frequencies. It requires an odd positive tap
        /// count, a positive rate, an even number of edges in 0..fs/2 that never decrease, one
        /// nonnegative gain per edge and, if given, one nonnegative weight per band.
        /// </summary>
        internal static void CheckFIR_LeastSquare(int numtaps, double[] bands, double[] amplitudes, double[] weight, double fs)
        {
            if (numtaps % 2 == 0 || numtaps < 1)
            {
                throw new Exception("系数长度必须是奇数，并且大于等于1");
            }

            if (fs <= 0)
            {
                throw new Exception("采样率必须大于0");
            }

            if (bands.Length % 2 != 0)
            {
                throw new Exception("频率数组长度必须为偶数");
            }

            // Edges are compared with fs/2 because scaling happens only after this check.
            if (!bands.All(num => num >= 0 && num <= fs / 2))
            {
                throw new Exception("归一化频率必须在0~1之间");
            }

            if (bands.Length != amplitudes.Length)
            {
                throw new Exception("频率数组和幅度数组长度必须相等");
            }

            if (ArrayUtility.Diff(bands).Any(num => num < 0))
            {
                throw new Exception("频率数组必须非单调递减");
            }

            if (bands.Length == 0)
            {
                throw new Exception("频率数组不能为空");
            }

            if (amplitudes.Length == 0)
            {
                throw new Exception("幅度数组不能为空");
            }

            if (amplitudes.Any(num => num < 0))
            {
                throw new Exception("幅度不能为负数");
            }

            if (weight != null)
            {
                if (weight.Any(num => num < 0))
                {
                    throw new Exception("权重不能为负数");
                }

                if (weight.Length != bands.Length / 2)
                {
                    throw new Exception("权重数组长度必须是频率数组的一半");
                }
            }
        }

        /// <summary>
        /// Validates ConstrainedLeastSquare input. It requires order 3 or more, a positive rate and
        /// nondecreasing edges in 0..sampleRate/2. Each interval needs a nonnegative gain with
        /// bounds around it, so that lower &lt;= gain &lt;= upper and upper &gt; lower.
        /// </summary>
        internal static void CheckFIR_ConstrainedLeastSquare(int n, double[] bands, double[] amplitudes, double[] upperBounds, double[] lowerBounds, double sampleRate)
        {
            if (n < 3)
            {
                throw new Exception("阶数必须大于2");
            }

            if (sampleRate <= 0)
            {
                throw new Exception("采样率必须大于0");
            }

            if (!bands.All(num => num >= 0 && num <= sampleRate / 2))
            {
                throw new Exception("归一化频率必须在0~1之间");
            }

            if (ArrayUtility.Diff(bands).Any(num => num < 0))
            {
                throw new Exception("频率数组必须非单调递减");
            }

            if (bands.Length == 0)
            {
                throw new Exception("频率数组不能为空");
            }

            if (amplitudes.Length == 0)
            {
                throw new Exception("幅度数组不能为空");
            }

            if (amplitudes.Any(num => num < 0))
            {
                throw new Exception("幅度不能为负数");
            }

            if (amplitudes.Length != bands.Length - 1)
            {
                throw new Exception("幅度数组长度必须是频率数组长度-1");
            }

            if (upperBounds.Length != amplitudes.Length || lowerBounds.Length != amplitudes.Length)
            {
                throw new Exception("");
            }

            if (upperBounds.Zip(lowerBounds, (a, b) => a - b).Any(num => num <= 0))
            {
                throw new Exception("最大纹波必须大于最小纹波");
            }

            if (amplitudes.Zip(lowerBounds, (a, b) => a - b).Any(num => num < 0))
            {
                throw new Exception("幅度不能小于最小纹波");
            }

            if (amplitudes.Zip(upperBounds, (a, b) => a - b).Any(num => num > 0))
            {
                throw new Exception("幅度不能大于最大纹波");
            }
        }
        #endregion 最小二乘法

        #region FIRPM
        /// <summary>
        /// 计算FIR滤波器的凯泽窗阶数
        /// </summary>
        /// <param name="frequency">频率</param>
        /// <param name="amplitude">幅度</param>
        /// <param name="ripple">波纹</param>
        /// <param name="sampleRate">采样率</param>
        /// <param name="scale">幅值刻度</param>
        /// <returns></returns>
        public static (int, double[], double, FIRBandType) KaiseOrd(double[] frequency, double[] amplitude, double[] ripple, double sampleRate = 2, RippleScale scale = RippleScale.Linear)
        {
            (frequency, amplitude, ripple) = ValidateInputs(frequency, amplitude, ripple, sampleRate, scale);

            // Edges come in pairs bounding each transition, so there are nfreqs/2 + 1 bands;
            // ValidateInputs enforces this.
            int nfreqs = frequency.Length;
            int ord;
            int nbands = amplitude.Length;

            // creating dlevels
            var base_dlevel = amplitude.Select(num => Convert.ToDouble(num == 0)).ToArray();
            // Ripples are made relative to each band's gain. base_dlevel is the gain, or 1 for a
            // zero gain, so a stop band keeps its absolute ripple and a band of gain 2 with ripple
            // 0.02 becomes 0.01.
            base_dlevel = ArrayUtility.Add(base_dlevel, amplitude);

            // Compute delta sizes of differences between transition bands (i.e. ripple).
            ripple = ArrayUtility.Divide(ripple, base_dlevel);

            // f1 collects the even-indexed edges and f2 the odd-indexed ones, so transition t runs
            // from f1[t] to f2[t]. For {0.1, 0.15, 0.3, 0.35} this gives f1 {0.1, 0.3} and f2
            // {0.15, 0.35}.
            List<double> f1 = new List<double>();
            List<double> f2 = new List<double>();

            for (int i = 0; i < nfreqs - 1; i++)
            {

                if (i % 2 == 0)
                {
                    f1.Add(frequency[i]);
                }
            }

            for (int i = 1; i < nfreqs; i++)
            {
                if (i % 2 != 0)
                {
                    f2.Add(frequency[i]);
                }
            }

            // Find transition band with minimum width
            // The minimum transition width
            (_, int min_trans) = ArrayUtility.Min(f2.Zip(f1, (a, b) => a - b).ToArray());

            // Find order for each of the stop bands
            double stopbandorder = 0;
            // beta is the Kaiser window shape value that Windows.Kaiser_beta gives for the same
            // attenuation.
            double beta = 0;
            // Use the narrowest transition band to determine maximum order
            if (nbands == 2)
            {
                (stopbandorder, beta) = KaiserLowpassOrd(f1[min_trans], f2[min_trans], ripple[0], ripple[1]);
            }
            else
            {
                // Each interior band is paired with both of its transitions; the largest order
                // (and beta) over all of them is kept.
                for (int i = 1; i < nbands - 1; i++)
                {
                    (double tmp1, double tmp1_) = KaiserLowpassOrd(f1[i - 1], f2[i - 1], ripple[i], ripple[i - 1]);

                    (double tmp2, double tmp2_) = KaiserLowpassOrd(f1[i], f2[i], ripple[i], ripple[i + 1]);

                    stopbandorder = Math.Max(stopbandorder, Math.Max(tmp1, tmp2));
                    beta = Math.Max(beta, Math.Max(tmp1_, tmp2_));
                }
            }

            // The estimate is rounded up and reduced by one to turn a length into an order, so
            // 45.65 becomes 45.
            ord = (int)Math.Ceiling(stopbandorder) - 1;

            // Cutoff frequencies
            var fo = f1.Zip(f2, (a, b) => a + b).ToArray();

            // fo above is f1+f2 for each transition: twice its midpoint on the
            // frequency/sampleRate scale, which is the midpoint relative to half the sample rate.
            // The type comes from the gains alone. Two bands with a zero first gain give
            // high-pass, three with a zero middle gain give band-stop, and three or more starting
            // at 0 or 1 give DC-stop or DC-pass. Anything else stays low-pass.
            FIRBandType bandType = FIRBandType.Lowpass;

            // highpass
            if (nbands == 2 && amplitude[0] == 0)
            {
                bandType = FIRBandType.Highpass;
            }
            // bandstop
            else if (nbands == 3 && amplitude[1] == 0)
            {
                bandType = FIRBandType.Bandstop;
            }
            // Excludes zero frequency gain
            else if (nbands >= 3 && amplitude[0] == 0)
            {
                bandType = FIRBandType.DC_stop;
            }
            // Includes zero frequency gain
            else if (nbands >= 3 && amplitude[0] == 1)
            {
                bandType = FIRBandType.DC_pass;
            }

            // Enforce odd-length for highpass and bandstop filter types
            if (ord % 2 != 0 && amplitude.Last() != 0)
            {
                ord += 1;
            }

            return (ord, fo, beta, bandType);
        }

        /// <summary>
        /// Estimates a Kaiser-window length from the smaller ripple d: the attenuation is a =
        /// -20*log10(d) and the length is (a - 7.95)/14.357.../|ws - wp| + 1. For d = 0.01 and a
        /// width of 0.05 on the frequency/sampleRate scale, a = 40 and the length is about
        /// 32.05/14.357/0.05 + 1, close to 45.65.
        /// </summary>
        internal static (double, double) KaiserLowpassOrd(double wp, double ws, double rp, double rs)
        {
            double d = Math.Min(rp, rs);
            double a = -20 * Math.Log10(d);
            double num = (a - 7.95) / 14.357078426905355 / Math.Abs(ws - wp) + 1;
            double beta = Windows.Kaiser_beta(a);
            return (num, beta);
        }

        /// <summary>
        /// 计算FIR滤波器的PM阶数
        /// </summary>
        /// <param name="frequency">频率</param>
        /// <param name="amplitude">幅度</param>
        /// <param name="ripple">波纹</param>
        /// <param name="sampleRate">采样率</param>
        /// <param name="scale">幅值刻度</param>
        /// <returns></returns>
        public static (int, double[], double[], double[]) FIRPMOrd(double[] frequency, double[] amplitude, double[] ripple, double sampleRate = 2, RippleScale scale = RippleScale.Linear)
        {
            (frequency, amplitude, ripple) = ValidateInputs(frequency, amplitude, ripple, sampleRate, scale);

            // Number of frequencies
            int nfreqs = frequency.Length;

            int nbands = amplitude.Length;

            // Same relative-ripple conversion as KaiseOrd: stop bands keep their absolute ripple,
            // and other bands divide it by their gain.
            var base_dlevel = amplitude.Select(num => Convert.ToDouble(num == 0)).ToArray();
            base_dlevel = ArrayUtility.Add(base_dlevel, amplitude);

            ripple = ArrayUtility.Divide(ripple, base_dlevel);

            // f1
            List<double> f1 = new List<double>();
            // f2
            List<double> f2 = new List<double>();

            for (int i = 0; i < nfreqs - 1; i++)
            {
                if (i % 2 == 0)
                {
                    f1.Add(frequency[i]);
                }
            }

            for (int i = 1; i < nfreqs; i++)
            {
                if (i % 2 != 0)
                {
                    f2.Add(frequency[i]);
                }
            }

            // Find transition band with minimum width
            (_, int min_trans) = ArrayUtility.Min(f2.Zip(f1, (a, b) => a - b).ToArray());

            // The band search matches KaiseOrd, with Remlpord in place of KaiserLowpassOrd.
            double stopbandorder = 0;

            // Use the narrowest transition band to determine maximum order
            if (nbands == 2)
            {
                stopbandorder = Remlpord(f1[min_trans], f2[min_trans], ripple[0], ripple[1]);
            }
            else
            {
                // loop over interior bands
                stopbandorder = 0;

                for (int i = 1; i < nbands - 1; i++)
                {
                    double tmp1 = Remlpord(f1[i - 1], f2[i - 1], ripple[i], ripple[i - 1]);
                    double tmp2 = Remlpord(f1[i], f2[i], ripple[i], ripple[i + 1]);
                    stopbandorder = Math.Max(stopbandorder, Math.Max(tmp1, tmp2));
                }
            }

            // Rounded up and reduced by one, as in KaiseOrd.
            int ord = (int)Math.Ceiling(stopbandorder) - 1;


            // Create F vector
            double[] F = new double[nfreqs + 2];
            // F brackets the edges with 0 and 1 and doubles them. This moves them from the
            // frequency/sampleRate scale to one where 1 is half the sample rate, so edges {0.1,
            // 0.15} give F {0, 0.2, 0.3, 1}.
            F[F.Length - 1] = 1;

            for (int i = 0; i < nfreqs; i++)
            {
                F[i + 1] = frequency[i] * 2;
            }

            // Create approximation function on response band
            double[] D = new double[2 * nbands - 1];

            // D first holds each gain at even positions with zeros between. Adding [D, 0] to [0,
            // D] then gives each band its gain at both of its edges: gains {1, 0} go from {1, 0,
            // 0} to {1, 1, 0, 0}, one value per entry of F.
            for (int i = 0; i < D.Length; i++)
            {
                if (i % 2 == 0)
                {
                    D[i] = amplitude[i / 2];
                }
            }

            var tmp = new double[1];
            var padded = ArrayUtility.BuildArray(D, tmp);
            D = ArrayUtility.Add(padded, ArrayUtility.BuildArray(tmp, D));

            // Build approximation weights
            var W = Generate.Repeat(ripple.Length, 1.0).Zip(ripple, (a, b) => a * ripple.Max() / b).ToArray();

            // With a nonzero gain at Nyquist an odd order is bumped to even, as in KaiseOrd: an
            // even-length filter is zero at Nyquist.
            if ((D.Last() != 0) && ord % 2 != 0)
            {
                ord += 1;
            }

            // W, built above, gives each band max(ripple)/ripple, so the band with the tightest
            // ripple gets the largest weight. Ripples {0.01, 0.001} give W {1, 10}.
            return (ord, F, D, W);
        }

        /// <summary>
        /// Equiripple order estimate for one transition. A is the quadratic form cp^T*cmat*cs in
        /// the logs of both ripples, and betainv is linear in their log difference. The result is
        /// A/delw - betainv*delw + 1, with delw the transition width. The third column of cmat is
        /// all zero, so (log10 rs)^2 adds nothing.
        /// </summary>
        internal static double Remlpord(double wp, double ws, double rp, double rs)
        {
            Matrix<double> cmat = CreateMatrix.DenseOfArray(new double[,]{
                    {-0.4278, -0.4761, 0.0 },
                    {-0.5941, 0.07114, 0.0 },
                    {-0.00266, 0.005309, 0.0}
                });

            double logrp = Math.Log10(rp);
            double logrs = Math.Log10(rs);

            var cp = CreateVector.DenseOfArray(new double[] { 1, logrp, Math.Pow(logrp, 2) });
            var cs = CreateVector.DenseOfArray(new double[] { 1, logrs, Math.Pow(logrs, 2) });

            double A = cmat.LeftMultiply(cp) * cs;

            double[] alpha = new double[] { 11.01217, 0.51244 };

            double[] e = new double[] { 1, logrp - logrs };

            double betainv = CreateVector.DenseOfArray(alpha) * CreateVector.DenseOfArray(e);

            double delw = Math.Abs(ws - wp);

            return (A / delw) - (betainv * delw) + 1;
        }

        /// <summary>
        /// Shared checker for KaiseOrd and FIRPMOrd. Frequencies are divided by the full sample
        /// rate (the default 2 maps 1 to 0.5) and must lie in 0..1, come in an even count, strictly
        /// increase and define nfreqs/2 + 1 bands with one ripple each. It returns the scaled
        /// frequencies, the gains as given and the ripples in linear form.
        /// </summary>
        internal static (double[], double[], double[]) ValidateInputs(double[] frequency, double[] amplitude, double[] ripple, double sampleRate, RippleScale scale)
        {
            frequency = ArrayUtility.Divide(frequency, sampleRate);

            if (!frequency.All(num => num >= 0 && num <= 1))
            {
                throw new Exception("归一化频率必须在0~1之间");
            }

            if (frequency.Length % 2 == 1)
            {
                throw new Exception("频率数组长度必须是偶数");
            }

            if (ArrayUtility.Diff(frequency).Any(num => num <= 0))
            {
                throw new Exception("频率数组必须单调递增");
            }

            int nfreqs = frequency.Length;
            int nbands = amplitude.Length;
            int nripple = ripple.Length;

            if (nbands != nripple)
            {
                throw new Exception("幅度数组长度不等于纹波数组长度");
            }

            if (nbands != (nfreqs + 2) / 2)
            {
                throw new Exception("幅度数组长度不等于(频率数组长度 + 2) / 2");
            }

            if (scale == RippleScale.dB)
            {
                // Ripples given in dB must be positive. A 40 dB stop band becomes 0.01, and a 1 dB
                // passband becomes 1 - 10^(-0.05), about 0.109.
                if (!ripple.All(num => num > 0))
                {
                    throw new Exception("分贝标度的纹波必须大于0");
                }

                ripple = (double[])ripple.Clone();

                for (int i = 0; i < nbands; i++)
                {
                    if (amplitude[i] == 0)
                    {
                        // In dB mode a copy of the ripple array is converted, so the caller's
                        // array is kept. Stop bands map attenuation to 10^(-dB/20), and other
                        // bands map to 1 minus that.
                        ripple[i] = Math.Pow(10, -ripple[i] / 20);
                    }
                    else
                    {
                        ripple[i] = 1 - Math.Pow(10, -ripple[i] / 20);
                    }
                }
            }
            else if (!ripple.All(num => num > 0 && num < 1))
            {
                throw new Exception("线性标度的纹波范围是(0,1)");
            }

            return (frequency, amplitude, ripple);
        }

        /// <summary>
        /// 计算Parks-McClellan FIR滤波器
        /// </summary>
        /// <param name="order"></param>
        /// <param name="bands"></param>
        /// <param name="amplitudes"></param>
        /// <param name="weight"></param>
        /// <param name="type"></param>
        /// <param name="sampleRate"></param>
        /// <param name="griddensity"></param>
        /// <returns></returns>
        public static double[] ParksMcClellan(int order, double[] bands, double[] amplitudes, double[] weight = null, PMFilterType type = PMFilterType.Bandpass, double sampleRate = 2, int griddensity = 16)
        {
            // bands /= sample_rate / 2
            bands = ArrayUtility.Divide(bands, sampleRate / 2);

            // n += 1
            if (order % 2 != 0 && amplitudes.Last() != 0 && bands.Last() == 1)
            {
                // An odd order gives an even tap count, and a symmetric filter of even length is
                // zero at Nyquist. So when the last band reaches 1 with a nonzero gain the order
                // is raised by one: order 21 for a high-pass ending at 1 becomes 22.
                order += 1;
            }

            // CheckFIR_PM sees bands that are already scaled, so its 0..1 range check is relative
            // to half the sample rate.
            CheckFIR_PM(order, bands, amplitudes, weight);

            // firpminit returns the tap count, the desired response and weights on a dense grid,
            // and neg = 1 for the antisymmetric Hilbert and differentiator types. Its ftype and c
            // results are discarded here.
            var (numtaps, des, wt, grid, _, _, neg) = firpminit(order, bands, amplitudes, weight, type, griddensity);

            // Remezm works on a 0..0.5 scale, so edges and grid are halved. It returns one half of
            // the impulse response.
            var (h, _, _) = Remezm(numtaps, ArrayUtility.Divide(bands, 2d), ArrayUtility.Divide(grid, 2d), des, wt, neg);

            // The other half is h reversed, leaving out the shared centre tap when numtaps is odd,
            // and negated when neg = 1, since Math.Sign(0.5 - neg) is +1 or -1. For five taps {c0,
            // c1, c2} becomes {c0, c1, c2, c1, c0}. The final Reverse leaves a symmetric result
            // unchanged and negates an antisymmetric one.
            var hf = h.Take(h.Length - numtaps % 2).Reverse().Select(num => Math.Sign(0.5 - neg) * num).ToArray();

            h = h.Concat(hf).Reverse().ToArray();

            // Differentiators are negated once more; Hilbert designs keep the sign left by the
            // reversal.
            if (neg == 1 && type != PMFilterType.Hilbert)
            {
                h = h.Select(num => -num).ToArray();
            }

            return h;
        }

        /// <summary>
        /// Validates ParksMcClellan input after scaling. It requires order 3 or more, an even
        /// number of strictly increasing edges in 0..1, one nonnegative gain per edge and, if
        /// given, one nonnegative weight per band.
        /// </summary>
        internal static void CheckFIR_PM(int order, double[] bands, double[] amplitudes, double[] weight)
        {
            if (order < 3)
            {
                throw new Exception("滤波器阶数必须至少为 3");
            }

            if (bands.Length % 2 != 0)
            {
                throw new Exception("频率数组长度必须为偶数");
            }

            if (!bands.All(num => num >= 0 && num <= 1))
            {
                throw new Exception("归一化频率必须在0~1之间");
            }

            if (bands.Length != amplitudes.Length)
            {
                throw new Exception("频率数组和增益数组长度必须相等");
            }

            if (ArrayUtility.Diff(bands).Any(num => num <= 0))
            {
                throw new Exception("频率数组必须单调递增");
            }

            if (bands.Length == 0)
            {
                throw new Exception("频率数组不能为空");
            }

            if (amplitudes.Length == 0)
            {
                throw new Exception("增益数组不能为空");
            }

            if (amplitudes.Any(num => num < 0))
            {
                throw new Exception("增益不能为负数");
            }

            if (weight != null)
            {
                if (weight.Any(num => num < 0))
                {
                    throw new Exception("权重不能为负数");
                }

                if (weight.Length != bands.Length / 2)
                {
                    throw new Exception("权重数组长度必须是频率数组的一半");
                }
            }
        }

        /// <summary>
        /// Prepares the exchange. It picks the symmetry type from the filter type and tap parity,
        /// builds the frequency grid, and evaluates the desired response and weights on it.
        /// </summary>
        internal static (int, double[], double[], double[], int, double, int) firpminit(int order, double[] bands, double[] amplitudes, double[] weight, PMFilterType filterType, int griddensity)
        {
            // Default weights are all 1.
            if (weight == null)
            {
                weight = Generate.Repeat((int)Math.Round((1 + bands.Length) / 2d), 1d);
            }

            if (order < 3)
            {
                throw new Exception("滤波器阶数不能低于3");
            }

            // ftype 1 and 2 are symmetric with odd and even tap counts, and 3 and 4 are
            // antisymmetric with odd and even counts. Hilbert and differentiator both map to 3 for
            // odd and 4 for even counts; only the differentiator sets c = -1.
            int numtaps = order + 1;
            double c = 1;
            int nodd = numtaps % 2;
            int ftype;
            if (filterType == PMFilterType.Hilbert)
            {
                ftype = 3;
                if (nodd == 0)
                {
                    ftype = 4;
                }
            }

            else if (filterType == PMFilterType.Differentiator)
            {
                ftype = 4;

                c = -1;
                if (nodd == 1)
                {
                    ftype = 3;
                }
            }
            else
            {
                ftype = 1;

                if (nodd == 0)
                {
                    ftype = 2;
                }
            }

            int neg = 0;
            if (ftype == 3 || ftype == 4)
            {
                neg = 1;
            }

            double[] grid = ZendaRio.JY.DSP.Utility.Filter1D.FIRDesign.firpmgrid(numtaps, griddensity, bands, neg, nodd);

            // The exchange needs more grid points than taps, so a grid that is too small is
            // rebuilt with four times the density.
            if (grid.Length <= numtaps)
            {
                griddensity = griddensity * 4;
                grid = ZendaRio.JY.DSP.Utility.Filter1D.FIRDesign.firpmgrid(numtaps, griddensity, bands, neg, nodd);
            }

            // Call firpmfrf to calculate the ideal response and weights

            bool differentiator = false;
            // The differentiator flag switches on frequency-dependent weighting in firpmfrf.
            if (filterType == PMFilterType.Differentiator)
            {
                differentiator = true;
            }

            (double[] des, double[] wt) = firpmfrf(bands, grid, amplitudes, weight, differentiator);

            return (numtaps, des, wt, grid, ftype, c, neg);
        }

        /// <summary>
        /// Builds the dense frequency grid for the exchange on the 0..1 scale of the bands. Spacing
        /// is delf = 1/(griddensity*detail_dense), where detail_dense is the number of cosine
        /// terms: numtaps/2, plus one for symmetric odd lengths. For example, 21 symmetric taps at
        /// density 16 give 11 terms and delf = 1/176.
        /// </summary>
        internal static double[] firpmgrid(int numtaps, int griddensity, double[] bands, int neg, int nodd)
        {
            int nfilt = numtaps;

            // 半带宽
            int detail_dense = nfilt / 2;
            if (nodd == 1 && neg == 0)
            {
                detail_dense = detail_dense + 1;
            }

            List<double> gridf = new List<double>();

            gridf.Add(bands[0]);

            double delf = 1d / (griddensity * detail_dense);

            // Antisymmetric responses vanish at 0, so a first point below delf is reconsidered. It
            // stays at bands[0] if that is above sqrt(Double.Epsilon), moves to delf if that lies
            // inside the first band, and otherwise moves to half the first band's width.
            if (neg != 0 && gridf[0] < delf)
            {
                if (bands[0] > Math.Sqrt(Double.Epsilon))
                {
                    gridf[0] = bands[0];
                }
                else if (delf < bands[1])
                {
                    gridf[0] = delf;
                }
                else
                {
                    gridf[0] = .5 * (bands[1] - bands[0]);
                }
            }

            int jb = 1;

            int j = 1;

            List<double> myf = new List<double>();

            // j indexes the end edge of the current band (1, 3, 5, ...), and jb is the 1-based
            // position in gridf of that band's first point.
            while (j + 1 <= bands.Length)
            {
                myf.Clear();

                // band ending freqency
                double tmp_jb = bands[j];

                // from band starting freq. to band ending freq.
                for (double i = gridf[jb - 1] + delf; i <= tmp_jb + delf; i += delf)
                {
                    myf.Add(i);
                }

                // A band that yields fewer than 11 points gets 11 evenly spaced ones instead,
                // running from start + width/10 to end + width/10.
                if (myf.Count < 11)
                {
                    myf.Clear();

                    double detail_value = (tmp_jb + delf - (gridf[jb - 1] + delf)) / 10;

                    var start_value = gridf[jb - 1] + detail_value;

                    var end_value = tmp_jb + detail_value;

                    myf.AddRange(Generate.LinearSpaced(11, start_value, end_value));
                }

                gridf.AddRange(myf);

                var jj = gridf.Count;

                if (jj > 1)
                {
                    // The appended run overshoots by one point. The second-to-last point is set to
                    // the band end, and the last one is either overwritten with the next band's
                    // start edge below or trimmed after the loop for the final band.
                    gridf[jj - 2] = tmp_jb;
                    jb = jj;
                }
                else
                {
                    jb = jj + 1;
                }

                j = j + 2;

                if (j + 1 <= bands.Length)
                {
                    gridf[jb - 1] = bands[j - 1];
                }
            }

            int jb1 = jb - 1;

            // For ftype 2 and 3 (neg equal to nodd) the response is zero at Nyquist. A final point
            // above 1 - delf is dropped if the last band starts below 1 - delf; otherwise it is
            // moved to that band's start edge.
            if (neg == nodd && gridf[jb1 - 1] > 1 - delf)
            {
                if (bands[bands.Length - 2] < 1 - delf)
                {
                    jb1 = jb1 - 1;
                }
                else
                { gridf[jb1 - 1] = bands[bands.Length - 2]; }
            }

            return gridf.Take(jb1).ToArray();
        }

        /// <summary>
        /// Evaluates the desired response and weight at every grid point, band by band, with jb the
        /// 1-based start edge. Inside a band with distinct edges the desired value is the straight
        /// line through the two edge gains, evaluated with coefficients {intercept, slope}. A
        /// zero-width band uses the mean of its gains, and points outside all bands keep 0.
        /// </summary>
        internal static (double[], double[]) firpmfrf(double[] bands, double[] grid, double[] amplitudes, double[] weight, bool differentiator)
        {
            int jb = 1;
            int nband = amplitudes.Length / 2;

            List<int> mlist = new List<int>();
            double[] des = new double[grid.Length];
            double[] wtx = new double[grid.Length];

            while ((jb + 1) / 2 <= nband)
            {
                mlist.Clear();

                for (int i = 0; i < grid.Length; i++)
                {
                    if (grid[i] >= bands[jb - 1] && grid[i] <= bands[jb])
                    {
                        mlist.Add(i);
                    }
                }

                if (bands[jb - 1] != bands[jb])
                {
                    // Example: edges 0.2..0.4 with gains 0 and 1 give slope 5 and intercept -1, so
                    // grid point 0.3 gets 0.5.
                    double slope = (amplitudes[jb] - amplitudes[jb - 1]) / (bands[jb] - bands[jb - 1]);
                    double[] xpoly = { amplitudes[jb - 1] - slope * bands[jb - 1], slope };

                    // Calculate desired mag at each freq point
                    for (int i = 0; i < mlist.Count; i++)
                    {
                        des[mlist[i]] = Polynomial.Evaluate(grid[mlist[i]], xpoly);
                    }
                }
                else
                {
                    // Constant values use average
                    for (int i = 0; i < mlist.Count; i++)
                    {
                        des[mlist[i]] = (amplitudes[jb - 1] + amplitudes[jb]) / 2;
                    }
                }

                // Do weighting
                for (int i = 0; i < mlist.Count; i++)
                {
                    // A differentiator band whose end gain is at least 1e-4 has its weight divided
                    // by 1 + (f/2 - 1) = f/2, that is multiplied by 2/f; at f = 0.4 the band
                    // weight is multiplied by 5. Other bands take the band weight unchanged.
                    wtx[mlist[i]] = weight[(jb + 1) / 2 - 1] / (1 + Convert.ToInt32((differentiator & amplitudes[jb] >= 1e-4)) * (grid[mlist[i]] / 2 - 1));
                }

                jb = jb + 2;
            }

            return (des, wtx);
        }

        /// <summary>
        /// Runs the Remez exchange on a grid in 0..0.5. Each pass fits a polynomial in x =
        /// cos(2*pi*f) through the current extremals with equal, alternating weighted error del,
        /// then moves each extremal to the grid point of largest error with the required sign. This
        /// repeats until no extremal moves or 250 passes have run. The fit is then sampled, turned
        /// into cosine coefficients and mapped to one half of the impulse response. It returns that
        /// half, the final deviation and the extremal indices.
        /// </summary>
        internal static (double[], double, int[]) Remezm(int nfilt, double[] edge, double[] grid, double[] des, double[] wt, int neg)
        {
            // Initialize

            int nbands = edge.Length / 2;
            int depth = nbands * 2;

            // mod(nfilt, 2)
            int nodd = nfilt % 2;

            //  = floor(nfilt/2)
            int r = (int)Math.Floor((double)(nfilt) / 2);


            // r is the number of cosine terms: floor(nfilt/2), plus one for symmetric odd lengths,
            // so 21 taps give r = 11.
            if (nodd == 1 && neg == 0)
            {
                r = r + 1;
            }

            int nm = grid.Length;

            // Types 2, 3 and 4 factor out cos(pi*f), sin(2*pi*f) and sin(pi*f) respectively. The
            // desired response is divided by that factor and the weight multiplied by it, so a
            // plain cosine sum can be fitted; type 1 is left unchanged.
            if (neg <= 0)
            {
                if (nodd != 1)
                {
                    des = des.Zip(grid, (a, b) => a / Math.Cos(Math.PI * b)).ToArray();

                    wt = wt.Zip(grid, (a, b) => a * Math.Cos(Math.PI * b)).ToArray();
                }
            }
            else
            {
                if (nodd != 1)
                {
                    des = des.Zip(grid, (a, b) => a / System.Math.Sin(System.Math.PI * b)).ToArray();

                    wt = wt.Zip(grid, (a,b)=> a * System.Math.Sin(System.Math.PI * b)).ToArray();
                }
                else
                {
                    des = des.Zip(grid, (a, b) => a / System.Math.Sin(2 * Math.PI * b)).ToArray();

                    wt = wt.Zip(grid, (a, b) => a * Math.Sin(2 * Math.PI * b)).ToArray();
                }
            }

            // The initial extremals are spread evenly: 1-based indices floor(delf*(i-1)+1) for i =
            // 1..r, with the last of the r+1 set at the final grid point nm. With nm = 101 and r =
            // 10, delf = 10 and the set is 1, 11, ..., 91, 101.
            double delf = (double)(nm - 1) / (double)(r);

            // Initial guess for extremal frequencies

            // nfcns
            int[] _iext = new int[r + 2];

            for (int i = 1; i <= r; i++)
            {
                _iext[i - 1] = (int)Math.Floor(delf * (i - 1) + 1);
            }

            _iext[r] = nm;

            // nz
            int nz = r + 1;

            // comp carries the largest signed error found so far in the search. It starts as NaN
            // and is reset to del for each extremal.
            double comp = double.NaN;
            int maxit = 250;

            double del = 0;

            int nzz = nz + 1;
            int niter = 0;
            int jchnge = 1;
            // nzm1 is the stride remezdd uses to group its product: 1 for r up to 15, 2 for r from
            // 16 to 30, and so on.
            int nzm1 = (r - 1) / 15 + 1;
            var ad = new double[nz];
            double[] x = new double[nz];
            double[] y = new double[nz];
            double aa;
            double bb;
            double dnum;
            double ft = 0;
            double p = 0;
            int z = 0;
            int[] iext = new int[nz];

            // Iteration Loop
            while (jchnge > 0)
            {
                // The slot after the last extremal is a sentinel one past the grid, so the search
                // for the last extremal stops at the grid end.
                _iext[nzz - 1] = nm + 1;
                niter = niter + 1;
                if (niter > maxit)
                {
                    break;
                }

                iext = _iext.Take(nz).ToArray();

                // x holds the extremal frequencies in the variable cos(2*pi*f), in which the
                // response is a polynomial.
                x = iext.Select(num => Math.Cos(2 * Math.PI * grid[num - 1])).ToArray();

                // Calculate the LaGrange Interpolation Coefficients 
                for (int i = 1; i <= nz; i++)
                {
                    ad[i - 1] = remezdd(i, nz, nzm1, x);
                }

                // Calculate Delta from Eq. 14
                var dnumerator = Generate.Repeat(ad.Length, 1.0);
                // dnumerator alternates +1, -1, ... so the deviation changes sign from one
                // extremal to the next. del = sum(ad*des)/sum(±ad/wt) is the levelled error of the
                // current set.
                for (int i = 2; i <= nz; i = i + 2)
                {
                    dnumerator[i - 1] = -1;
                }

                aa = 0;
                bb = 0;

                for (int i = 0; i < ad.Length; i++)
                {
                    aa = aa + ad[i] * des[iext[i] - 1];
                    bb = bb + dnumerator[i] * (ad[i] / wt[iext[i] - 1]);
                }

                del = aa / bb;

                // Calculate the Coefficients of the 
                // Interpolation Polynomial

                dnum = 1;

                // dnum takes the sign so that del ends non-negative. y then holds the
                // interpolation values des ± del/wt at each extremal.
                if (del > 0)
                {
                    dnum = -1;
                }

                del = -dnum * del;

                for (int i = 0; i < (y.Length); i++)
                {
                    y[i] = des[iext[i] - 1] + dnum * del * dnumerator[i] / wt[iext[i] - 1];
                }

                // The search moves each extremal jj in turn. k1 and knz keep the first and last
                // positions, klow is the lower search limit (the previous extremal's new place),
                // and nut is the error sign expected at the current extremal, flipped at each
                // step.
                jchnge = 0;

                int k1 = _iext[0];
                int knz = _iext[nz - 1];
                int klow = 0;
                double nut = -dnum;
                int jj = 1;
                int shiftFlag = 1;
                double y1 = 0;

                while (jj < nzz)
                {
                    int kup = _iext[jj];

                    // Search upward from one past the current extremal. While Gee reports p > 0,
                    // meaning an error of the expected sign above comp, keep climbing; the last
                    // such point becomes the new extremal.
                    z = _iext[jj - 1] + 1;

                    nut = -nut;

                    if (jj == 2)
                    {
                        // y1 keeps the comp left by the first extremal for the later search beyond
                        // the top end.
                        y1 = comp;
                    }

                    comp = del;

                    int flag = 1;

                    if (z < kup)
                    {
                        (_, ft, p) = Gee(ad, grid, x, y, des, wt, z, nut, comp);

                        if (p > 0)
                        {
                            comp = nut * ft;

                            z = z + 1;
                            while (z < kup)
                            {
                                (_, ft, p) = Gee(ad, grid, x, y, des, wt, z, nut, comp);

                                if (!(p > 0))
                                {
                                    break;
                                }

                                comp = nut * ft;

                                z = z + 1;
                            }

                            _iext[jj - 1] = z - 1;

                            jj = jj + 1;
                            klow = z - 1;
                            jchnge += 1;
                            flag = 0;
                        }
                    }

                    // Nothing rose upward, so look downward toward klow. The downward loop stops
                    // at the first point with p > 0, or after one point once a change has already
                    // been made in this pass.
                    if (flag == 1)
                    {
                        z = z - 2;

                        while (z > klow)
                        {
                            (_, ft, p) = Gee(ad, grid, x, y, des, wt, z, nut, comp);

                            if (p > 0 || jchnge > 0)
                            {
                                break;
                            }

                            z = z - 1;
                        }

                        // Nothing was found below. If an earlier extremal moved, this one stays.
                        // Otherwise the whole interval up to kup is scanned again, and the
                        // extremal moves to the end of the first rising run found, or stays if
                        // there is none.
                        if (z <= klow)
                        {
                            z = _iext[jj - 1] + 1;

                            if (jchnge > 0)
                            {
                                _iext[jj - 1] = z - 1;

                                jj += 1;
                                klow = z - 1;
                                jchnge += 1;
                            }
                            else
                            {
                                z = z + 1;

                                while (z < kup)
                                {
                                    (_, ft, p) = Gee(ad, grid, x, y, des, wt, z, nut, comp);

                                    if (p > 0)
                                    {
                                        break;
                                    }

                                    z = z + 1;
                                }

                                if (z < kup && p > 0)
                                {
                                    comp = nut * ft;

                                    z = z + 1;

                                    while (z < kup)
                                    {
                                        (_, ft, p) = Gee(ad, grid, x, y, des, wt, z, nut, comp);

                                        if (!(p > 0))
                                        {
                                            break;
                                        }

                                        comp = nut * ft;

                                        z = z + 1;
                                    }

                                    _iext[jj - 1] = z - 1;

                                    jj = jj + 1;

                                    klow = z - 1;

                                    jchnge += 1;
                                }
                                else
                                {
                                    klow = _iext[jj - 1];

                                    jj = jj + 1;
                                }
                            }
                        }
                        else if (p > 0)
                        {
                            // A larger error lies below, so it is followed down while p > 0 and
                            // the extremal is placed at the last point of that run.
                            comp = nut * ft;

                            z = z - 1;
                            while (z > klow)
                            {
                                (_, ft, p) = Gee(ad, grid, x, y, des, wt, z, nut, comp);

                                if (!(p > 0))
                                {
                                    break;
                                }

                                comp = nut * ft;

                                z = z - 1;
                            }

                            klow = _iext[jj - 1];

                            _iext[jj - 1] = z + 1;

                            jj = jj + 1;

                            jchnge = jchnge + 1;
                        }
                        else
                        {
                            klow = _iext[jj - 1];

                            jj = jj + 1;
                        }
                    }
                }

                double luck = 1;

                double nut1 = 0;

                // Once every extremal is placed, look below the first one (grid points 1..k1-1)
                // for an error of the sign expected there. comp is raised by a factor of 1.00001,
                // so an error only counts if it is strictly larger. A hit is stored in the extra
                // slot nzz.
                while (jj == nzz)
                {
                    double ynz = comp;

                    k1 = Math.Min(k1, _iext[0]);

                    knz = Math.Max(knz, _iext[nz - 1]);

                    nut1 = nut;

                    nut = -dnum;

                    z = 0;

                    int kup = k1;

                    comp = ynz * 1.00001;

                    int flag = 1;

                    z = z + 1;
                    while (z < kup)
                    {
                        (_, ft, p) = Gee(ad, grid, x, y, des, wt, z, nut, comp);

                        if (p > 0)
                        {
                            comp = nut * ft;

                            jj = nzz;

                            z = z + 1;
                            while (z < kup)
                            {
                                (_, ft, p) = Gee(ad, grid, x, y, des, wt, z, nut, comp);

                                if (!(p > 0))
                                {
                                    break;
                                }

                                comp = nut * ft;

                                z = z + 1;
                            }

                            _iext[jj - 1] = z - 1;

                            jj = jj + 1;

                            jchnge += 1;

                            flag = 0;

                            break;
                        }

                        z = z + 1;
                    }

                    // Nothing was found below the first extremal, so luck is set to 6 and the
                    // search runs from the grid end down to knz with the opposite sign and the
                    // threshold from y1. A hit goes to slot nzz and adds 10 to luck. If this also
                    // fails, shiftFlag becomes 0 and the set stays unchanged.
                    if (flag == 1)
                    {
                        luck = 6;

                        z = nm + 1;

                        klow = knz;

                        nut = -nut1;

                        comp = y1 * 1.00001;

                        z = z - 1;

                        while (z > klow)
                        {
                            (_, ft, p) = Gee(ad, grid, x, y, des, wt, z, nut, comp);

                            if (p > 0)
                            {
                                jj = nzz;

                                comp = nut * ft;

                                luck += 10;

                                z = z - 1;
                                while (z > klow)
                                {
                                    (_, ft, p) = Gee(ad, grid, x, y, des, wt, z, nut, comp);

                                    if (!(p > 0))
                                    {
                                        break;
                                    }

                                    comp = nut * ft;

                                    z = z - 1;
                                }

                                _iext[jj - 1] = z + 1;

                                jj = jj + 1;

                                jchnge = jchnge + 1;

                                flag = 0;

                                break;
                            }

                            z = z - 1;
                        }

                        if (flag == 1)
                        {
                            shiftFlag = 0;

                            break;
                        }
                    }
                }

                // An extra extremal was found. luck > 9 means it lies above the top, so the set
                // drops its first entry and the new point becomes the last. Otherwise the extra
                // point lies below the bottom: the top is searched once more, and when luck is not
                // 6 the set shifts up so that k1, the point found below, becomes the first
                // extremal.
                if (shiftFlag == 1 && jj > nzz)
                {
                    if (luck > 9)
                    {
                        for (int i = 0; i < _iext.Length - 2; i++)
                        {
                            _iext[i] = _iext[i + 1];
                        }

                        _iext[_iext.Length - 1] = _iext[nzz - 1];

                        _iext[_iext.Length - 2] = _iext[nzz - 1];

                        jchnge = jchnge + 1;
                    }
                    else
                    {
                        y1 = Math.Max(y1, comp);

                        k1 = _iext[nzz - 1];

                        z = nm + 1;

                        klow = knz;

                        nut = -nut1;

                        comp = y1 * 1.00001;

                        z = z - 1;
                        while (z > klow)
                        {
                            (_, ft, p) = Gee(ad, grid, x, y, des, wt, z, nut, comp);

                            if (p > 0)
                            {
                                jj = nzz;

                                comp = nut * ft;

                                luck = luck + 10;

                                z = z - 1;
                                while (z > klow)
                                {
                                    (_, ft, p) = Gee(ad, grid, x, y, des, wt, z, nut, comp);

                                    if (!(p > 0))
                                    {
                                        break;
                                    }

                                    comp = nut * ft;

                                    z = z - 1;
                                }

                                _iext[jj - 1] = z + 1;

                                jchnge = jchnge + 1;

                                for (int i = 0; i < _iext.Length - 2; i++)
                                {
                                    _iext[i] = _iext[i + 1];
                                }

                                _iext[_iext.Length - 1] = _iext[nzz - 1];

                                _iext[_iext.Length - 2] = _iext[nzz - 1];

                                break;
                            }

                            z = z - 1;
                        }

                        if (luck != 6)
                        {
                            for (int i = _iext.Length - 2; i > 0; i--)
                            {
                                _iext[i] = _iext[i - 1];
                            }

                            _iext[0] = k1;

                            _iext[_iext.Length - 1] = 0;

                            jchnge = jchnge + 1;
                        }
                    }
                }
            }

            // Coefficient stage. The fit is sampled at nlen = 2r-1 equally spaced frequencies
            // (k-1)/nlen and turned back into cosine coefficients with a cosine DFT. temp is x
            // with -2 appended, below every cosine value, so the matching scan always stops.
            int nm1 = r - 1;

            double tol = 1e-06;

            double[] temp = new double[x.Length + 1];

            Array.Copy(x, 0, temp, 0, x.Length);

            temp[temp.Length - 1] = -2;

            int nlen = 2 * r - 1;

            double nut4 = 1d / nlen;

            z = 1;

            // D = 1 when the edges cover all of 0..0.5 or there are at most 3 terms. Otherwise the
            // sample points are mapped linearly into [cos(2*pi*grid[nm-1]), cos(2*pi*grid[0])],
            // with iCOS and nutmp3 as offset and scale, and the series is converted back after the
            // DFT.
            int D = 0;

            // % Special case for N access
            if (edge[0] == 0 && edge[depth - 1] == 0.5 || r <= 3)
            {
                D = 1;
            }

            double nutmp1 = 0;

            double nutmp3 = 0;

            double iCOS = 0;

            if (D != 1)
            {
                double cos1 = Math.Cos(2 * Math.PI * grid[0]);

                nutmp1 = Math.Cos(2 * Math.PI * grid[nm - 1]);

                nutmp3 = 2 / (cos1 - nutmp1);

                iCOS = -(cos1 + nutmp1) / (cos1 - nutmp1);
            }

            double[] h = new double[r];

            for (int k = 1; k <= r; k++)
            {
                double fi = (k - 1) * nut4;

                double cos2 = Math.Cos(2 * Math.PI * fi);

                if (D != 1)
                {
                    cos2 = (cos2 - iCOS) / nutmp3;

                    fi = Math.Acos(cos2) / (2 * Math.PI);
                }

                // z walks through the extremals, whose x values fall as f rises, looking for one
                // that matches this sample within tol. On a match the interpolation formula is
                // skipped, because one of its divisors would be near zero; otherwise the value
                // comes from barycentric interpolation over all extremals, as in Gee.
                double cos3 = temp[z - 1];

                while (cos2 <= cos3 && cos3 - cos2 >= tol)
                {
                    z = z + 1;
                    cos3 = temp[z - 1];
                }

                if (Math.Abs(cos2 - cos3) < tol)
                {
                    h[k - 1] = y[0];
                }
                else
                {
                    grid[0] = fi;

                    double[] ffy = new double[ad.Length];

                    for (int i = 0; i < ffy.Length; i++)
                    {
                        ffy[i] = ad[i] / (Math.Cos(2 * Math.PI * fi) - temp[i]);
                    }

                    h[k - 1] = ffy.Zip(y, (a, b) => a * b).Sum() / ffy.Sum();
                }

                z = Math.Max(1, z - 1);
            }

            double nut2 = 2 * Math.PI / nlen;

            double[] H = new double[r];

            // H[k] is the cosine DFT h[0] + 2*sum of h[j]*cos(2*pi*(k-1)*j/nlen) for j = 1..r-1.
            // Every entry after the first is then doubled and all are divided by nlen, which gives
            // the series coefficients.
            for (int k = 1; k <= r; k++)
            {
                double nut3 = (k - 1) * nut2;

                if (nm1 < 1)
                {
                    H[k - 1] = h[0];
                }
                else
                {
                    double sum = 0;

                    for (int j = 1; j <= nm1; j++)
                    {
                        sum = sum + (2 * Math.Cos(nut3 * j)) * h[j];
                    }

                    H[k - 1] = h[0] + sum;
                }
            }
            for (int i = 1; i < H.Length; i++)
            {
                H[i] = 2 * H[i];
            }

            H = H.Select(num => num / (2 * r - 1)).ToArray();

            // The p1 and p2 recurrences re-expand the coefficients found in the mapped variable
            // back into the original cos(2*pi*f) variable, halving the scale and offset on the
            // last step.
            if (D != 1)
            {
                double[] p1 = new double[r];

                double[] p2 = new double[r];

                p1[0] = 2 * H[r - 1] * iCOS + H[nm1 - 1];

                p1[1] = 2 * nutmp3 * H[r - 1];

                p2[0] = H[r - 3] - H[r - 1];

                for (int k = 2; k <= nm1; k++)
                {
                    if (k == nm1)
                    {
                        nutmp3 = nutmp3 / 2;
                        iCOS = iCOS / 2;
                    }

                    p1[k] = 0;

                    for (int j = 1; j <= k; j++)
                    {
                        h[j - 1] = p1[j - 1];
                        p1[j - 1] = 2 * iCOS * h[j - 1];
                    }

                    p1[1] = p1[1] + 2 * h[0] * nutmp3;

                    int m = k - 1;

                    for (int j = 1; j <= m; j++)
                    {
                        p1[j - 1] = p1[j - 1] + p2[j - 1] + nutmp3 * h[j];
                    }

                    int kk2 = k + 1;

                    for (int j = 3; j <= kk2; j++)
                    {
                        p1[j - 1] = p1[j - 1] + nutmp3 * h[j - 2];
                    }

                    if (k != nm1)
                    {
                        for (int j = 1; j <= k; j++)
                        {
                            p2[j - 1] = -h[j - 1];
                        }

                        p2[0] = p2[0] + H[r - 1 - k - 1];
                    }
                }

                Array.Copy(p1, H, r);
            }

            // With r <= 3, two zeros are appended to H, so lookups such as H[2] below read 0 when
            // r is small.
            if (r <= 3)
            {
                H = ArrayUtility.BuildArray(H, new double[2]);
            }

            // Copy to final locations
            double[] c;

            // Cosine coefficients become one half of the impulse response. Type 1 halves the
            // reversed H and puts H[0] last as the centre tap, type 2 takes 0.25 times sums of
            // neighbouring entries, and types 3 and 4 take 0.25 times differences. Type 3 ends
            // with a zero centre tap.
            if (neg <= 0)
            {
                c = new double[nm1 + 1];

                if (nodd != 0)
                {
                    for (int j = 0; j < nm1; j++)
                    {
                        c[j] = 0.5 * H[nz - 2 - j];
                    }

                    c[c.Length - 1] = H[0];
                }
                else
                {
                    for (int j = 1; j < nm1; j++)
                    {
                        c[j] = 0.25 * (H[nz - 2 - j] + H[r - j]);
                    }

                    c[0] = 0.25 * H[r - 1];

                    c[c.Length - 1] = 0.25 * (2 * H[0] + H[1]);
                }
            }
            else
            {
                if (nodd != 0)
                {
                    // Type III filter
                    c = new double[nm1 + 2];

                    c[0] = 0.25 * H[r - 1];

                    c[1] = 0.25 * H[nm1 - 1];

                    for (int j = 2; j < nm1; j++)
                    {
                        c[j] = 0.25 * (H[nz - 2 - j] - H[r + 1 - j]);
                    }

                    c[c.Length - 2] = 0.25 * (2 * H[0] - H[2]);

                    c[c.Length - 1] = 0;
                }
                else
                {
                    // Type IV filter

                    c = new double[nm1 + 1];

                    for (int j = 1; j < nm1; j++)
                    {
                        c[j] = 0.25 * (H[nz - 2 - j] - H[r - j]);
                    }


                    c[0] = 0.25 * H[r - 1];

                    c[c.Length - 1] = 0.25 * (2 * H[0] - H[1]);
                }
            }

            return (c, del, _iext.ToArray());
        }

        /// <summary>
        /// Barycentric weight of node k: 1 divided by the product of 2*(x[k] - x[j]) over the other
        /// nodes. Nodes are visited in m groups with stride m (i, i+m, i+2m, ...) that together
        /// cover every index once, so grouping changes only the order of multiplication. Any zero
        /// factor, including j = k, is skipped.
        /// </summary>
        internal static double remezdd(int k, int n, int m, double[] x)
        {
            double d = 1;

            double q = x[k - 1];

            for (int i = 1; i <= m; i++)
            {
                var temp = Generate.LinearRange(i, m, n).Select(num => 2 * (q - x[(int)num - 1])).ToArray();

                for (int j = 0; j < temp.Length; j++)
                {
                    // Don't allow 0 divisors
                    if (temp[j] != 0)
                    {
                        d = d * temp[j];
                    }
                }
            }

            return 1 / d;
        }

        /// <summary>
        /// Evaluates the current fit at 1-based grid point l by barycentric interpolation through
        /// the extremal values y. It returns the weights c, the weighted error d = (fit - des)*wt,
        /// ft = nut*d (the error with the expected sign) and p = ft - comp, which is positive when
        /// that error exceeds the current best.
        /// </summary>
        internal static (double[], double, double) Gee(double[] ad, double[] grid, double[] x, double[] y, double[] des, double[] wt, int l, double nut, double comp)
        {
            double[] c = new double[ad.Length];

            for (int i = 0; i < c.Length; i++)
            {
                c[i] = ad[i] / (Math.Cos(2 * Math.PI * grid[l - 1]) - x[i]);
            }

            double d = (c.Zip(y, (a, b) => a * b).Sum() / c.Sum() - des[l - 1]) * wt[l - 1];

            double ft = nut * d;

            double p = ft - comp;

            return (c, d, p);
        }
        #endregion FIRPM

        #region FIRGR
        /// <summary>
        /// Builds a frequency grid for edges ff on a 0..1 scale, with lgrid points per cosine term;
        /// detail_dense is floor(nfilt/2), plus one for ftype 1, and delf spreads
        /// lgrid*detail_dense points over the total band width. A single band is sampled uniformly.
        /// With several bands, each gets at least 3*lgrid points and finer spacing next to its
        /// edges, and a band whose free_edges flag is 1 reaches to the neighbouring band or to 0 or
        /// 1.
        /// </summary>
        internal static double[] firgrgrid(int nfilt, int lgrid, double[] ff, int ftype, double[] free_edges)
        {
            double small_value = 2.2204e-16;

            // floor(nfilt/2)
            int detail_dense = (int)Math.Floor((double)nfilt / 2);
            if (ftype == 1)
            {
                detail_dense = detail_dense + 1;
            }

            int nfsec = ff.Length / 2;

            int big_num = lgrid * detail_dense;

            double detail_delf = 0;
            for (int cc = 1; cc <= nfsec; cc++)
            {
                detail_delf = detail_delf + (ff[2 * cc - 1] - ff[2 * cc - 2]);
            }

            // A total band width of zero leaves nothing to sample, so it is rejected.
            if (detail_delf == 0)
            {
                throw new Exception("firgr:finiteWidthBand");
            }

            double[] grid = new double[0];

            double delf = detail_delf / big_num;

            double a = 0;

            double b = 0;

            if (nfsec == 1)
            {
                grid = new double[big_num];

                // Single band: big_num points from ff[0] in steps of delf, with the last one set
                // exactly to ff[1].
                Array.Copy(Generate.LinearRange(0, big_num - 2).Select(num => ff[0] + num * delf).ToArray(), grid, big_num - 1);

                grid[big_num - 1] = ff[1];
            }
            else
            {
                for (int cc = 1; cc <= nfsec; cc++)
                {
                    if (free_edges[2 * cc - 2] == 1)
                    {
                        if (cc != 1)
                        {
                            a = ff[2 * cc - 3] + delf;
                        }
                        else
                        {
                            a = 0;
                        }
                    }
                    else
                    {
                        a = ff[2 * cc - 2];
                    }

                    if (free_edges[2 * cc - 1] == 1)
                    {
                        if (cc != nfsec)
                        {
                            b = ff[2 * cc];
                        }
                        else
                        {
                            b = 1;
                        }
                    }
                    else
                    {
                        b = ff[2 * cc - 1];
                    }

                    // When the previous band ended exactly where this one starts, the shared point
                    // is removed so it is not listed twice.
                    if (cc > 1 && grid.Last() == a)
                    {
                        if (grid.Length > 1)
                        {
                            grid = grid.Take(grid.Length - 1).ToArray();
                        }
                        else
                        {
                            grid = new double[0];
                        }
                    }

                    // big_num is twice the count that delf would give for this band, and step is
                    // the spacing for that count. For example, a width of 0.2 with delf 0.01 gives
                    // 40 points at spacing 0.2/39.
                    big_num = 2 * (int)Math.Round((b - a) / delf);

                    double step = (b - a) / (big_num - 1);

                    double tmp = 0;

                    // A band too narrow to hold two points collapses to its midpoint.
                    if (big_num <= 1 && b - a < small_value)
                    {
                        grid = grid.Concat(new double[] { (a + b) / 2 }).ToArray();
                    }
                    else
                    {
                        // A band that would get fewer than 3*lgrid points is filled uniformly with
                        // exactly that many, and its end is pinned to b.
                        if (big_num < 3 * lgrid)
                        {
                            big_num = 3 * lgrid;

                            step = (b - a) / (big_num - 1);

                            grid = grid.Concat(Generate.LinearRange(a, step, b)).ToArray();

                            grid[grid.Length - 1] = b;
                        }
                        else
                        {
                            // Otherwise the spacing is doubled away from the edges. The first band
                            // is coarse until 2*lgrid*step before b, and the last band is fine
                            // until 2*lgrid*step after a. Inner bands are fine for 1.3*lgrid steps
                            // at both ends. Each join drops the last point of the previous run,
                            // and b + small_value lets the final run reach b before it is pinned.
                            if (cc == 1)
                            {
                                tmp = b - lgrid * (2 * step);

                                grid = ArrayUtility.BuildArray(grid, Generate.LinearRange(a, 2d * step, tmp));

                                grid = ArrayUtility.BuildArray(grid.Take(grid.Length - 1).ToArray(), Generate.LinearRange(grid.Last(), step, (b + small_value)));

                                grid[grid.Length - 1] = b;
                            }
                            else if (cc == nfsec)
                            {
                                tmp = a + lgrid * (2 * step);

                                grid = ArrayUtility.BuildArray(grid, Generate.LinearRange(a, step, tmp));

                                grid = ArrayUtility.BuildArray(grid.Take(grid.Length - 1).ToArray(), Generate.LinearRange(grid.Last(), 2d * step, b + small_value));

                                grid[grid.Length - 1] = b;
                            }
                            else
                            {
                                tmp = a + lgrid * (1.3 * step);

                                grid = ArrayUtility.BuildArray(grid, Generate.LinearRange(a, step, tmp));

                                tmp = b - lgrid * (1.3 * step);

                                grid = ArrayUtility.BuildArray(grid.Take(grid.Length - 1).ToArray(), Generate.LinearRange(grid.Last(), 2d * step, tmp));

                                grid = ArrayUtility.BuildArray(grid.Take(grid.Length - 1).ToArray(), Generate.LinearRange(grid.Last(), step, b + small_value));

                                grid[grid.Length - 1] = b;
                            }
                        }
                    }
                }
            }

            // Antisymmetric types drop a first point below delf, and types 2 and 3 drop a last
            // point above 1 - delf, because those responses are zero there.
            if (ftype == 3 || ftype == 4)
            {
                if (grid[0] < delf)
                {
                    grid = grid.Skip(1).ToArray();
                }
            }

            if (ftype == 2 || ftype == 3)
            {
                if (grid.Last() > 1 - delf)
                {
                    grid = grid.Take(grid.Length - 1).ToArray();
                }
            }

            return grid;
        }

        #endregion FIRGR

        #region Gauss

        /// <summary>
        /// 产生FIR高斯滤波器
        /// </summary>
        /// <param name="bt"></param>
        /// <param name="span">,NRZ数</param>
        /// <param name="sps">, 每个码元输出2个点</param>
        /// <returns></returns>
        public static double[] GaussDesign(double bt, int span = 3, int sps = 2)
        {
            // span*sps must be even so the tap count span*sps+1 is odd. span 3 and sps 2 give 7
            // taps at t = -1.5, -1, ..., 1.5 symbol periods.
            if ((span * sps) % 2 != 0)
            {
                throw new Exception("滤波器阶数必须为偶数");
            }

            // t
            var detail_t = Generate.LinearSpaced(sps * span + 1, -span / 2.0, span / 2.0);

            // ts
            var ts = Math.Sqrt(Math.Log(2) / 2) / bt;

            // y_raw
            double[] detail_y_raw = new double[detail_t.Length];
            // Each tap is sqrt(pi)/ts*exp(-(pi*t/ts)^2) with ts = sqrt(ln 2 / 2)/bt, so a smaller
            // bt widens the pulse. The taps are then scaled to sum to 1, which cancels the leading
            // factor.
            for (int i = 0; i < detail_y_raw.Length; i++)
            {
                detail_y_raw[i] = Math.Sqrt(Math.PI) / ts * Math.Exp(-Math.Pow(detail_t[i] * Math.PI / ts, 2));
            }

            var b = detail_y_raw.Sum();

            // y
            detail_y_raw = ArrayUtility.Divide(detail_y_raw, b);

            return detail_y_raw;
        }
        #endregion Gauss

        #region RaisedCosine

        /// <summary>
        /// 产生FIR升余弦滤波器
        /// </summary>
        /// <param name="beta"></param>
        /// <param name="span"></param>
        /// <param name="sps"></param>
        /// <param name="shape"></param>
        /// <returns></returns>
        public static double[] RaisedCosine(double beta, int span, int sps, RCosShape shape = RCosShape.Sqrt)
        {
            // span*sps must be even so the k grid is centred on a tap. k runs from -span/2 to
            // span/2 in steps of 1/sps, so span 4 and sps 4 give 17 taps at k = -2, -1.75, ..., 2.
            if ((span * sps) % 2 != 0)
            {
                throw new Exception("滤波器阶数必须为偶数");
            }

            // detail_tiny
            double small_value = 2.2204e-16;

            // h
            double[] detail_h_norm = new double[span * sps + 1];
            // Nh2
            int Nh2 = (span * sps) / 2;
            // k
            var detail_k = ArrayUtility.Divide(Generate.LinearRange(-Nh2, Nh2), (double)sps);

            double c;

            // rcos
            if (shape == RCosShape.Normal)
            {
                // Plain raised cosine: sinc(k)*cos(pi*beta*k)/(1 - (2*beta*k)^2)/sps. Where the
                // denominator is within sqrt(small_value) of zero, the fixed value
                // beta*sin(pi/(2*beta))/(2*sps) is used instead. With beta 0.25 those points are k
                // = ±2, the two end taps in the example.
                var detail_denom = detail_k.Select(num => 1 - Math.Pow(2 * beta * num, 2)).ToArray();

                List<int> flag = new List<int>();
                for (int ccc = 0; ccc < detail_denom.Length; ccc++)
                {
                    if (Math.Abs(detail_denom[ccc]) > Math.Sqrt(small_value))
                    {
                        flag.Add(ccc);

                        detail_h_norm[ccc] = Trig.Sinc(detail_k[ccc]) * (Math.Cos(Math.PI * beta * detail_k[ccc]) / detail_denom[ccc]) / sps;
                    }
                }

                var flag_nums = Generate.LinearRangeInt32(0, detail_k.Length - 1);
                for (int ccc = 0; ccc < flag_nums.Length; ccc++)
                {
                    if (!flag.Contains(ccc))
                    {
                        detail_h_norm[ccc] = beta * Math.Sin(Math.PI / (2 * beta)) / (2 * sps);
                    }
                }
            }
            else
            {
                // Square-root form: the centre tap at k = 0 has its own closed form, points where
                // |4*beta*k| is within sqrt(small_value) of 1 use another, and all other taps use
                // the general expression. With beta 0.25 the special points are k = ±1.
                int tmp2 = (detail_k.Length - 1) / 2;

                detail_h_norm[tmp2] = -1 / (Math.PI * sps) * (Math.PI * (beta - 1) - 4 * beta);

                List<int> rt_list = new List<int>();

                for (int ccc = 0; ccc < detail_k.Length; ccc++)
                {
                    if ((Math.Abs(Math.Abs(4 * beta * detail_k[ccc]) - 1) < Math.Sqrt(small_value)))
                    {
                        rt_list.Add(ccc);
                        detail_h_norm[ccc] = 1 / (2 * Math.PI * sps) * (Math.PI * (beta + 1) * Math.Sin(Math.PI * (beta + 1) / (4 * beta)) - 4 * beta * Math.Sin(Math.PI * (beta - 1) / (4 * beta)) + Math.PI * (beta - 1) * Math.Cos(Math.PI * (beta - 1) / (4 * beta)));
                    }
                }

                var flag_nums2 = Generate.LinearRangeInt32(0, detail_k.Length - 1);
                for (int ccc = 0; ccc < flag_nums2.Length; ccc++)
                {
                    if ((tmp2 != ccc) && !(rt_list.Contains(ccc)))
                    {
                        detail_h_norm[ccc] = -4 * beta / sps * (Math.Cos((1 + beta) * Math.PI * detail_k[ccc]) + Math.Sin((1 - beta) * Math.PI * detail_k[ccc]) / (4 * beta * detail_k[ccc])) / (Math.PI * (Math.Pow(4 * beta * detail_k[ccc], 2) - 1));
                    }
                }
            }

            // Taps are scaled to unit energy by dividing by the square root of their sum of
            // squares.
            c = Math.Sqrt(ArrayUtility.Power(detail_h_norm, 2.0).Sum());
            detail_h_norm = ArrayUtility.Divide(detail_h_norm, c);

            return detail_h_norm;
        }

        #endregion RaisedCosine

        #region SGolay
        /// <summary>
        /// 产生FIR SG滤波器
        /// </summary>
        /// <param name="order"></param>
        /// <param name="frameLength"></param>
        /// <param name="weights"></param>
        /// <returns></returns>
        public static Matrix<double> Sgolay(int order, int frameLength, double[] weights)
        {
            // The order must be at most frameLength-1 and the frame length odd, so t runs
            // symmetrically around 0. If weights are given, each frame point needs one positive
            // value.
            if (order > (frameLength - 1))
            {
                throw new Exception("多项式阶数必须小于帧长度");
            }

            if (frameLength % 2 == 0)
            {
                throw new Exception("帧长度必须为奇数");
            }

            if (weights != null)
            {
                if (weights.Length != frameLength)
                {
                    throw new Exception("权重数组长度必须等于帧长度");
                }

                if (weights.Min() <= 0)
                {
                    throw new Exception("权重数组的元素必须是正数");
                }
            }

            double[] t = Generate.LinearRange(-(frameLength - 1) / 2d, 1d, (frameLength - 1) / 2d);

            // A is the Vandermonde matrix with A[i,j] = t[i]^j. Order 2 and frameLength 5 give t =
            // -2..2 and a 5x3 A.
            var A = CreateMatrix.Dense(t.Length, order + 1, 0.0);

            for (int i = 0; i < A.RowCount; i++)
            {
                for (int j = 0; j < A.ColumnCount; j++)
                {
                    A[i, j] = Math.Pow(t[i], (double)j);
                }
            }

            Matrix<double> F;

            // Unweighted: with the thin QR A = Q*R, F = Q*Q^T projects a frame onto its
            // least-squares polynomial. F times a frame gives the fitted values at every frame
            // position.
            if (weights == null)
            {
                var _temp = A.QR(QRMethod.Thin);
                F = _temp.Q.Multiply(_temp.Q.Transpose());
            }
            else
            {
                // Weighted: the QR of sqrt(w)*A gives R, Ahat = A*R^-1, and F = Ahat*Ahat^T with
                // column j scaled by weights[j]. This equals A*(A^T*W*A)^-1*A^T*W, the weighted
                // least-squares fit evaluated on the frame.
                var A2 = CreateMatrix.DenseOfMatrix(A);

                for (int i = 0; i < A.RowCount; i++)
                {
                    for (int j = 0; j < A.ColumnCount; j++)
                    {
                        A2[i, j] = Math.Sqrt(weights[i]) * A[i, j];
                    }
                }

                var _temp = A2.QR(QRMethod.Thin);

                var Ahat = A.Multiply(_temp.R.Inverse());

                F = Ahat.Multiply(Ahat.Transpose());

                for (int i = 0; i < F.RowCount; i++)
                {
                    for (int j = 0; j < F.ColumnCount; j++)
                    {
                        F[i, j] = F[i, j] * weights[j];
                    }
                }
            }

            return F;
        }

        #endregion SGolay

        #region Window
        /// <summary>
        /// 窗函数法滤波器设计
        /// </summary>
        /// <param name="n"> 滤波器阶数 </param>
        /// <param name="wn"> 截止频率 </param>
        /// <param name="type"> 窗函数类型 </param>
        /// <param name="windowParam"> 窗函数参数（目前只有凯塞--Kaiser窗函数使用该参数） </param>
        /// <param name="bandType"> 滤波器类型 </param>
        /// <param name="scale"> 将数组里面元素进行缩放 </param>
        /// <param name="sampleRate"> 采样率 </param>
        /// <remarks>
        /// 凯塞--Kaiser窗函数参考：https://zh.wikipedia.org/w/index.php?title=%E5%87%B1%E5%A1%9E%E7%AA%97&oldid=45333078#%E5%8F%82%E8%80%83%E6%96%87%E7%8C%AE
        /// </remarks>
        /// <returns></returns>
        public static double[] Window(int n, double[] wn, WindowType type = WindowType.Hamming, double windowParam = double.NaN, FIRBandType bandType = FIRBandType.DC_pass, bool scale = true, double sampleRate = 2)
        {
            double scale_frequency;
            // numtaps may grow by one below when the response must pass Nyquist.
            int numtaps = n + 1;

            // Cutoffs are checked in the caller's units, strictly increasing within
            // 0..sampleRate/2, and only then scaled so that half the sample rate is 1.
            CheckFIR_Window(numtaps, wn, sampleRate);

            // cutoff / (sample_rate / 2)
            wn = ArrayUtility.Divide(wn, sampleRate / 2);

            bool pass_zero;

            // pass_zero records whether DC is passed: yes for low-pass, band-stop and DC_pass, no
            // for high-pass, band-pass and any other type. Low-pass and high-pass need exactly one
            // cutoff, band-pass and band-stop at least two.
            if (bandType == FIRBandType.Lowpass)
            {
                pass_zero = true;
                if (wn.Length != 1)
                {
                    throw new Exception("低通滤波器仅有1个截止频率");
                }
            }
            else if (bandType == FIRBandType.Bandstop)
            {
                pass_zero = true;
                if (wn.Length <= 1)
                {
                    throw new Exception("带阻滤波器需要至少2个截止频率");
                }
            }
            else if (bandType == FIRBandType.Highpass)
            {
                pass_zero = false;
                if (wn.Length != 1)
                {
                    throw new Exception("高通滤波器仅有1个截止频率");
                }
            }
            else if (bandType == FIRBandType.Bandpass)
            {
                pass_zero = false;

                if (wn.Length <= 1)
                {
                    throw new Exception("带通滤波器需要至少2个截止频率");
                }
            }
            else if (bandType == FIRBandType.DC_pass)
            {
                pass_zero = true;
            }
            else
            {
                pass_zero = false;
            }

            // pass_nyquist is (odd cutoff count) XOR pass_zero, so one-cutoff low-pass gives
            // false, high-pass true, two-cutoff band-pass false and band-stop true. A symmetric
            // filter of even length is zero at Nyquist, so an even count is raised by one: n = 21
            // for high-pass yields 23 taps.
            bool pass_nyquist = Convert.ToBoolean(wn.Length & 1) ^ pass_zero;

            if (pass_nyquist && numtaps % 2 == 0)
            {
                numtaps = numtaps + 1;
            }

            var cutoff = wn;

            // Adding 0 at the front and/or 1 at the end turns the cutoffs into passband edge
            // pairs. High-pass 0.3 becomes {0.3, 1}, and band-stop {0.2, 0.4} becomes {0, 0.2,
            // 0.4, 1}.
            if (pass_zero)
            {
                cutoff = new double[] { 0 }.Concat(cutoff).ToArray();
            }



            if (pass_nyquist)
            {
                cutoff = ArrayUtility.BuildArray(cutoff, new double[] { 1 });
            }

            // detail_m is each tap's position relative to the centre (numtaps-1)/2, for example
            // -10..10 for 21 taps.
            double alpha = 0.5 * (numtaps - 1);

            double[] detail_m = Generate.LinearRange(0, numtaps - 1).Select(num => num - alpha).ToArray();

            var detail_h = new double[detail_m.Length];

            // Each passband adds the ideal response end*sinc(end*m) - start*sinc(start*m). Odd
            // positions in cutoff are band ends and add; even positions are starts and subtract.
            for (int i = 0; i < cutoff.Length; i++)
            {
                if (i % 2 != 0)
                {
                    detail_h = detail_h.Zip(detail_m, (a, b) => a + cutoff[i] * Trig.Sinc(cutoff[i] * b)).ToArray();
                }
                else
                {
                    detail_h = detail_h.Zip(detail_m, (a, b) => a - cutoff[i] * Trig.Sinc(cutoff[i] * b)).ToArray();
                }
            }

            // The window of the chosen type and windowParam, numtaps long, is multiplied in tap by
            // tap.
            var window = Windows.GetWindow(type, numtaps, windowParam, true);

            detail_h = ArrayUtility.Multiply(detail_h, window);

            // Scaling sets the gain to exactly 1 at one frequency, computed as the sum of
            // h[m]*cos(pi*m*f). That frequency is DC if the first passband starts at 0, Nyquist if
            // it is {x, 1}, and otherwise the centre of the first passband.
            if (scale)
            {
                if (cutoff[0] == 0)
                {
                    scale_frequency = 0;
                }
                else if (cutoff[1] == 1)
                {
                    scale_frequency = 1;
                }
                else
                {
                    scale_frequency = (cutoff[0] + cutoff[1]) / 2;
                }

                var s = detail_m.Select(num => Math.Cos(Math.PI * num * scale_frequency)).ToArray();
                var c = detail_h.Zip(s, (a, b) => a * b).Sum();
                detail_h = detail_h.Select(num => num / c).ToArray();
            }

            return detail_h;
        }

        /// <summary>
        /// 频率采样法滤波器设计
        /// </summary>
        /// <param name="n"> 滤波器阶数 </param>
        /// <param name="bands"> 频率数组 </param>
        /// <param name="amplitudes"> 增益数组 </param>
        /// <param name="windowType"> 窗类型 </param>
        /// <param name="windowParam"> 窗参数 </param>
        /// <param name="sampleRate"> 采样率 </param>
        /// <returns></returns>
        public static double[] FrequencySampling(int n, double[] bands, double[] amplitudes, WindowType windowType = WindowType.Hamming, double windowParam = double.NaN, double sampleRate = 2)
        {
            int stop;

            // A nonzero gain at sampleRate/2 needs an odd tap count, so an odd order is raised by
            // one before validation.
            if (amplitudes.Last() != 0 && bands.Last() == sampleRate / 2 && n % 2 != 0)
            {
                n = n + 1;
            }

            int numtaps = n + 1;


            // Edges must start at 0, end at sampleRate/2 and never decrease; a repeated edge marks
            // a step.
            CheckFIR_Window(numtaps, bands, amplitudes, sampleRate);

            bands = ArrayUtility.Divide(bands, sampleRate / 2);

            int nyq;
            // nyq is the number of intervals from 0 to Nyquist: 512 below 1024 taps, otherwise the
            // next power of two at or above numtaps (1500 taps give 2048). L = floor(nyq/25) is
            // the number of samples given to a step edge, 20 for 512.
            if (numtaps < 1024)
            {
                nyq = 512;
            }
            else
            {
                nyq = (int)Math.Pow(2, Math.Ceiling(Math.Log(numtaps, 2)));
            }

            int L = (int)Math.Floor(nyq / 25.0);

            int Nf = bands.Length - 1;

            var bwidths = ArrayUtility.Diff(bands);

            nyq = nyq + 1;
            double[] detail_h = new double[nyq];

            // The desired magnitude is built on nyq+1 samples. i0 is the 1-based first sample of
            // the current segment, and each segment blends linearly from amplitudes[i] to
            // amplitudes[i+1] over samples i0..stop.
            int i0 = 1;

            detail_h[0] = amplitudes[0];

            double[] points;
            double[] m;
            for (int i = 0; i < Nf; i++)
            {
                // Check and compute width of form: 0 0.2 0.2 0.4
                if (bwidths[i] == 0)
                {
                    // A zero-width interval is a step: it is spread over L+1 samples, starting L/2
                    // before the current position.
                    i0 = (int)Math.Ceiling(i0 - L / 2.0);

                    stop = i0 + L;
                }
                else
                {
                    // A normal interval ends at sample floor(edge*nyq), where nyq is now 513 for
                    // the default, so edge 0.5 ends at sample 256.
                    stop = (int)Math.Floor(bands[i + 1] * nyq);
                }

                m = Generate.LinearRange(i0, stop);

                if (i0 == stop)
                {
                    // A single-sample segment gets weight 0, that is, amplitudes[i].
                    points = new double[1];
                }
                else
                {
                    points = m.Select(num => (num - i0) / (stop - i0)).ToArray();
                }

                for (int j = i0 - 1; j < stop; j++)
                {
                    detail_h[j] = points[j - (i0 - 1)] * amplitudes[i + 1] + (1 - points[j - (i0 - 1)]) * amplitudes[i];
                }

                i0 = stop + 1;
            }


            // 偏移量
            var d_nT = 0.5 * (numtaps - 1);

            // The linear phase of a delay of (numtaps-1)/2 samples is applied: sample n is
            // multiplied by exp(-i*pi*d*n/(nyq-1)), where nyq-1 is the interval count.
            var scale_h = Generate.LinearRange(0, nyq - 1).Select(num => -d_nT * Complex.ImaginaryOne * Math.PI * num / (nyq - 1)).ToArray();

            var ind_h = detail_h.Zip(scale_h, (a, b) => a * Complex.Exp(b)).ToArray();

            // Appending the conjugate mirror of samples 1..nyq-2 forms a Hermitian spectrum of
            // 2*(nyq-1) points (1024 for the default), so the inverse transform is real. Only the
            // first numtaps real parts are kept and windowed.
            ind_h = Transform.Fourier.Inverse(ind_h.Concat(ind_h.Take(nyq - 1).Skip(1).Reverse().Select(num => Complex.Conjugate(num))).ToArray());

            var h = ind_h.Take(numtaps).Select(num => num.Real).ToArray();

            var window = Windows.GetWindow(windowType, numtaps, windowParam, true);

            return ArrayUtility.Multiply(h, window);
        }

        /// <summary>
        /// 检查滤波器设计的参数
        /// </summary>
        /// <param name="numtaps"> 系数长度 </param>
        /// <param name="wn"> 截止频率 </param>
        /// <param name="fs"> 采样频率 </param>
        /// <exception cref="System.Exception">如果采样频率小于等于0 or 截止频率小于0或大于fs/2，则抛出异常</exception>
        internal static void CheckFIR_Window(int numtaps, double[] wn, double fs)
        {
            if (numtaps < 1)
            {
                throw new Exception("系数长度必须大于等于1");
            }

            if (fs <= 0)
            {
                throw new Exception("采样率必须大于0");
            }

            if (!wn.All(num => num >= 0 && num <= fs / 2))
            {
                throw new Exception("频率必须在0~fs/2之间");
            }

            if (ArrayUtility.Diff(wn).Any(num => num <= 0))
            {
                throw new Exception("频率数组必须单调递增");
            }
        }

        /// <summary>
        /// Frequency-sampling variant. Edges may repeat for step transitions but must not decrease,
        /// must start at 0 and end at fs/2, and need one gain each.
        /// </summary>
        internal static void CheckFIR_Window(int numtaps, double[] bands, double[] amplitudes, double fs)
        {
            if (numtaps < 1)
            {
                throw new Exception("系数长度必须大于等于1");
            }

            if (bands.Length != amplitudes.Length)
            {
                throw new Exception("频率数组和增益数组长度必须相等");
            }

            if (fs <= 0)
            {
                throw new Exception("采样率必须大于0");
            }

            if (!bands.All(num => num >= 0 && num <= fs / 2))
            {
                throw new Exception("频率必须在0~fs/2之间");
            }

            if (bands[0] != 0 || bands[bands.Length - 1] != fs / 2)
            {
                throw new Exception("频率必须从0开始，以fs/2结束");
            }

            if (ArrayUtility.Diff(bands).Any(num => num < 0))
            {
                throw new Exception("频率数组必须单调递增");
            }
        }
        #endregion Window
    }
}
