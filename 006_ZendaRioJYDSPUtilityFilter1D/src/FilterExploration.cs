/*
 * Tests properties of a digital filter given numerator b and denominator a: order, FIR form,
 * stability, minimum and maximum phase, and linear phase. Stability uses a step-down recursion.
 * IsStable(double[]) normalizes the denominator and settles the short cases, then PolyToRC calls
 * LevDown repeatedly to peel off reflection coefficients, and the filter counts as stable when
 * each one has magnitude below 1. The phase tests build on that check, on MathNet's polynomial
 * root finder and on reversing coefficient order. IsLinearPhase combines IsFIR, IsStable and a
 * symmetry test. Every method is static and keeps no state.
 */
using MathNet.Numerics;
using System;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;

namespace ZendaRio.JY.DSP.Utility.Filter1D
{
    /// <summary>
    /// Several methods share a name. A call with one array argument binds to the single-parameter
    /// IsMinPhase or IsStable, not to the overload with a defaulted a, because C# prefers the
    /// candidate that needs no default argument.
    /// </summary>
    public class FilterExploration
    {
        #region 滤波器属性判断
        /// <summary>
        /// 计算离散时间滤波器的滤波器阶数
        /// </summary>
        /// <param name="b">分子系数向量</param>
        /// <param name="a">分母系数向量，默认为单位向量</param>
        /// <returns></returns>
        public static int FilterOrder(double[] b, double[] a = null)
        {
            //如果滤波器的分母为空，则将其默认为单位向量。
            if (a == null)
            {
                a = new double[] { 1 };
            }
            //如果分子为空，则系数向量为0，故返回0。
            if (b.Length == 0)
            {
                return 0;
            }
            //对系数向量进行归一化。
            double maxCoefNum = b.Select(num => Math.Abs(num)).Max();
            // Scaling by the largest magnitude leaves zero entries at zero, so it does not move
            // the last nonzero index that decides the order.
            if (maxCoefNum != 0)
                b = b.Select(num => num / maxCoefNum).ToArray();
            double maxCoefDen = a.Select(num => Math.Abs(num)).Max();
            if (maxCoefDen != 0)
                a = a.Select(num => num / maxCoefDen).ToArray();
            //找出最后一个不等于0的系数对应的索引，避免有需要删除的多余0项。
            //若整个系数向量都为0，则滤波器阶数为0。
            int lastIndexNum = Array.FindLastIndex(b, num => num != 0);
            // Example: b={0,2,0,0} and a={1,0.5} both give index 1, so the order is 1. An all-zero
            // b gives -1, which is mapped to 0 below.
            int lastIndexDen = Array.FindLastIndex(a, num => num != 0);
            if (lastIndexNum == -1)
            {
                lastIndexNum = 0;
            }
            if (lastIndexDen == -1)
            {
                lastIndexDen = 0;
            }
            //比较两个向量的索引，取较大的那个为滤波器阶数。
            return Math.Max(lastIndexDen, lastIndexNum);
        }

        /// <summary>
        /// 通过使用在单位圆内和单位圆上的零点来判断系数是否是最小相位，也即判断所有零点半径是否小于1
        /// </summary>
        /// <param name="b">分子系数向量</param>
        /// <param name="a">分母系数向量，默认为单位向量</param>
        /// <returns></returns>
        public static bool IsMinPhase(double[] b, double[] a = null)
        {
            if (a == null)
            {
                a = new double[] { 1 };
            }
            // Both calls bind to the single-parameter overloads. Zeros are tested by the internal
            // IsMinPhase, and poles by the denominator stability test.
            return IsMinPhase(b) && IsStable(a);
        }

        /// <summary>
        /// 通过使用单位圆内部和单位圆上的零点判断系数是最大相位。
        /// </summary>
        /// <param name="b">分子系数向量</param>
        /// <param name="a">分母系数向量，默认为单位向量</param>
        /// <returns></returns>
        public static bool IsMaxPhase(double[] b, double[] a = null)
        {
            if (a == null)
            {
                a = new double[] { 1 };
            }
            // Trailing zeros are trimmed first. MathNet reads the array with its first element as
            // the constant term, so a zero b[0] gives this polynomial a root at 0, which is found
            // by exact comparison.
            int lastIndex = Array.FindLastIndex(b, num => num != 0);
            //如果分子多项式存在值为0的根，则不是最大相位
            if (MathNet.Numerics.FindRoots.Polynomial(b.Take(lastIndex + 1).ToArray()).Any(num => num == 0))
            {
                return false;
            }
            //如果分母比分子长，也不是最大相位
            if (a.Length > b.Length)
            {
                return false;
            }
            //如果把分子系数顺序反转后不是最小相位，则不是最大相位
            if (!IsMinPhase(b.Reverse().ToArray()))
            {
                return false;
            }
            //如果分母系数有不稳定极点，则也不是最大相位
            if (!IsStable(a))
            {
                return false;
            }
            // Reversing the coefficients maps each zero z to 1/z. If the reversed array is minimum
            // phase, then every zero of b lies on or outside the unit circle while the poles stay
            // inside.
            return true;
        }

        /// <summary>
        /// 判断数字滤波器是否稳定。模拟滤波器则不介入。
        /// </summary>
        /// <param name="b">分子系数向量</param>
        /// <param name="a">分母系数向量</param>
        /// <returns></returns>
        public static bool IsStable(double[] b, double[] a = null)
        {
            //如果是模拟滤波器，分母向量为空，则认为滤波器是稳定的
            if (a == null)
            {
                //分母制空对应的是模拟FIR滤波器。判定稳定。
                return true;
            }
            //只有数字FIR/IIR滤波器需要根据分母判断稳定性。FIR是一定稳定的，所以直接判断为FIR即可。
            return IsFIR(a) || IsStable(a);
        }
        /// <summary>
        /// 通过零点判断是否是最小相位
        /// </summary>
        /// <param name="b">分子系数向量</param>
        /// <returns></returns>
        internal static bool IsMinPhase(double[] b)
        {
            // The tolerance widens the unit circle slightly, so zeros that fall on it up to
            // rounding still count as inside.
            double tol = 3.6669E-11;
            if (b.Length == 0)
                return false;
            //考虑滤波器稳定的情况
            if (IsStable(b))
                return true;
            // When b, read as a denominator, already passes the stability test, no root finding is
            // needed. Otherwise b is trimmed and reversed, so MathNet receives b[0]x^n+…+b[n],
            // whose roots are the zeros in z.
            int lastIndex = Array.FindLastIndex(b, num => num != 0);
            //取出所有非零项求零点
            Complex[] zeros = MathNet.Numerics.FindRoots.Polynomial(b.Take(lastIndex + 1).Reverse().ToArray());
            //存在零点时，判断最大零点半径是否超出单位圆
            if (zeros.Length != 0)
            {
                // Example: b={1,-2} fails the stability test because |-2|≥1. Reversed it is
                // {-2,1}, with root 2 > 1+tol, so the result is false. For b={1,-1} the root 1
                // lies within tolerance, so the result is true.
                if (zeros.Select(num => Complex.Abs(num)).Max() > 1 + tol)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 判断数字滤波器的分母是否只有一项不为0
        /// </summary>
        /// <param name="a">分母系数向量</param>
        /// <returns></returns>
        public static bool IsFIR(double[] a)
        {
            //若a为空，则分母为单位向量，此时判断为FIR
            double[] aa;
            // A missing or empty denominator is treated as {1}.
            if (a == null || a.Length == 0)
            {
                aa = new double[] { 1 };
            }
            else
            {
                aa = a.ToArray();
            }
            //从最后一项开始往前寻，直到第一个非0项，得到的索引保存在lastnonzero中
            int lastnonzero = 0;
            for (int i = aa.Length - 1; i >= 0; i--)
            {
                if (aa[i] != 0)
                {
                    // If every entry is zero, the loop finishes with lastnonzero still 0 and the
                    // method returns true. Example: {1,0.5} stops at index 1 and then has two
                    // nonzero entries, so it is not FIR. {0,0,2} has only one nonzero entry, a
                    // pure scaled delay, so it is FIR.
                    lastnonzero = i;
                    break;
                }
            }
            //如果索引为0说明只有第一项非0，判定为FIR
            if (lastnonzero > 0)
            {
                //如果有其他非0项，则判断是否只有一项不为0,若只有一项则也是FIR，用Count的方式来提高效率
                return ArrayUtility.FindCount(aa, i => i != 0) == 1;
            }
            return true;
        }
        /// <summary>
        /// 判断线性相位的算法，判断依据是变量或系数矩阵的对称性
        /// </summary>
        /// <param name="b">分子系数向量</param>
        /// <param name="a">分母系数向量</param>
        /// <param name="tol">容差</param>
        /// <returns>是否具有线性相位</returns>
        public static bool IsLinearPhase(double[] b, double[] a, double tol = double.NaN)
        {
            // NaN marks "not given", so the shared default tolerance applies.
            if (double.IsNaN(tol))
            {
                tol = 3.6669E-11;
            }

            //首先判断是否是不含IIR部分
            if (IsFIR(a))
            {
                //这种情况下需要判断系数矩阵即可以
                return Determineiflinphase(b, tol);
            }
            else if (IsStable(a))
            {
                //判断是否是稳定的且是IIR系统
                return false;
            }
            // Reached only for a non-FIR, unstable denominator. Both vectors must then be
            // symmetric. A null a passes IsFIR as {1}, so only b is checked.
            return Determineiflinphase(b, tol) && Determineiflinphase(a, tol);
        }
        /// <summary>
        /// 根据分母系数判断数字滤波器是否稳定
        /// </summary>
        /// <param name="a">系数矩阵</param>
        /// <returns></returns>
        public static bool IsStable(double[] a)
        {
            if (a.Length == 0)
                throw new Exception("系数数组不能为空");
            //去除数组中的0项
            a = ArrayUtility.RemoveZeros(a);
            //以首项对系数数组进行归一化
            a = a.Select(num => num / a[0]).ToArray();

            // The lambda reads the captured a, but ToArray finishes before the reassignment, so
            // every entry is divided by the original leading value. Afterwards a[0] is 1, and a
            // single coefficient has no poles.
            if (a.Length == 1)
                return true;
            // Two coefficients give one pole at -a[1]. Example: {2,-1.8} normalizes to {1,-0.9}, a
            // pole at 0.9, so the result is stable.
            if (a.Length == 2)
                return Math.Abs(a[1]) < 1;

            // After normalization, |last coefficient| equals the product of the pole magnitudes. A
            // value of 1 or more forces at least one pole onto or outside the unit circle, so the
            // recursion can be skipped.
            if (Math.Abs(a.Last()) >= 1)
                return false;

            (double[] K, double gain, bool isOut1) = PolyToRC(a);
            if (isOut1)
                return false;
            foreach (var item in K)
            {
                // Each reflection coefficient must lie strictly inside (-1,1). A NaN left by a
                // zero divisor during step-down is rejected as well.
                if (double.IsNaN(item) || Math.Abs(item) >= 1)
                    return false;
            }
            return true;
        }
        /// <summary>
        /// 判断线性相位的算法，判断依据是变量或系数矩阵的对称性
        /// </summary>
        /// <param name="b">系数矩阵</param>
        /// <param name="tol">容差</param>
        /// <returns></returns>
        internal static bool Determineiflinphase(double[] b, double tol = double.NaN)
        {
            if (double.IsNaN(tol))
            {
                tol = 3.6669E-11;
            }

            // A single coefficient is never reported as linear phase.
            if (b.Length == 1)
                return false;
            // Any result from Symmetrytest other than "none" counts as symmetric within tol.
            if (FilterHelper.Symmetrytest(b, true, tol) != "none")
                return true;
            return false;
        }

        /// <summary>
        /// 求数组对应的所有反射系数
        /// </summary>
        /// <param name="a">系数矩阵</param>
        /// <returns></returns>
        internal static (double[] K, double gain, bool) PolyToRC(double[] a)
        {
            // constnum is both the starting prediction error and the gain returned on early exits.
            double constnum = 0;
            double[] a_temp = a.ToArray();
            if (a_temp.Length <= 1)
            {
                return (new double[0], constnum, false);
            }

            //首项为0时无法归一化
            if (a_temp[0] == 0)
                return (new double[0], constnum, true);

            //对数组进行归一化
            double[] temp = a_temp.Select(num => num / a_temp[0]).ToArray();
            // A polynomial of order n yields n reflection coefficients. The highest one is the
            // normalized last coefficient.
            int nCoeff = temp.Length - 1;
            double[] predictionError = new double[nCoeff];
            double[] rc = new double[nCoeff];
            predictionError[nCoeff - 1] = constnum;
            rc[nCoeff - 1] = temp.Last();

            bool[] isOut1 = new bool[nCoeff];
            int lentemp = temp.Length;
            // Example: {1,0.5,0.25} sets rc[1]=0.25. One pass of LevDown gives {1,0.4}, so
            // rc[0]=0.4, and both lie inside (-1,1).
            for (int i = nCoeff - 2; i >= 0; i--)
            {
                (double[] tempnew, double tempnewvalue, double _, bool stop) = LevDown(temp.Take(lentemp).ToArray(), predictionError[i + 1]);

                // LevDown returns one coefficient fewer. It overwrites the front of temp, and the
                // stale tail is ignored because lentemp shrinks.
                Array.Copy(tempnew, temp, lentemp - 1);

                predictionError[i] = tempnewvalue;
                isOut1[i] = stop;
                lentemp -= 1;
                // The last coefficient of the reduced polynomial is the next lower reflection
                // coefficient.
                rc[i] = temp[lentemp - 1];
            }
            // A step that met k=1 cannot be continued, so the caller treats the polynomial as
            // unstable.
            if (isOut1.Any(num => num))
            {
                return (new double[0], constnum, true);
            }

            double gain = predictionError[0] / Math.Pow(1 - Math.Abs(rc[0]), 2);

            return (rc, gain, false);
        }
        /// <summary>
        /// 用于计算下一系数高两个系数得到的中间数组对应的所有反射系数
        /// </summary>
        /// <param name="anxt">高一阶的多项式系数</param>
        /// <param name="enxt">高一阶的预测误差</param>
        /// <returns></returns>
        internal static (double[] tempnew, double tempnewvalue, double knxt, bool stop) LevDown(double[] anxt, double enxt)
        {
            bool isOut1 = false;
            // Drops the leading 1. PolyToRC always passes normalized arrays.
            anxt = anxt.Skip(1).ToArray();
            double knxt = anxt.Last();
            // With k exactly 1, the divisor 1-k² would be zero, so the step stops with an empty
            // result.
            if (knxt == 1)
            {
                return (new double[0], 0, 0, true);
            }
            double absknxt2 = Math.Pow(knxt, 2);
            double[] tempanxt = anxt.Take(anxt.Length - 1).ToArray();
            // Each inner coefficient becomes (a[i] - k·a[n-1-i])/(1-k²). Example: {0.5,0.25} gives
            // k=0.25, so (0.5-0.125)/0.9375 = 0.4.
            double[] tempAanxt = tempanxt.Zip(tempanxt.Reverse().Select(num => num * knxt), (a, b) => a - b).Select(num => num / (1 - absknxt2)).ToArray();
            tempAanxt = new double[] { 1 }.Concat(tempAanxt).ToArray();
            double tempEa = enxt / (1 - absknxt2);

            return (tempAanxt, tempEa, knxt, isOut1);
        }
        #endregion
    }
}
