/*
 * Numeric helpers for one-dimensional filter work: resizing and edge-padding arrays, building
 * polynomials from roots, refining polynomial roots, evaluating elliptic integrals and Jacobian
 * elliptic functions, and locating local maxima. Several routines feed one another: BesselKZeros
 * takes starting guesses from CamposZeros, polishes them with Aberth and then with NewtonFindRoot,
 * and PolynomialStability rebuilds its polynomial through PolyFromRoots after moving roots.
 * EllipticDegree is built on EllipticIntegral, and the three extension methods all return new
 * arrays padded by n samples on each side. The class has no fields, so calls can come in any
 * order; bad input is either thrown as Exception or signalled by a return value (0 from
 * FactorialDivision, NaN from InverseEllipticJacobian).
 */
using MathNet.Numerics;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

namespace ZendaRio.JY.DSP.Utility.Filter1D
{
    static class MathUtlity
    {
        /// <summary>
        /// 零扩充X到指定长度（若X短于Size）或截短X(若X长于Size)
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        internal static T[] TruncateOrZeroPad<T>(T[] x, int size)
        {
            // The fresh array holds default(T) values, so when x is shorter than size the tail
            // past x.Length stays zero; for example x = [1,2] with size 4 gives [1,2,0,0].
            T[] truncatedX = new T[size];
            // When x is longer, the preallocated array is discarded and replaced by the first size
            // elements; x = [1,2,3] with size 2 gives [1,2].
            if (x.Length > size)
                truncatedX = x.Take(size).ToArray();
            else
                Array.Copy(x, truncatedX, x.Length);
            return truncatedX;
        }
        /// <summary>
        /// 区间左闭右开生成等差数列
        /// numpy->np.arange
        /// </summary>
        /// <param name="start"></param>
        /// <param name="step"></param>
        /// <param name="stop"></param>
        /// <returns></returns>
        internal static double[] GenerateHalfOpen(double start, double stop, double step)
        {
            // LinearRange includes stop when the steps land on it; for example (0, 1, 0.25) yields
            // 0, 0.25, 0.5, 0.75, 1.
            List<double> fullRange = MathNet.Numerics.Generate.LinearRange(start, step, stop).ToList();
            if (fullRange.Count == 0)
                return new double[0];
            // Only an exact floating-point match with stop is removed, which gives the half-open
            // range; in the example the trailing 1 is dropped and a last value that misses stop by
            // rounding stays in.
            if (fullRange[fullRange.Count - 1] == stop)
                fullRange.RemoveAt(fullRange.Count - 1);
            return fullRange.ToArray();                   

        }
        /// <summary>
        /// Returns x!/(x-y)!, the falling product x·(x-1)·…·(x-y+1), computed directly without
        /// forming either factorial; for example (5, 2) gives 5·4 = 20.
        /// </summary>
        internal static int FactorialDivision(int x, int y)
        {
            int multiplication = 0;
            // Negative arguments, or y larger than x, return 0 rather than throwing.
            if (x < 0 || y < 0 || y > x)
                return multiplication;
            multiplication = 1;
            // y = 0 is the empty product, so the result is 1 for any valid x.
            if (y == 0)
                return multiplication;
            for (int i = x; i >= x - y + 1; i--)
                multiplication *= i;
            return multiplication;

        }
        /// <summary>
        /// The coefficients in a run from the highest power down, so they are reversed into the
        /// lowest-first order that FindRoots.Polynomial takes.
        /// </summary>
        internal static double[] PolynomialStability(double[] a)
        {
            var Zk = MathNet.Numerics.FindRoots.Polynomial(a.Reverse().ToArray());
            for (int i = 0; i < Zk.Length; i++)
            {
                // Zero roots are skipped because the reflection below divides by the conjugate of
                // the root.
                if (Zk[i] != new Complex(0, 0))
                {
                    // sign is 1 when |z| > 1, 0 when |z| < 1 and 0.5 when |z| = 1, so the next
                    // line keeps roots inside the unit circle and replaces roots outside it with
                    // 1/conj(z); for example z = 2 becomes 0.5. On the unit circle 1/conj(z)
                    // equals z, so the average leaves it unchanged.
                    double sign = 0.5 * (Math.Sign(Complex.Abs(Zk[i]) - 1) + 1);
                    Zk[i] = Complex.Multiply((1 - sign), Zk[i]) + Complex.Divide(sign, Complex.Conjugate(Zk[i]));
                }
            }
            // Collects the indexes of nonzero coefficients so that the first one can scale the
            // rebuilt monic polynomial; an all-zero a leaves the list empty and aIndex[0] throws.
            List<int> aIndex = new List<int>();
            for (int i = 0; i < a.Length; i++)
                if (a[i] != 0)
                    aIndex.Add(i);
            // PolyFromRoots gives a monic polynomial; only real parts are kept, and multiplying by
            // the leading nonzero coefficient of a restores the original scale.
            var result = ArrayUtility.Multiply(ArrayUtility.ToReal(PolyFromRoots(Zk)), a[aIndex[0]]);
            return result;

        }
        /// <summary>
        /// 椭圆第一类积分
        /// </summary>
        /// <param name="k"></param>
        /// <returns></returns>
        internal static double EllipticIntegral(double k)
        {
            // The argument is used as the parameter m in 1/sqrt(1 - m·sin²x), not as a modulus
            // that would be squared, and the result is the complete integral taken over 0 to π/2.
            Func<double, double> ei = (x) => 1.0 / Math.Sqrt(1.0 - k * Math.Sin(x) * Math.Sin(x));
            return MathNet.Numerics.Integrate.OnClosedInterval(ei, 0, Math.PI / 2);
        }
        /// <summary>
        /// 根据椭圆函数特性计算逼近指数s，初始化椭圆函数类型传递函数
        /// </summary>
        /// <param name="n">滤波器阶次</param>
        /// <param name="m1">原型滤波器截止频率</param>
        /// <returns></returns>
        internal static double EllipticDegree(int n, double m1)
        {
            // w1 and w2 are the complete integrals for m1 and its complement 1 - m1; M is the nome
            // exp(-π·w2/w1).
            double w1 = EllipticIntegral(m1);
            double w2 = EllipticIntegral(1 - m1);
            double M = Math.Exp(-Math.PI * w2 / w1);
            //方程根
            double q = Math.Pow(M, 1d / n);
            // Generate.LinearRange(start, stop) yields the integers from start to stop inclusive,
            // so the numerator sums q^(x(x+1)) for x = 0..7 and the denominator sums q^(x²) for x
            // = 1..8; both series are cut off after eight terms.
            double[] l1 = MathNet.Numerics.Generate.LinearRange(0, 7);
            double[] l2 = MathNet.Numerics.Generate.LinearRange(1, 8);
            double numerator = l1.Select(x => Math.Pow(q, x * (x + 1))).Sum();
            double denominator = 1 + 2 * l2.Select(x => Math.Pow(q, x * x)).Sum();
            double ds = 16 * q * Math.Pow(numerator / denominator, 4);
            return ds;

        }       

        /// <summary>
        /// 参考scipy.special.ellipj中关于ellipj函数的实现
        /// 计算椭圆函数sn(u,k),cn(u,k),dn(u,k)
        /// </summary>
        internal static (double sn, double cn, double dn) EllipticJacobian(double u, double m)
        {
            // The loop stops once the c term of the arithmetic-geometric mean falls to about the
            // double-precision epsilon.
            double EPS = 2.2204e-16;
            double sn, cn, dn;                                          
            // The work arrays start with M slots and grow by M at a time if the mean sequence
            // needs more steps.
            int M = 10;
            double[] a = new double[M];
            double[] b = new double[M];
            double[] c = new double[M];
            if (m < 0 || m > 1)
                throw new Exception("积分参数必须在0~1之间");
            // At m = 1 the functions reduce to tanh(u), sech(u) and sech(u), so the iteration is
            // skipped.
            if (m == 1)
            {
                sn = Trig.Tanh(u);
                cn = Trig.Sech(u);
                dn = Trig.Sech(u);
                return (sn, cn, dn);
            }
            else
            {
                // Seeds the arithmetic-geometric mean with a = 1, b = sqrt(1 - m) and c = sqrt(m);
                // for m = 0, c[0] is 0, the loop does not run, j stays 0, phi[0] = u and the
                // result is sin u, cos u, 1.
                a[0] = 1;
                b[0] = Math.Sqrt(1 - m);
                c[0] = Math.Sqrt(m);
                int j = 0, i = 1;
                while (Math.Abs(c[i - 1]) > EPS)
                {
                    i++;
                    if (i > a.Length)
                    {
                        a = a.Concat(new double[M]).ToArray();
                        b = b.Concat(new double[M]).ToArray();
                        c = c.Concat(new double[M]).ToArray();
                    }
                    // Each step takes the arithmetic mean, the geometric mean and half the
                    // difference of the previous a and b; an unchanged c means no progress, and
                    // the method throws.
                    a[i - 1] = 0.5 * (a[i - 2] + b[i - 2]);
                    b[i - 1] = Math.Sqrt(a[i - 2] * b[i - 2]);
                    c[i - 1] = 0.5 * (a[i - 2] - b[i - 2]);
                    if (c[i - 1] == c[i - 2])
                        throw new Exception("无法收敛");
                    // The test holds only on the step where c first falls to EPS, which also ends
                    // the loop, so j becomes the index of the last stored term.
                    if (Math.Abs(c[i - 1]) <= EPS && Math.Abs(c[i - 2]) > EPS)
                    {
                        j = i - 1;
                    }
                }
                double[] phi = new double[i];
                // The backward pass starts from phi = 2^j·a·u at the last level and halves toward
                // level 0, each step adding the arcsine correction.
                phi[i - 1] = Math.Pow(2, j) * a[i - 1] * u;
                while (i > 1)
                {
                    i--;
                    phi[i - 1] = phi[i];
                    // Levels above j keep the phi of the level above them unchanged; the angle is
                    // reduced modulo 2π before the sine is taken.
                    if (j >= i)
                        phi[i - 1] = 0.5 * (Math.Asin(c[i] * Math.Sin(Euclid.Remainder(phi[i], 2 * Math.PI)) / a[i]) + phi[i]);
                }
                sn = Math.Sin(Euclid.Remainder(phi[0], 2 * Math.PI));
                cn = Math.Cos(Euclid.Remainder(phi[0], 2 * Math.PI));
                // dn is taken from sn through dn² = 1 - m·sn², which gives a non-negative dn.
                dn = Math.Sqrt(1 - m * sn * sn);
                return (sn, cn, dn);
            }
        }
        /// <summary>
        /// Calculates the inverse Jacobian elliptice s function
        /// See DLMF, 22.15.6, https://dlmf.nist.gov/22.15
        /// </summary>
        /// <param name="w"></param>
        /// <param name="m"></param>
        /// <returns></returns>
        internal static double InverseEllipticJacobian(Complex w, double m)
        {
            // k is the modulus sqrt(m); m above 1 returns NaN, and m = 0 reduces to the imaginary
            // part of the complex inverse hyperbolic tangent of w.
            double k = Math.Pow(m, 0.5);
            if (k > 1)
                return double.NaN;
            else if (k == 0)
                return MathNet.Numerics.Trig.Atanh(w).Imaginary;
            else
            {
                List<double> ks = new List<double>() { k };
                double landenSteps = 0;
                double k1;
                // Each Landen step maps k to (1 - k')/(1 + k') with k' = sqrt(1 - k²), so the
                // moduli shrink toward zero; the loop needs an exact zero and throws after more
                // than 10 steps.
                while (ks.Last() != 0)
                {
                    k1 = ks.Last();
                    double k2 = Math.Pow((1 - k1) * (1 + k1), 0.5);
                    ks.Add((1 - k2) / (1 + k2));
                    landenSteps++;
                    int maxLandenSteps = 10;
                    if (landenSteps > maxLandenSteps)
                    {
                        throw new Exception("Landen transformation not converging");
                    }
                }
                // ns = (π/2)·∏(1 + k_i) over the moduli after the first, the scale factor that
                // carries the last step's arcsine back to the original modulus.
                double ns = 1;
                for (int i = 1; i < ks.Count; i++)
                    ns *= ks[i] + 1;
                ns = ns * Math.PI / 2;
                List<Complex> wns = new List<Complex>() { w };
                List<double> kas = ks.Skip(1).ToList();
                List<double> kbs = ks.Take(ks.Count - 1).ToList();
                // Pairs each step's modulus kbs[i] with the next one kas[i] and maps w through 2w
                // / ((1 + k_next)(1 + sqrt(1 - k²w²))), applied once per Landen step.
                for (int i = 0; i < ks.Count - 1; i++)
                {
                    Complex wn = wns.Last();
                    Complex wn1 = 2 * wn / ((1 + kas[i]) * (1 + Complex.Pow((1 - kbs[i] * wn) * (1 + kbs[i] * wn), 0.5)));
                    wns.Add(wn1);
                }
                // 将w_n从Landen变换中的w_N映射回w_0，并计算Jacobian椭圆函数的反函数
                var wn2 = (2.0 / Math.PI) * Complex.Asin(wns.Last());
                Complex val = Complex.Multiply(ns, wn2);
                // The result must be purely imaginary; a real part above 1e-14 is rejected with an
                // exception.
                if (Math.Abs(val.Real) > 1e-14)
                    throw new Exception("ValueError");
                return val.Imaginary;
            }
        }
        /// <summary>
        /// Generate polynomial from given zeros.
        /// </summary>
        /// <param name="roots">Polynomial zeros</param>
        /// <returns>Computed polynomial.</returns>
        internal static Complex[] PolyFromRoots(this Complex[] roots)
        {
            // poly holds coefficients from the highest power down and starts as the constant 1,
            // one slot longer than the number of roots.
            int zeroCount = roots.Length;
            Complex[] poly = new Complex[zeroCount + 1];
            poly[0] = 1;

            // Each pass multiplies the current polynomial by (x - r): every coefficient from index
            // 1 to i has r times its left neighbour subtracted. For roots {2, 3} the array goes
            // [1,0,0] → [1,-2,0] → [1,-5,6], which is x² - 5x + 6.
            for (int i = 1; i <= zeroCount; i++)
            {
                Complex[] poly_shifted = ArrayUtility.Substract(ArrayUtility.SubArray(poly, 1, i), ArrayUtility.Multiply(ArrayUtility.SubArray(poly, 0, i), roots[i - 1]));
                Array.Copy(poly_shifted, 0, poly, 1, poly_shifted.Length);
            }
            // Roots with positive imaginary parts are compared, sorted by magnitude, with the
            // conjugates of roots with negative imaginary parts; when they match, the roots come
            // in conjugate pairs, the coefficients are real in exact arithmetic, and the leftover
            // imaginary parts are dropped.
            var sort1 = ArrayUtility.Sort(roots.Where(num => num.Imaginary > 0).ToArray(), SortDirection.Ascend, ComparisonMethod.Abs).Item1;
            var sort2 = roots.Where(num => num.Imaginary < 0).ToArray();
            sort2 = ArrayUtility.Sort(ArrayUtility.Conjugate(sort2), SortDirection.Ascend, ComparisonMethod.Abs).Item1;
            if (ArrayUtility.AreEqual(sort1, sort2, 1e-16))
                poly = poly.Select(num => new Complex(num.Real, 0)).ToArray();
            return poly;
        }

        /// <summary>
        /// Calculate zeros of the Bessel kernel function 
        /// Ref: を参照してください http://www.ep1.qucis.queensu.ca/ElectronicPapers/Bessel.pdf
        /// </summary>
        /// <param name="n">Numerator polynomial degree</param>
        /// <returns>z</returns>
        internal static Complex[] BesselKZeros(int n)
        {
            // f is the scaled modified Bessel function of order n + 1/2 at 1/a, and fp is its
            // derivative with respect to a, formed from orders n - 1/2, n + 1/2 and n + 3/2.
            Complex f(Complex a)
            {
                return SpecialFunctions.BesselKScaled(n + 0.5, 1 / a);
            }
            Complex fp(Complex a)
            {
                return (SpecialFunctions.BesselKScaled(n - 0.5, 1 / a) / (2 * a * a)) - (SpecialFunctions.BesselKScaled(n + 0.5, 1 / a) / (a * a)) + SpecialFunctions.BesselKScaled(n + 1.5, 1 / a) / (2 * a * a);
            }
            // Closed-form starting guesses are refined jointly with the Aberth iteration, then
            // each root is polished on its own with Newton steps.
            var z0 = CamposZeros(n);
            var z = Aberth(f, fp, z0, 1e-15, 50);
            for (int i = 0; i < z.Length; i++)
            {
                z[i] = NewtonFindRoot(f, fp, z[i], 1e-8, 100);
            }
            // Averages each root with the conjugate of its mirror-position root, forcing exact
            // conjugate symmetry on the assumption that position i pairs with position n-1-i.
            var conjugation = z.Reverse().Select(num => Complex.Conjugate(num)).ToArray();
            z = z.Zip(conjugation, (a, b) => (a + b) / 2).ToArray();
            // The refined zeros must sum to -1 within 1e-15, otherwise the method throws.
            if (Complex.Abs(ArrayUtility.Sum(z) + 1) > 1e-15)
                throw new Exception("Generated zeros are inaccurate");
            return z;
        }
        internal static Complex NewtonFindRoot(Func<Complex, Complex> f, Func<Complex, Complex> df, Complex initialGuess,
                                            double accuracy = 1e-8, int maxIterations = 100)
        {
            // Stops early when f is exactly zero, or when both the Newton step and |f| fall below
            // accuracy; after maxIterations the last iterate is returned with no error raised.
            Complex varData = initialGuess;
            for (int i = 0; i < maxIterations; i++)
            {
                Complex fVarData = f(varData);
                if (fVarData == 0)
                    return varData;
                Complex dfVarData = df(varData);
                Complex temp = fVarData / dfVarData;
                varData -= temp;
                if (Complex.Abs(temp) < accuracy && Complex.Abs(fVarData) < accuracy)
                    return varData;
            }
            return varData;
        }
        /// <summary>
        /// Initial iteration guesses for numerical computation of zeros and poles of the Bessel tf
        /// </summary>
        /// <param name="n">The degree of the numerator polynomial of the tf</param>
        /// <returns></returns>
        internal static Complex[] CamposZeros(int n)
        {
            // For n = 1 the single guess is -1.
            if (n == 1)
                return new Complex[] { new Complex(-1, 0) };
            // Polynomial.Evaluate takes coefficients from the lowest power up, so c = 2n² - 3n⁴ +
            // n⁵ and d = 2n² + n³. Guess r (r = 1..n) is a1·r + a2·r² + i(b0 + b1·r + b2·r² +
            // b3·r³). For n = 2: c = -8, d = 16, a1 = -1.125, a2 = 0.375, b = (-1.5, 1, 0, 0),
            // giving -0.75 - 0.5i and -0.75 + 0.5i.
            double c = MathNet.Numerics.Polynomial.Evaluate(n, 0, 0, 2, 0, -3, 1);
            double b3 = MathNet.Numerics.Polynomial.Evaluate(n, 16, -8) / c;
            double b2 = MathNet.Numerics.Polynomial.Evaluate(n, -24, -12, 12) / c;
            double b1 = MathNet.Numerics.Polynomial.Evaluate(n, 8, 24, -12, -2) / c;
            double b0 = MathNet.Numerics.Polynomial.Evaluate(n, 0, -6, 0, 5, -1) / c;
            double d = MathNet.Numerics.Polynomial.Evaluate(n, 0, 0, 2, 1);
            double a1 = MathNet.Numerics.Polynomial.Evaluate(n, -6, -6) / d;
            double a2 = 6 / d;
            var r = MathNet.Numerics.Generate.LinearRangeInt32(1, n);
            var a = r.Select(num => MathNet.Numerics.Polynomial.Evaluate(num, 0, a1, a2)).ToArray();
            var b = r.Select(num => MathNet.Numerics.Polynomial.Evaluate(num, b0, b1, b2, b3)).ToArray();
            var z0 = a.Zip(b, (re, im) => new Complex(re, im)).ToArray();
            return z0;
        }
        /// <summary>
        /// Root-finding with the Aberth &amp; Ehrlich method 
        /// </summary>
        /// <param name="f"></param>
        /// <param name="fp"></param>
        /// <param name="x0"></param>
        /// <param name="tol"></param>
        /// <param name="maxiter"></param>
        /// <returns></returns>
        internal static Complex[] Aberth(Func<Complex, Complex> f, Func<Complex, Complex> fp, Complex[] x0, double tol = 1e-15, int maxiter = 50)
        {
            // x refers to the same array as x0, so the caller's starting guesses are overwritten
            // in place.
            Complex[] x = x0;
            Complex[] bAber = new Complex[x0.Length];                  //bAber用以存储迭代对应项，每个格点有着不同的Aberth项，均含格点求和项
            for (int iter = 0; iter < maxiter; iter++)
            {
                // w is the negated Newton step -f/f' for every root, taken before any root moves
                // in this pass.
                Complex[] w = x.Select(num => (-f(num) / fp(num))).ToArray();
                for (int j = 0; j < x0.Length; j++)
                {
                    // bAber[j] sums 1/(x_j - x_k) over every other root k, split into the roots
                    // after j and those before it.
                    bAber[j] = ArrayUtility.Sum(x.Skip(j + 1).Select(num => 1 / (x[j] - num)).ToArray());
                    bAber[j] += ArrayUtility.Sum(x.Take(j).Select(num => 1 / (x[j] - num)).ToArray());
                }
                for (int i = 0; i < x.Length; i++)                                          //正式进入格点迭代
                    x[i] += w[i] / (1 + w[i] * bAber[i]);
                if (x.Any(num => ComplexExtensions.IsInfinity(num)))
                    throw new Exception("Root-finding calculation failed");                 //‘根’的值有趋于无穷小或无穷大说明算法计算出错
                if (w.All(num => Complex.Abs(num) <= tol))                                  //均方误差小于误差阈值，说明新迭代的‘根’不与原格点列不重合，停止迭代
                    break;                                                                  
            }
            return x;
        }
        /// <summary>
        /// An equivalent of MATLAB's cplxreal function: Sort complex numbers into complex conjugate pairs.
        /// </summary>
        /// <param name="z"></param>
        /// <returns></returns>
        internal static (Complex[] zp, Complex[] zr) SplitComplexReal(this Complex[] z)
        {
            // Empty input returns the same empty array in both positions.
            if (z.Length == 0)
                return (z, z);
            double tol = 2.22e-14;           //numpy.finfo(numpy.float64).eps * 100 = 2.220446049e-16*100
                                             //2.22e-16 is the accepted double precision.
                                             //多项式根对于浮点型数据的微小改动极其敏感，因此对误差的选取尤为重要。test ArrayUtility.AbsoluteEqual(result1.Item1,result2.Item1)    
            z = z.OrderBy(num => Complex.Abs(num.Imaginary)).ThenBy(num=>num.Real).ToArray();
            // A value counts as real when its imaginary part is no more than tol times its
            // magnitude, a relative test; for example 1 + 1e-15i is real.
            bool[] isReal = z.Select(num => Complex.Abs(num.Imaginary) <= tol * Complex.Abs(num)).ToArray();
            List<Complex> realValues = new List<Complex>();
            for (int i = 0; i < z.Length; i++)
                if (isReal[i])
                    realValues.Add(z[i]);

            if (realValues.Count == z.Length)                                      //全为实根，说明其为offData组,实根均为负值
                return (new Complex[0], realValues.ToArray());                     //说明呀，其返回值根格式约定要求实根在前复根在后（注意复根顺序），这是后面实根-复根配置所需,符合约定，实根在前

            List<Complex> complexZ = new List<Complex>();
            for (int i = 0; i < z.Length; i++)
                if (!isReal[i])
                    complexZ.Add(z[i]);                                            //都在后部,已按照虚部正大小→负大小排序
            // Every root left here is taken to be complex; the counts of roots with positive and
            // negative imaginary parts must agree, or the method throws.
            var positives = complexZ.Where(num => num.Imaginary > 0).ToArray();
            var negatives = complexZ.Where(num => num.Imaginary < 0).ToArray(); 
            if (positives.Length != negatives.Length)
                throw new Exception("Array contains complex value with no matching conjugate");  //数量不一致说明存在y+iy与y-iy，说明，没有共轭，或者指针扫不到        
            List<double> transitionRegion = ArrayUtility.Diff(positives.Select(num => num.Real).ToArray()).Zip(positives.Take(positives.Length - 1), (a, b) => a <= tol * Complex.Abs(b)).ToArray().Select(num => Convert.ToDouble(num)).ToList();
            transitionRegion.Insert(0, 0);                                  //提取转移尾部→当差值（新）>0,用之前的值判断：前面加一个值
            transitionRegion.Add(0);                                        //当差值‘变小’时，前面（前一个）值可判断：后面加一个值
            transitionRegion = ArrayUtility.Diff(transitionRegion.ToArray()).ToList();  //numpy.ediff1d特别之处
            List<int> transitionRegionBegining = new List<int>();
            List<int> transitionRegionEnding = new List<int>();
            for (int i = 0; i < transitionRegion.Count; i++)
            {
                if (transitionRegion[i] > 0)
                    transitionRegionBegining.Add(i);
                if (transitionRegion[i] < 0)
                    transitionRegionEnding.Add(i);                          //取出得到的index指出转移区头/尾位置，（与原始数据格式相比发生了偏移，注意解读
            }
            // Each positive root must match the conjugate of its partner within tol·|partner|;
            // otherwise the method throws.
            if (positives.Zip(negatives, (a, b) => Complex.Abs(a - Complex.Conjugate(b)) > tol * Complex.Abs(b)).ToArray().Any(num => num))
                throw new Exception("Array contains complex value with no matching conjugate");
            // Each pair collapses to one averaged value with a positive imaginary part; for {-1,
            // -0.5+0.8i, -0.5-0.8i} the result is pairs [-0.5+0.8i] and reals [-1].
            var finalAverage = positives.Zip(negatives, (a, b) => (a + Complex.Conjugate(b)) / 2).ToArray();
            return (finalAverage, realValues.ToArray());
        }
        /// <summary>
        ///  Pad an array with appropriately shifted copies of the array itself.
        ///  Take care that the array x is not circular or periodic in nature.
        /// </summary>
        /// <param name="x">Input array</param>
        /// <param name="n">证明填充数目是单边</param>
        /// <returns>Padded array</returns>
        internal static double[] OddExtension(double[] x, int n)
        {
            // n below 1 returns the input array itself, not a copy; n must be at most x.Length - 1
            // because the mirrored samples skip the end sample.
            if (n < 1)
                return x;
            if (n > x.Length - 1)
                throw new Exception("延拓元素个数不能超过原数组长度-1");

            double leftEnd = x[0];
            double[] left = new double[n];
            // Left padding mirrors x[1..n] and reflects it through x[0] as 2·x[0] - v, and the
            // right side does the same with the n samples before the last one; x = [1,2,4,7] with
            // n = 2 gives [-2,0,1,2,4,7,10,12].
            Array.Copy(x, 1, left, 0, n);
            left = left.Reverse().Select(num => 2 * leftEnd - num).ToArray();
            double rightEnd = x[x.Length - 1];
            double[] right = new double[n];
            Array.Copy(x, x.Length - 1 - n, right, 0, n);
            right = right.Reverse().Select(num => 2 * rightEnd - num).ToArray();

            return left.Concat(x).Concat(right).ToArray();
        }
        /// <summary>
        /// Hard padding
        /// </summary>
        /// <param name="x"></param>
        /// <param name="n"></param>
        /// <returns></returns>
        internal static double[] EvenExtension(double[] x, int n)
        {
            if (n < 1)
                return x;
            if (n > x.Length - 1)
                throw new Exception("延拓元素个数不能超过原数组长度-1");
            double[] left = new double[n];
            // Mirrors samples without reflecting their values and without repeating the end
            // sample; x = [1,2,4,7] with n = 2 gives [4,2,1,2,4,7,4,2].
            Array.Copy(x, 1, left, 0, n);
            left = left.Reverse().ToArray();                                            //逆序
            double[] right = new double[n];
            Array.Copy(x, x.Length - 1 - n, right, 0, n);
            right = right.Reverse().ToArray();
            return left.Concat(x).Concat(right).ToArray();
        }
        /// <summary>
        /// Constant padding
        /// </summary>
        /// <param name="x"></param>
        /// <param name="n"></param>
        /// <returns></returns>
        internal static double[] ConstExtension(double[] x, int n)
        {
            if (n < 1)
                return x;
            // Repeats the end samples n times with no upper limit on n; [1,2,3] with n = 2 gives
            // [1,1,1,2,3,3,3]. An empty x throws on x[0].
            double[] left = Enumerable.Repeat(x[0], n).ToArray();
            double[] right = Enumerable.Repeat(x[x.Length - 1], n).ToArray();
            return left.Concat(x).Concat(right).ToArray();
        }
        /// <summary>
        /// Find indexs of local maxima in x. The first and last elements are not considered.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="ignoreNegative">If True, all local maxima with a negative value are ignored.</param>
        /// <returns></returns>
        internal static int[] LocalMax(double[] x, bool ignoreNegative = true)
        {
            // Works on a copy so that clamping negatives to 0 leaves the caller's array untouched;
            // arrays shorter than 2 throw when y[1] is read.
            var y = x.ToArray();                //deep copy
            if (ignoreNegative)
                for (int i = 0; i < y.Length; i++)
                    y[i] = Math.Max(0, y[i]);   //eliminated input y
            var numberOfElements = y.Length;
            double[] a = y.Take(numberOfElements - 1).ToArray();
            double[] b = y.Skip(1).ToArray();
            //a is the left array with the last element removed.
            //b is the right array with the first element removed.
            bool[] rising = a.Zip(b, (num1, num2) => num1 <= num2).ToArray();
            bool[] falling = a.Zip(b, (num1, num2) => num1 > num2).ToArray();
            //Find the left edges of potential peaks, return the left edges index.
            var leftEdge = ArrayUtility.FindAllIndex(rising.Take(numberOfElements - 2).Zip(falling.Skip(1), (num1, num2) => num1 & num2).ToArray().Select(num => Convert.ToDouble(num)).ToArray(), num => !(num == 0)).Select(num => num + 1).ToArray();
            //Include first and last points under the same conditions.
            List<int> maximums = leftEdge.ToList();
            // End samples count as maxima only when strictly greater than their single neighbour,
            // and the list is sorted so that they fall into index order.
            if (y[0] > y[1])
                maximums.Add(0);
            if (y[numberOfElements - 1] > y[numberOfElements - 2])
                maximums.Add(numberOfElements - 1);
            maximums.Sort();
            return maximums.ToArray();
        }
    }
}
