/*
 * Builds spectral-analysis window coefficients, multiplies signals by them, and reports each
 * window's coherent gain and equivalent noise bandwidth. A separate path fits a cubic spline
 * through a window and returns its derivative at every sample. GetCoefficients checks the width
 * and hands off to one builder per WindowType. Most builders make a periodic window by computing a
 * symmetric window one sample longer and dropping its last sample; the cosine-sum types share
 * GenCosWin, SymWindow and CalWindow. DTWindow drives Spline, which for four or more points builds
 * a tridiagonal system through Spdiags, MakeSparsePresorted or MakeSparseGeneral, and Sparse, then
 * passes the knot slopes to pwch and mkpp before ppaval evaluates the pieces. The class has no
 * fields, so every call depends only on its arguments.
 */
using MathNet.Numerics;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.Statistics;
using System;
using ZendaRio.JY.DSP.Utility.Filter1D.Transform;
using System.Linq;
using System.Numerics;
using ZendaRio.JY.DSP.Utility.Spectrum;

namespace ZendaRio.JY.DSP.Utility
{
    /// <summary>
    /// 频谱分析窗函数集合
    /// </summary>
    public static class Windows
    {
        #region 从matlab移植的方法
        /// <summary>
        /// 计算窗函数的瞬时频率
        /// </summary>
        /// <param name="window">窗系数</param>
        /// <param name="sampleRate">采样率</param>
        /// <returns>瞬时频率</returns>
        internal static double[] DTWindow(double[] window, double sampleRate)
        {
            // The result has one value per window coefficient: the spline derivative at that
            // sample, times sampleRate/(2π).
            var width = window.Length;
            // The knots are 1..width with unit spacing, which is what lets ppaval evaluate with
            // whole-number offsets of 0 and 1.
            var splineRes = Spline(Generate.LinearRange(1, width), window);

            //逆向差分
            double[] breaks = splineRes.Item1;
            double[,] coefs = splineRes.Item2;
            var order = splineRes.Item4;
            //提取前order-1列
            coefs = coefs.SubArray(0, order - 1, Direction.Column);
            ArrayUtility.Multiply(ref coefs, Generate.LinearRange(order - 1, -1, 1), Direction.Row);
            //矩阵重组
            var res = mkpp(breaks, coefs);
            coefs = res.Item2;
            order = res.Item4;
            //多项式求值
            var window_instfreq = ppaval(coefs, width, order);
            // Scales the derivative, in units per sample, by sampleRate/(2π). For example, a
            // derivative of 0.01 at 1000 Hz becomes about 1.59.
            ArrayUtility.Multiply(ref window_instfreq, sampleRate / (2 * Math.PI));

            return window_instfreq;
        }
        /// <summary>
        /// 三次样条插值。（插值点为x的首尾值）
        /// </summary>
        /// <param name="x">时间序列</param>
        /// <param name="y">对应时间集合的纵坐标值</param>
        /// <returns>插值系数</returns>
        internal static (double[], double[,], int, int) Spline(double[] x, double[] y)
        {
            // dx holds the n-1 gaps and divDiff the n-1 slopes. For x = 1,2,3,4 and y = 0,1,4,9
            // they are [1,1,1] and [1,3,5].
            var n = x.Length;
            var dx = x.Diff();

            var divDiff = y.Diff().Divide(dx);
            // Two points give one straight piece with coefficient row [slope, y0] and order 2.
            if (n == 2)
            {
                return mkpp(x, ArrayUtility.BuildArray(divDiff, ArrayUtility.BuildArray(new double[] { y[0] }, Direction.Row), Direction.Column));
            }
            else if (n == 3)
            {
                // With three points a single parabola is fitted through all of them, in a copy of
                // y so the caller's array is kept.
                y = (double[])y.Clone();
                y[1] = divDiff[0];
                y[2] = divDiff[1];
                // The second divided difference becomes the t² coefficient. For x = 0,1,2 and y =
                // 0,1,4 it is (3 - 1) / 2 = 1.
                y[2] = (divDiff[1] - divDiff[0]) / (x[2] - x[0]);
                // The linear coefficient is the first slope less the curvature times the first
                // gap: 1 - 1·1 = 0, so the piece is t² + 0·t + 0 in t = x - x0.
                y[1] = y[1] - y[2] * dx[0];
                // Reversing turns [constant, linear, quadratic] into the highest-power-first row
                // that mkpp and ppaval expect. That row is one piece on [x[0], x[2]] with order 3.
                return mkpp(new double[] { x[0], x[2] }, ArrayUtility.BuildArray(y.Reverse(), Direction.Row));
            }
            // b is the right-hand side of the linear system for the slopes s at all n knots.
            var b = CreateVector.Dense<double>(n);
            for (int k = 1; k < n - 1; k++)
            {
                // Interior rows weight each neighbouring slope by the opposite gap. With dx = 1, 1
                // and divDiff = 2, 4, b[k] = 3·(2 + 4) = 18.
                b[k] = 3 * (dx[k] * divDiff[k - 1] + dx[k - 1] * divDiff[k]);
            }
            // The end equations use the two-gap spans x[2]-x[0] and x[n-1]-x[n-3]. This ties the
            // first two pieces into one cubic, and the last two into another (the not-a-knot
            // ends).
            double dxNumg = x[2] - x[0], dxEndg = x[n - 1] - x[n - 3];
            b[0] = ((dx[0] + 2 * dxNumg) * dx[1] * divDiff[0] + dx[0] * dx[0] * divDiff[1]) / dxNumg;
            b[n - 1] = (dx[n - 2] * dx[n - 2] * divDiff[n - 3] + (2 * dxEndg + dx[n - 2]) * dx[n - 3] * divDiff[n - 2]) / dxEndg;

            // Each column of sparseDiag feeds one diagonal (-1, 0, +1) to Spdiags. With a square
            // result, row j of a column lands in matrix column j.
            double[,] sparseDiag = new double[n, 3];
            double[] column = new double[n];
            // For the sub-diagonal, entry j goes to A[j+1, j], so the last entry, left at zero,
            // falls outside the matrix and is never used.
            column[0] = dxNumg; Array.Copy(dx, 0, column, 1, n - 2); sparseDiag.SetColumn(0, column);

            // The main diagonal ends are dx[1] and dx[n-3], the end-equation weights that pair
            // with the two-gap spans.
            column[0] = dx[1]; column[n - 1] = dx[n - 3];
            for (int i = 1; i < n - 1; i++)
            {
                column[i] = 2 * (dx[i] + dx[i - 1]);
            }
            sparseDiag.SetColumn(1, column);

            // For the super-diagonal, entry j goes to A[j-1, j], so entry 0 falls outside and is
            // cleared. The shared column array can be reused because SetColumn writes its values
            // into the 2D array.
            column[0] = 0; column[n - 1] = dxEndg; Array.Copy(dx, 1, column, 1, n - 2); sparseDiag.SetColumn(2, column);
            // LeftMultiply(b) forms b·A⁻¹, so the slopes satisfy s·A = b and each column of A is
            // one equation. For example, column 0 reads dx[1]·s0 + (x[2]-x[0])·s1 = b[0].
            var s = Spdiags(sparseDiag, new int[] { -1, 0, 1 }, n, n).Inverse().LeftMultiply(b).ToArray();
            // The knot values y and the solved slopes s fully determine one cubic per interval.
            return pwch(x, y, s, dx, divDiff);
        }
        /// <summary>
        /// 计算分段三次多项式系数
        /// </summary>
        /// <param name="x">原始数据点</param>
        /// <param name="y">原始数据纵坐标</param>
        /// <param name="s">三次样条插值系数</param>
        /// <param name="dx">相邻数据点的差值，长度为 x - 1</param>
        /// <param name="divdif">相邻数据点对应样本值的斜率，长度为 x - 1</param>
        /// <returns></returns>
        internal static (double[], double[,], int, int) pwch(double[] x, double[] y, double[] s, double[] dx, double[] divdif)
        {
            // Builds one cubic per interval from its left value y, its end slopes s, and the
            // interval slope. Rows are intervals; columns run from the cubic to the constant term.
            int n = x.Length;

            // temp0 measures how far the chord slope exceeds the left slope per unit gap, and
            // temp1 how far the right slope exceeds the chord.
            var temp0 = divdif.Substract(s.SubArray(0, n - 1)).Divide(dx);
            var temp1 = s.SubArray(1, s.Length - 1).Substract(divdif).Divide(dx);
            // Worked case with dx = 1, divdif = 2, s = 1 and 3: temp0 = 1, temp1 = 1, giving row
            // [0, 1, 1, y0]. That is t² + t + y0, whose slope is 1 at t = 0 and 3 at t = 1.
            var coefs = new double[n - 1, 4];
            double[] col1 = temp1.Substract(temp0);

            // Column 0 is written from col1 before the loop reuses the same array for the
            // quadratic term, so this step has to come first.
            col1.ReplaceSubArray(ref coefs, 0, Direction.Column);
            for (int i = 0; i < col1.Length; i++)
            {
                col1[i] = 2 * temp0[i] - temp1[i];
            }
            coefs.SetColumn(1, col1);


            // The linear and constant columns are the left-end slope and value, so each piece
            // passes through its left knot with slope s there.
            coefs.SetColumn(2, s.SubArray(0, n - 1));
            coefs.SetColumn(3, y.SubArray(0, n - 1));
            return mkpp(x, coefs);
        }
        /// <summary>
        /// 创建多项式的系数
        /// </summary>
        /// <param name="breaks">时间数据</param>
        /// <param name="coefs">插值系数</param>
        /// <returns>处理后的多项式系数</returns>
        internal static (double[], double[,], int, int) mkpp(double[] breaks, double[,] coefs)
        {
            // order is the coefficient count divided by the piece count, rounded down. For
            // example, 4 pieces holding 16 coefficients give order 4. Reshape lays the
            // coefficients out as one row per piece.
            var total = coefs.Length;
            var n = breaks.Length - 1;
            var order = (int)Math.Floor((double)total / n);
            coefs = coefs.Reshape(n, Direction.Column);
            // The tuple is (breaks, coefficients, piece count, order). Callers read Item2 for the
            // coefficients and Item4 for the order.
            return (breaks, coefs, n, order);
        }
        /// <summary>
        /// 多项式求值
        /// </summary>
        /// <param name="coeffs">多项式系数</param>
        /// <param name="n">逆向求解长度</param>
        /// <param name="order">多项式阶次</param>
        /// <returns>多项式求解结果</returns>
        internal static double[] ppaval(double[,] coeffs, int n, int order)
        {
            // adds acts as the local offset in Horner's scheme. It is 0 at every knot that starts a
            // piece, so each such knot returns the constant term of its own piece.
            var adds = new int[n];

            // By default point i is evaluated on piece i, which holds while i is below the piece
            // count.
            var lookUp = Generate.LinearRangeInt32(0, n - 1);
            // The points past the last piece's start reuse that piece at their offset from it: the
            // last point at offset 1, its right end, or 1 and 2 for a three-point spline's one piece.
            int pieces = coeffs.GetLength(0);
            for (int i = pieces; i < n; i++) { lookUp[i] = pieces - 1; adds[i] = i - pieces + 1; }

            double[] values = new double[n];
            // Horner starts from the leading coefficient of each point's piece.
            for (int i = 0; i < n; i++)
            {
                values[i] = coeffs[lookUp[i], 0];
            }
            // Horner's rule: value = value·t + next coefficient, with t the offset in adds.
            for (int i = 1; i < order; i++)
            {
                // Example for row [2, 5, 7] at offset 1: 2 → 2·1 + 5 = 7 → 7·1 + 7 = 14. At offset
                // 0 the same row yields 7, the constant term.
                for (int k = 0; k < n; k++)
                {
                    values[k] = adds[k] * values[k] + coeffs[lookUp[k], i];
                }
            }
            return values;
        }
        /// <summary>
        /// 构造稀疏矩阵非0元素对角线的对输入数据进行提取并重排赋值
        /// </summary>
        /// <param name="x">源数据，二维double数组，按列依次提取给定数据</param>
        /// <param name="diagNumber">输出数据的对角线排序</param>
        /// <param name="m">输出矩阵的维度</param>
        /// <param name="n">输出矩阵的维度</param>
        /// <returns>输出的数据集</returns>
        internal static Matrix<double> Spdiags(double[,] x, int[] diagNumber, int m, int n)
        {
            // Places column k of x along diagonal diagNumber[k] of an m×n matrix: 0 is the main
            // diagonal, positive numbers lie above it, negative ones below.
            int cols = diagNumber.Length;
            double[] diagRows;
            int[,] A = new int[m, n];
            Matrix<double> B;
            diagRows = new double[cols];
            // Spline's call, with n = 5 and diagonals -1, 0, 1, gives required row counts 4, 5 and
            // 5, none above x's 5 rows.
            for (int k = 0; k < cols; k++)
            {
                // diagRows is the number of source rows that each diagonal needs. It is set to 0
                // when the diagonal lies wholly outside the m×n matrix.
                diagRows[k] = Math.Max(Math.Max(1, 1 - diagNumber[k]), Math.Min(m, n - diagNumber[k]))
                                + Convert.ToDouble(m >= n) * diagNumber[k];
                if (Math.Max(1, 1 - diagNumber[k]) > Math.Min(m, n - diagNumber[k]))
                {
                    diagRows[k] = 0;
                }
            }
            // Throws if any diagonal needs more source rows than x has, or if there are fewer
            // source columns than diagonals.
            if (diagRows.Any(num => num > x.GetLength(0)) || cols > x.GetLength(1))
            {
                throw new Exception("bin的维度不符合要求，至少必须是" + Math.Min(m, n) + "×" + cols);
            }
            // A is never filled, so its nonzero count is zero. The fast path is taken when x has
            // exactly min(m, n) rows, one column per diagonal, and more than one diagonal;
            // otherwise the general builder receives A only for its size.
            if ((A.FindCount(i => i != 0) == 0) && (x.GetLength(0) == Math.Min(m, n)) && (x.GetLength(1) == cols) && cols > 1)
            {
                // A wide matrix is built as the transpose of a tall one. Negating the diagonal
                // numbers flips them to the transposed side.
                if (m < n)
                {
                    ArrayUtility.Negate(ref diagNumber);
                }
                // Sorting the diagonals in descending order and permuting x's columns the same way
                // keeps each column paired with its diagonal. For example, [-1, 0, 1] becomes [1,
                // 0, -1] with the columns reversed.
                var sorted = diagNumber.Sort(SortDirection.Descend);
                diagNumber = sorted.Item1;
                var p = sorted.Item2;
                x = x.SubArray(p, Direction.Column);
                if (m >= n)
                {
                    B = MakeSparsePresorted(x, diagNumber, m, n);
                }
                else
                {
                    B = MakeSparsePresorted(x, diagNumber, n, m);
                    B = B.Transpose();
                }
            }
            else
            {
                B = MakeSparseGeneral(x, diagNumber, A);
            }
            return B;
        }
        /// <summary>
        /// 构造稀疏矩阵
        /// </summary>
        /// <param name="B">稀疏矩阵B</param>
        /// <param name="d">稀疏矩阵对角线</param>
        /// <param name="A">构造矩阵A</param>
        /// <returns>重组的矩阵</returns>
        internal static Matrix<double> MakeSparseGeneral(double[,] B, int[] d, int[,] A)
        {
            // Collects one (row, column, value) triple per element of every diagonal that falls
            // inside the m×n matrix, then sums them into a sparse matrix.
            int m = A.GetLength(0);
            int n = A.GetLength(1);
            int p = d.Length; //对角线数量
            // nx counts the in-range elements of each diagonal. For m = n = 4, diagonal 1
            // contributes 3, diagonal 0 contributes 4 and diagonal -2 contributes 2.
            int nx = d.Select(num => Math.Max(0, Math.Min(m, n - num) - Math.Max(1, 1 - num) + 1)).Sum();
            int[] indI = new int[nx];
            int[] indJ = new int[nx];
            double[] vv = new double[nx];
            int q = 0;
            for (int k = 0; k < p; k++)
            {
                // Rows run over every i whose column i + d[k] stays inside the matrix; the bounds
                // are 1-based values shifted to 0-based.
                for (int i = Math.Max(1, 1 - d[k]) - 1; i < Math.Min(m, n - d[k]); i++)
                {
                    indI[q] = i;
                    indJ[q] = i + d[k];
                    // For a tall or square matrix the source row is the output column, as in the
                    // presorted builder. For a wide one it is the output row.
                    if (m >= n)
                    {
                        vv[q] = B[i + d[k], k];
                    }
                    else
                    {
                        vv[q] = B[i, k];
                    }
                    q++;
                }
            }
            return Sparse(indI, indJ, vv, m, n);
        }
        /// <summary>
        /// 构造稀疏矩阵
        /// </summary>
        /// <param name="B">稀疏矩阵B</param>
        /// <param name="d">稀疏矩阵对角线</param>
        /// <param name="m">稀疏矩阵的维度</param>
        /// <param name="n">稀疏矩阵的维度</param>
        /// <returns>重组的矩阵</returns>
        internal static Matrix<double> MakeSparsePresorted(double[,] B, int[] d, int m, int n)
        {
            // i1[j] will hold the 1-based index of the first diagonal, in descending order, that
            // reaches column j. Columns no diagonal reaches stay NaN.
            double[] i1 = Generate.Repeat(n, double.NaN);
            int col = n;
            for (int k = 1; k <= d.Length; k++)
            {
                // A diagonal d reaches 1-based column c when c > d. For n = 5 and d = [1, 0, -1]
                // this gives i1 = [2, 1, 1, 1, 1].
                while (col >= 1 && col > d[k - 1])
                {
                    i1[col - 1] = k;
                    col--;
                }
            }
            // i2[j] will hold the last diagonal that still reaches column j inside m rows, that
            // is, c ≤ d + m. The same example gives i2 = [3, 3, 3, 3, 2].
            double[] i2 = Generate.Repeat(n, double.NaN);
            int colIdx = 1;
            for (int k = d.Length; k >= 1; k--)
            {
                while (colIdx <= n && colIdx <= d[k - 1] + m)
                {
                    i2[colIdx - 1] = k;
                    colIdx++;
                }
            }
            // Each column holds i2 - i1 + 1 diagonal elements, or 0 when either bound is NaN. The
            // example counts are [2, 3, 3, 3, 2], 13 entries in all.
            int[] yLength = new int[n];
            for (int i = 0; i < n; i++)
            {
                double diagCount = i2[i] - i1[i] + 1;
                yLength[i] = double.IsNaN(diagCount) ? 0 : (int)diagCount;
            }
            // J repeats each 0-based column index by its element count, so every triple below
            // knows its column.
            int[] J = ArrayUtility.RepeatElement(Generate.LinearRangeInt32(0, n - 1), yLength);
            int[] I = new int[J.Length];
            int i0 = 0;
            for (int j = 0; j < n; j++)
            {
                for (int k = 0; k < yLength[j]; k++)
                {
                    // The row of each element is its column minus its diagonal number. For
                    // example, column 0 with diagonals 0 and -1 gives rows 0 and 1.
                    I[i0 + k] = j - d[(int)i1[j] + k - 1];
                }
                i0 = i0 + yLength[j];
            }
            double[] V = new double[J.Length];
            i0 = 0;
            for (int j = 0; j < n; j++)
            {
                for (int k = 0; k < yLength[j]; k++)
                {
                    // Values come from row j of B, one per diagonal in that column, so a source
                    // row always feeds output column j.
                    V[i0 + k] = B[j, (int)i1[j] + k - 1];
                }
                i0 = i0 + yLength[j];
            }
            return Sparse(I, J, V, m, n);
        }
        /// <summary>
        /// 重构稀疏矩阵
        /// </summary>
        /// <param name="i">输入数据1</param>
        /// <param name="j">输入数据2</param>
        /// <param name="v">输入数据3</param>
        /// <param name="m">输出矩阵的维度</param>
        /// <param name="n">输出矩阵的维度</param>
        /// <returns>重构的数据集</returns>
        internal static Matrix<double> Sparse(int[] i, int[] j, double[] v, int m, int n)
        {
            // All three arrays must have the same length, one triple per element.
            if ((i.Length != j.Length) || (i.Length != v.Length))
            {
                throw new Exception("输入三元组长度必须相等");
            }
            if (m < i.Max() || n < j.Max())
            {
                throw new Exception("输出矩阵最小维度为" + i.Max() + "×" + j.Max());
            }
            // Uses Math.NET sparse storage, so the many zero entries of a banded matrix are not
            // stored.
            var A = MathNet.Numerics.LinearAlgebra.CreateMatrix.Sparse<double>(m, n);
            for (int ii = 0; ii < i.Length; ii++)
            {
                // Triples that hit the same position are summed rather than overwritten.
                A[i[ii], j[ii]] = v[ii] + A[i[ii], j[ii]];
            }
            return A;
        }
        #endregion

        #region 原有方法
        /// <summary>
        /// 计算窗系数
        /// </summary>
        /// <param name="windowType">窗函数类型</param>
        /// <param name="width">窗函数长度</param>
        /// <param name="windowParam">额外参数θ，如Chebyshev窗的旁瓣衰减，Gaussian窗的标准差，Kaiser窗的beta值，Taylor窗的旁瓣衰减，Tukey窗的cosineFraction</param>
        /// <param name="symmetric">对称窗或周期窗</param>
        /// <param name="scaled">是否归一化，以矩形窗为参考</param>
        /// <returns>对应窗函数的系数</returns>
        public static double[] GetCoefficients(WindowType windowType, int width, double windowParam = double.NaN, bool symmetric = false, bool scaled = false)
        {
            // Widths of 0 or less throw, and width 1 returns [1] whatever the type or the
            // symmetric flag.
            if (width <= 0)
            {
                throw new Exception("系数长度必须是正整数");
            }
            if (width == 1)
            {
                return new double[] { 1 };
            }
            // A WindowType that no case matches keeps this zero-filled array.
            var result = new double[width];
            switch (windowType)
            {
                case WindowType.Bartlett:
                    result = Bartlett(width, symmetric);
                    break;
                case WindowType.BartlettHann:
                    result = BartlettHann(width, symmetric);
                    break;
                case WindowType.Blackman:
                    result = Blackman(width, symmetric);
                    break;
                case WindowType.BlackmanHarris:
                    result = BlackmanHarris(width, symmetric);
                    break;
                case WindowType.BlackmanNuttall:
                    result = BlackmanNuttall(width, symmetric);
                    break;
                case WindowType.Bohman:
                    result = Bohman(width, symmetric);
                    break;
                case WindowType.Chebyshev:
                    result = Chebyshev(width, windowParam, symmetric);
                    break;
                case WindowType.Cosine:
                    result = Cosine(width, symmetric);
                    break;
                case WindowType.ExactBlackman:
                    result = ExactBalckman(width, symmetric);
                    break;
                case WindowType.FlatTop:
                    result = FlatTop(width, symmetric);
                    break;
                case WindowType.FourTermB_Harris:
                    result = FourTermB_Harris(width, symmetric);
                    break;
                case WindowType.Gaussian:
                    result = Gaussian(width, windowParam, symmetric);
                    break;
                case WindowType.Hamming:
                    result = Hamming(width, symmetric);
                    break;
                case WindowType.Hanning:
                    result = Hann(width, symmetric);
                    break;
                case WindowType.Lanczos:
                    result = Lanczos(width, symmetric);
                    break;
                case WindowType.LowSideLobe:
                    result = LowSideLobe(width, symmetric);
                    break;
                case WindowType.Kaiser:
                    result = Kaiser(width, windowParam, symmetric);
                    break;
                case WindowType.Parzen:
                    result = Parzen(width, symmetric);
                    break;
                case WindowType.Rectangle:
                    // The rectangle ignores the symmetric flag because its periodic and symmetric
                    // forms are identical.
                    result = Generate.Repeat(width, 1.0);
                    break;
                case WindowType.SevenTerm_BHarris:
                    result = SevenTermB_Harris(width, symmetric);
                    break;
                case WindowType.Taylor:
                    // The Taylor window is always built with 4 sidelobes here; windowParam
                    // supplies only the sidelobe level.
                    result = Talyor(width, 4, windowParam, symmetric);
                    break;
                case WindowType.Triangle:
                    result = Triangle(width, symmetric);
                    break;
                case WindowType.Tukey:
                    result = Tukey(width, windowParam, symmetric);
                    break;
                case WindowType.Welch:
                    result = Welch(width, symmetric);
                    break;
            }
            if (scaled)
            {
                // Item1 is the coefficient mean, so dividing by it gives the window a mean of 1.
                // For example, periodic Hann [0, 0.5, 1, 0.5] has mean 0.5 and becomes [0, 1, 2,
                // 1].
                var coherentGain = WindowProperties(result).Item1;
                ArrayUtility.Divide(ref result, coherentGain);
            }

            return result;
        }
        /// <summary>
        /// 计算窗系数（同GetCoefficients，不归一化）
        /// </summary>
        public static double[] GetWindow(WindowType windowType, int width, double windowParam, bool symmetric)
        {
            return GetCoefficients(windowType, width, windowParam, symmetric);
        }
        /// <summary>
        /// 由阻带衰减（dB）计算凯泽窗的β（Kaiser经验公式）
        /// </summary>
        public static double Kaiser_beta(double attenuation)
        {
            // At 60 dB: 0.1102·(60 - 8.7) ≈ 5.653. At 30 dB: 0.5842·9^0.4 + 0.07886·9 ≈ 2.117. At
            // 21 dB or less the result is 0, and a zero β makes Kaiser return all ones.
            if (attenuation > 50)
            {
                return 0.1102 * (attenuation - 8.7);
            }
            if (attenuation > 21)
            {
                return 0.5842 * Math.Pow(attenuation - 21, 0.4) + 0.07886 * (attenuation - 21);
            }
            return 0;
        }
        /// <summary>
        /// 计算ENBW
        /// </summary>
        /// <param name="coeffs">窗系数</param>
        /// <param name="sampleRate">采样率</param>
        /// <returns></returns>
        public static double ENBW(double[] coeffs, double sampleRate = double.NaN)
        {
            // (rms/mean)² equals N·Σw²/(Σw)², a bandwidth in bins. A rectangle gives 1; with
            // sampleRate 1000 and 100 coefficients that becomes 10 Hz.
            var result = Math.Pow(coeffs.RootMeanSquare() / coeffs.Mean(), 2);
            if (!double.IsNaN(sampleRate))
            {
                result = result * sampleRate / coeffs.Length;
            }
            return result;
        }
        /// <summary>
        /// 指定窗将输入信号进行归一化
        /// </summary>
        /// <param name="x">输入信号</param>
        /// <param name="windowType">窗函数类型</param>
        /// <param name="windowParam">额外参数θ，如Chebyshev窗的旁瓣衰减，Gaussian窗的标准差，Kaiser窗的beta值，Taylor窗的旁瓣衰减，Tukey窗的cosineFraction</param>
        /// <returns>加窗后的一维信号</returns>
        public static double[] ScaledWindow(double[] x, WindowType windowType, double windowParam = double.NaN)
        {
            // A null input is passed back as null, and an empty input gives an empty array,
            // without building a window.
            if (x == null)
            {
                return null;
            }
            if (x.Length == 0)
            {
                return new double[0];
            }
            // The window is periodic and mean-normalised, so a tone's spectral peak keeps the
            // height it would have under a rectangular window.
            var window = GetCoefficients(windowType, x.Length, windowParam, false, true);
            return x.Multiply(window);
        }
        /// <summary>
        /// 指定窗将输入信号进行归一化
        /// </summary>
        /// <param name="x">输入信号</param>
        /// <param name="windowType">窗函数类型</param>
        /// <param name="windowParam">额外参数θ，如Chebyshev窗的旁瓣衰减，Gaussian窗的标准差，Kaiser窗的beta值，Taylor窗的旁瓣衰减，Tukey窗的cosineFraction</param>
        /// <returns>加窗后的二维信号</returns>
        public static double[,] ScaledWindow(double[,] x, WindowType windowType, double windowParam = double.NaN)
        {
            // Same null and empty handling as the one-dimensional overload; an empty input gives a
            // 0×0 array.
            if (x == null)
            {
                return null;
            }
            if (x.Length == 0)
            {
                return new double[0, 0];
            }
            // Each column is one signal, so the window is as long as a column.
            var window = GetCoefficients(windowType, x.GetLength(0), windowParam, false, true);
            return x.Multiply(window, Direction.Column);
        }

        /// <summary>
        /// 构造Bartlett窗（等价于Matlab函数bartlett）
        /// </summary>
        /// <param name="width">窗系数个数</param>
        /// <param name="symmetric">对称窗或周期窗</param>
        /// <returns>窗系数</returns>
        public static double[] Bartlett(int width, bool symmetric = false)
        {
            if (width <= 0)
            {
                throw new Exception("系数长度必须是正整数");
            }
            if (width == 1)
            {
                return new double[] { 1 };
            }
            // A periodic window of width N is the symmetric window of width N+1 without its last
            // sample. Width 4, for example, builds 5 points and keeps the first 4.
            if (!symmetric)
            {
                width = width + 1;
            }
            var result = MathNet.Numerics.Window.Bartlett(width);
            if (!symmetric)
            {
                return result.SubArray(0, result.Length - 1);
            }
            return result;
        }
        /// <summary>
        /// 构造BartlettHann窗（等价于Matlab函数barthannwin）
        /// </summary>
        /// <param name="width">窗系数个数</param>
        /// <param name="symmetric">对称窗或周期窗</param>
        /// <returns>窗系数</returns>
        public static double[] BartlettHann(int width, bool symmetric = false)
        {
            if (width <= 0)
            {
                throw new Exception("系数长度必须是正整数");
            }
            if (width == 1)
            {
                return new double[] { 1 };
            }
            // Same periodic construction as Bartlett: build one sample longer, then drop the last.
            if (!symmetric)
            {
                width = width + 1;
            }
            var result = MathNet.Numerics.Window.BartlettHann(width);
            if (!symmetric)
            {
                return result.SubArray(0, result.Length - 1);
            }
            return result;
        }
        /// <summary>
        /// 构造切比雪夫窗（等价于Matlab函数chebwin）
        /// </summary>
        /// <param name="width">窗系数个数</param>
        /// <param name="sidelobeRatio">旁瓣衰减，默认60dB</param>
        /// <param name="symmetric">对称窗或周期窗</param>
        /// <returns>窗系数</returns>
        public static double[] Chebyshev(int width, double sidelobeRatio = 60.0, bool symmetric = false)
        {
            if (width <= 0)
            {
                throw new Exception("系数长度必须是正整数");
            }
            // A NaN sidelobe level, which GetCoefficients passes by default, becomes 60 dB.
            if (double.IsNaN(sidelobeRatio)) { sidelobeRatio = 60; }
            if (width == 1)
            {
                return new double[] { 1 };
            }
            // After this step m equals the requested width, and the transform works on width
            // samples.
            if (!symmetric)
            {
                width++;
            }
            var m = width - 1;
            // t0 is chosen so that the degree-m Chebyshev polynomial equals 10^(R/20) at t0. At 60
            // dB that value is 1000, which sets the sidelobe-to-peak ratio.
            var t0 = MathNet.Numerics.Trig.Cosh(1.0 / m * MathNet.Numerics.Trig.Acosh(Math.Pow(10, Math.Abs(sidelobeRatio) / 20)));
            var k = Generate.LinearRange(0, m);
            var x0 = new double[k.Length];
            for (int i = 0; i < x0.Length; i++)
            {
                // The frequency samples run from t0 at k = 0 down through t0·cos(πk/width).
                x0[i] = t0 * Math.Cos(Math.PI * k[i] / width);
            }
            var x = new double[x0.Length];
            for (int i = 0; i < x.Length; i++)
            {
                // The polynomial is evaluated in its cosh form outside [-1, 1] and in its cos form
                // inside, so neither acosh nor acos gets an out-of-range argument.
                if (x0[i] > 1)
                {
                    x[i] = Math.Cosh(m * MathNet.Numerics.Trig.Acosh(x0[i]));
                }
                else if (x0[i] < -1)
                {
                    // For x < -1 the code uses T_m(x) = (-1)^m·T_m(-x). The factor is +1 for odd
                    // width (even m) and -1 for even width.
                    x[i] = (2 * Convert.ToDouble(width % 2) - 1) * MathNet.Numerics.Trig.Cosh(m * MathNet.Numerics.Trig.Acosh(-x0[i]));
                }
                else
                {
                    x[i] = Math.Cos(m * Math.Acos(x0[i]));
                }
            }

            double[] result;
            if (width % 2 == 1)
            {
                var temp = Fourier.Forward(x, double.NaN);
                int n2 = (width + 1) / 2;
                result = temp.ComplexToReal().SubArray(0, n2);
                // For odd width the first (width+1)/2 values are mirrored around index 0. Width 5
                // gives [r2, r1, r0, r1, r2].
                result = result.SubArray(1, n2 - 1).Reverse().BuildArray(result);
            }
            else
            {
                var temporal = new Complex[x.Length];
                for (int i = 0; i < x.Length; i++)
                {
                    // For even width, multiplying by exp(iπk/width) applies a half-sample phase
                    // shift before the transform.
                    temporal[i] = x[i] * Complex.Exp(Complex.ImaginaryOne * Math.PI / width * k[i]);
                }
                Fourier.Forward(ref temporal);
                int n2 = width / 2 + 1;
                result = temporal.ComplexToReal();
                // Values 1 to width/2 are mirrored. Width 6 gives [r3, r2, r1, r1, r2, r3].
                result = result.SubArray(1, n2 - 1).Reverse().BuildArray(result.SubArray(1, n2 - 1));
            }
            // Dividing by the maximum puts the peak coefficient at exactly 1.
            ArrayUtility.Divide(ref result, result.Max());
            if (!symmetric)
            {
                return result.SubArray(0, result.Length - 1);
            }
            return result;
        }
        /// <summary>
        /// 构造Cosine窗（等价于Matlab函数cosine）
        /// </summary>
        /// <param name="width">窗系数个数</param>
        /// <param name="symmetric">对称窗或周期窗</param>
        /// <returns>窗系数</returns>
        public static double[] Cosine(int width, bool symmetric = false)
        {
            if (width <= 0)
            {
                throw new Exception("系数长度必须是正整数");
            }
            if (width == 1)
            {
                return new double[] { 1 };
            }
            // Both forms come directly from Math.NET, which provides separate symmetric and
            // periodic cosine windows.
            if (symmetric)
            {
                return MathNet.Numerics.Window.Cosine(width);
            }
            return MathNet.Numerics.Window.CosinePeriodic(width);
        }

        /// <summary>
        /// 构造Blackman窗（等价于Matlab函数blackman）
        /// </summary>
        /// <param name="width">窗系数个数</param>
        /// <param name="symmetric">对称窗或周期窗</param>
        /// <returns>窗系数</returns>
        public static double[] Blackman(int width, bool symmetric = false)
        {
            (var n, var result, var endFlag) = CheckOrder(width);
            // CheckOrder returns an empty array for widths of 0 or less and [1] for width 1, so
            // these wrappers do not throw on bad widths.
            if (endFlag) { return result; }

            return GenCosWin(WindowType.Blackman, n, symmetric);
        }
        /// <summary>
        /// 构造BohmanWin窗（等价于Matlab函数bohmanwin）
        /// </summary>
        /// <param name="width">窗系数个数</param>
        /// <param name="symmetric">对称窗或周期窗</param>
        /// <returns>窗系数</returns>
        public static double[] Bohman(int width, bool symmetric = false)
        {
            if (width <= 0)
            {
                throw new Exception("系数长度必须是正整数");
            }
            if (width == 1)
            {
                return new double[] { 1 };
            }
            var result = new double[width];
            // Samples are spaced evenly on [-1, 1] by magnitude. Both ends stay 0, which is also
            // the formula's value at |x| = 1.
            if (symmetric)
            {
                var bohmanCoeff = Generate.LinearSpaced(width, -1, 1).Absolute();
                for (int i = 1; i < width - 1; i++)
                {
                    result[i] = (1 - bohmanCoeff[i]) * Math.Cos(Math.PI * bohmanCoeff[i]) + Math.Sin(Math.PI * bohmanCoeff[i]) / Math.PI;
                }
            }
            else
            {
                // The periodic form measures distance from width/2, so index 0 is 0 and the centre
                // is 1. Width 4 gives about [0, 0.318, 1, 0.318].
                for (int i = 0; i < width; i++)
                {
                    var x0 = Math.Abs(i - width / 2.0) / (width / 2.0);
                    result[i] = (1 - x0) * Math.Cos(Math.PI * x0) + Math.Sin(Math.PI * x0) / Math.PI;
                }
            }
            return result;
        }
        /// <summary>
        /// 构造高斯窗（等价于Matlab函数gaussWin）
        /// </summary>
        /// <param name="width">窗系数个数</param>
        /// <param name="sigma">标准差，默认为0.2，一定处于(0,0.5]区间</param>
        /// <param name="symmetric">对称窗或周期窗</param>
        /// <returns>窗系数</returns>
        public static double[] Gaussian(int width, double sigma = 0.2, bool symmetric = false)
        {
            // A NaN sigma passes this test because comparisons with NaN are false. The next line
            // then replaces it with 0.2.
            if (sigma <= 0)
            {
                throw new Exception("标准差必须为正数");
            }
            if (double.IsNaN(sigma)) { sigma = 0.2; }
            if (width <= 0)
            {
                throw new Exception("系数长度必须是正整数");
            }
            if (width == 1)
            {
                return new double[] { 1 };
            }
            if (!symmetric)
            {
                width = width + 1;
            }
            var result = new double[width];
            // m is the centre index, a half-integer for even widths, so the curve peaks at 1 only
            // when the width is odd.
            var m = (width - 1) / 2.0;
            for (int i = 0; i < width; i++)
            {
                // The standard deviation is sigma times the width in samples. Width 5 with sigma
                // 0.2 gives 1 sample, so the end values are e^-2 ≈ 0.135.
                result[i] = Math.Exp(-Math.Pow(i - m, 2) / (2 * Math.Pow(width * sigma, 2)));
            }
            if (!symmetric)
            {
                return result.SubArray(0, result.Length - 1);
            }
            return result;
        }
        /// <summary>
        /// 构造BlackmanHarris窗（等价于Matlab函数blackmanHarris）
        /// </summary>
        /// <param name="width">窗系数个数</param>
        /// <param name="symmetric">对称窗或周期窗</param>
        /// <returns>窗系数</returns>
        public static double[] BlackmanHarris(int width, bool symmetric = false)
        {
            (var n, var result, var endFlag) = CheckOrder(width);
            if (endFlag) { return result; }

            return GenCosWin(WindowType.BlackmanHarris, n, symmetric);
        }
        /// <summary>
        /// 构造BlackmanNuttall窗（等价于Matlab函数nuttallwin）
        /// </summary>
        /// <param name="width">窗系数个数</param>
        /// <param name="symmetric">对称窗或周期窗</param>
        /// <returns>窗系数</returns>
        public static double[] BlackmanNuttall(int width, bool symmetric = false)
        {
            (var n, var result, var endFlag) = CheckOrder(width);
            if (endFlag) { return result; }

            return GenCosWin(WindowType.BlackmanNuttall, n, symmetric);
        }
        /// <summary>
        /// 构造ExactBalckman窗（等价于Matlab函数exactBlackman）
        /// </summary>
        /// <param name="width">窗系数个数</param>
        /// <param name="symmetric">对称窗或周期窗</param>
        /// <returns>窗系数</returns>
        public static double[] ExactBalckman(int width, bool symmetric = false)
        {
            (var n, var result, var endFlag) = CheckOrder(width);
            if (endFlag) { return result; }

            return GenCosWin(WindowType.ExactBlackman, n, symmetric);
        }
        /// <summary>
        /// 构造FlatTop窗（等价于Matlab函数flatTopWin）
        /// </summary>
        /// <param name="width">窗系数个数</param>
        /// <param name="symmetric">对称窗或周期窗</param>
        /// <returns>窗系数</returns>
        public static double[] FlatTop(int width, bool symmetric = false)
        {
            (var n, var result, var endFlag) = CheckOrder(width);
            if (endFlag) { return result; }

            return GenCosWin(WindowType.FlatTop, n, symmetric);
        }
        /// <summary>
        /// 构造FourTermB_Harris窗（等价于Matlab函数FourTermBhWin）
        /// </summary>
        /// <param name="width">窗系数个数</param>
        /// <param name="symmetric">对称窗或周期窗</param>
        /// <returns>窗系数</returns>
        public static double[] FourTermB_Harris(int width, bool symmetric = false)
        {
            (var n, var result, var endFlag) = CheckOrder(width);
            if (endFlag) { return result; }

            return GenCosWin(WindowType.FourTermB_Harris, n, symmetric);
        }
        /// <summary>
        /// 构造Hamming窗（等价于Matlab函数hamming）
        /// </summary>
        /// <param name="width">窗系数个数</param>
        /// <param name="symmetric">对称窗或周期窗</param>
        /// <returns>窗系数</returns>
        public static double[] Hamming(int width, bool symmetric = false)
        {
            (var n, var result, var endFlag) = CheckOrder(width);
            if (endFlag) { return result; }

            return GenCosWin(WindowType.Hamming, n, symmetric);
        }
        /// <summary>
        /// 构造LowSideLobeWin窗（等价于Matlab函数lowSideLobeWin）
        /// </summary>
        /// <param name="width">窗系数个数</param>
        /// <param name="symmetric">对称窗或周期窗</param>
        /// <returns>窗系数</returns>
        public static double[] LowSideLobe(int width, bool symmetric = false)
        {
            (var n, var result, var endFlag) = CheckOrder(width);
            if (endFlag) { return result; }

            return GenCosWin(WindowType.LowSideLobe, n, symmetric);
        }
        /// <summary>
        /// 构造SevenTermB_Harris窗（等价于Matlab函数sevenTermBhWin）
        /// </summary>
        /// <param name="width">窗系数个数</param>
        /// <param name="symmetric">对称窗或周期窗</param>
        /// <returns>窗系数</returns>
        public static double[] SevenTermB_Harris(int width, bool symmetric = false)
        {
            (var n, var result, var endFlag) = CheckOrder(width);
            if (endFlag) { return result; }

            return GenCosWin(WindowType.SevenTerm_BHarris, n, symmetric);
        }
        /// <summary>
        /// 构造Hann窗（等价于Matlab函数hann）
        /// </summary>
        /// <param name="width">窗系数个数</param>
        /// <param name="symmetric">对称窗或周期窗</param>
        /// <returns>窗系数</returns>
        public static double[] Hann(int width, bool symmetric = false)
        {
            (var n, var result, var endFlag) = CheckOrder(width);
            if (endFlag) { return result; }

            return GenCosWin(WindowType.Hanning, n, symmetric);
        }
        /// <summary>
        /// 构造凯泽窗（等价于Matlab函数kaiser）
        /// </summary>
        /// <param name="width">窗系数个数</param>
        /// <param name="beta">β控制主瓣和而旁瓣，默认为0.5</param>
        /// <param name="symmetric">对称窗或周期窗</param>
        /// <returns>窗系数</returns>
        public static double[] Kaiser(int width, double beta = 0.5, bool symmetric = false)
        {
            if (double.IsNaN(beta)) { beta = 0.5; }
            if (width <= 0)
            {
                throw new Exception("系数长度必须是正整数");
            }
            if (width == 1)
            {
                return new double[] { 1 };
            }
            // The periodic Kaiser window is the symmetric one of width+1 with its last sample
            // dropped.
            if (!symmetric)
            {
                width = width + 1;
            }
            var n = Generate.LinearRange(0, width - 1);
            var alpha = (width - 1) / 2.0;
            if (double.IsNaN(beta)) { beta = 0.5; }
            // The centre is I0(β)/I0(β) = 1, and both ends are 1/I0(β); β = 0.5 gives about 0.940
            // at the ends. β = 0 gives all ones.
            var result = n.Select(num => SpecialFunctions.BesselI0(beta * Math.Sqrt(1 - Math.Pow((num - alpha) / alpha, 2))) / SpecialFunctions.BesselI0(beta)).ToArray();
            if (!symmetric)
            {
                return result.SubArray(0, result.Length - 1);
            }
            return result;
        }
        /// <summary>
        /// 构造Lanczos窗
        /// </summary>
        /// <param name="width">窗系数个数</param>
        /// <param name="symmetric">对称窗或周期窗，不支持参数时，使用对称窗</param>
        /// <returns>窗系数</returns>
        public static double[] Lanczos(int width, bool symmetric = false)
        {
            if (width <= 0)
            {
                throw new Exception("系数长度必须是正整数");
            }
            if (width == 1)
            {
                return new double[] { 1 };
            }
            // Both forms come directly from Math.NET's symmetric and periodic Lanczos windows.
            if (symmetric)
            {
                return MathNet.Numerics.Window.Lanczos(width);
            }
            return MathNet.Numerics.Window.LanczosPeriodic(width);
        }
        /// <summary>
        /// 构造Parzen窗（等价于Matlab函数parzenwin）
        /// </summary>
        /// <param name="width">窗系数个数</param>
        /// <param name="symmetric">对称窗或周期窗</param>
        /// <returns>窗系数</returns>
        public static double[] Parzen(int width, bool symmetric = false)
        {
            if (width <= 0)
            {
                throw new Exception("系数长度必须是正整数");
            }
            if (width == 1)
            {
                return new double[] { 1 };
            }
            var result = new double[width];
            if (symmetric)
            {
                // Sample positions are centred on zero. n1 takes the outer left samples and n2 the
                // central ones within a quarter of the span.
                var n0 = Generate.LinearRange(-(width - 1) / 2.0, 1, (width - 1) / 2.0);
                var n1 = n0.Where(num => num < -(width - 1) / 4.0).ToArray();
                var n2 = n0.Where(num => Math.Abs(num) <= (width - 1) / 4.0).ToArray();
                var temp1 = n1.Select(num => 2 * Math.Pow(1 - Math.Abs(num) / (width / 2.0), 3)).ToArray();
                var temp2 = n2.Select(num => 1 - 6 * Math.Pow(Math.Abs(num) / (width / 2.0), 2) + 6 * Math.Pow(Math.Abs(num) / (width / 2.0), 3)).ToArray();
                // The window is the outer left values, then the central values, then the outer
                // values mirrored. Width 5 gives [0.016, 0.424, 1, 0.424, 0.016].
                result = temp1.BuildArray(temp2).BuildArray(temp1.Reverse());
            }
            else
            {
                for (int i = 0; i < width; i++)
                {
                    // temp is the distance from width/2, scaled so the centre is 0 and index 0 is
                    // 1.
                    var temp = Math.Abs(i - width / 2.0) / (width / 2.0);
                    if (Math.Abs(i - width / 2.0) >= 0 && Math.Abs(i - width / 2.0) <= width / 4.0)
                    {
                        result[i] = 1 - 6 * Math.Pow(temp, 2) + 6 * Math.Pow(temp, 3);
                    }
                    else if (Math.Abs(i - width / 2.0) > width / 4.0 || Math.Abs(i - width / 2.0) <= width / 2.0)
                    {
                        result[i] = 2 * Math.Pow(1 - temp, 3);
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// 构造Taylor窗（等价于Matlab函数taylorwin）
        /// </summary>
        /// <param name="width">窗系数个数</param>
        /// <param name="nbar">旁瓣数量，默认为4</param>
        /// <param name="sidelobe">旁瓣衰减，默认30dB</param>
        /// <param name="symmetric">对称窗或周期窗，不支持参数时，使用对称窗</param>
        /// <returns>窗系数</returns>
        public static double[] Talyor(int width, int nbar = 4, double sidelobe = 30,bool symmetric = false)
        {
            if (width <= 0)
            {
                throw new Exception("系数长度必须是正整数");
            }
            // nbar must be at least 1. With nbar = 1 the cosine sum is empty and the window is all
            // ones.
            if (nbar <= 0)
            {
                throw new Exception("旁瓣数量必须是正整数");
            }
            if (double.IsNaN(sidelobe)) { sidelobe = 30; }
            if (sidelobe <= 0)
            {
                throw new Exception("旁瓣衰减必须是正数");
            }
            if (width == 1)
            {
                return new double[] { 1 };
            }
            // The periodic form adds a sample here and drops it at the end, like the other
            // builders.
            if (!symmetric)
            {
                width++;
            }
            var window = Generate.Repeat(width, 1.0);
            // A is acosh(10^(dB/20))/π, so a 30 dB level uses acosh of about 31.6.
            var A = MathNet.Numerics.Trig.Acosh(Math.Pow(10, sidelobe / 20)) / Math.PI;
            // sp2 stretches the zero positions so that the first nbar-1 sidelobes sit near the
            // requested level.
            var sp2 = nbar * nbar / (A * A + Math.Pow(nbar - 0.5, 2));
            var FM = new double[nbar - 1];
            var cosineSum = new double[width];
            // xl are sample centres in window lengths. Width 4 gives -0.375, -0.125, 0.125, 0.375.
            var xl = Generate.LinearRange(0, width - 1).Select(num => (num - 0.5 * width + 0.5) / width).ToArray();
            for (int m = 1; m <= nbar - 1; m++)
            {
                FM[m - 1] = CalculateFM(m, sp2, A, nbar);
                for (int i = 0; i < cosineSum.Length; i++)
                {
                    cosineSum[i] += FM[m - 1] * Math.Cos(2 * Math.PI * m * xl[i]);
                }
            }
            for (int i = 0; i < window.Length; i++)
            {
                // The window is 1 plus twice the cosine sum, so each weight FM appears once for
                // each side of the spectrum.
                window[i] += 2 * cosineSum[i];
            }
            if (!symmetric)
            {
                return window.SubArray(0, window.Length - 1);
            }
            return window;
        }
        /// <summary>
        /// Returns the m-th cosine weight of the Taylor window from a product over the shifted
        /// zeros divided by a product over the other integers.
        /// </summary>
        internal static double CalculateFM(int m, double sp2, double A, int nbar)
        {
            var i1 = Generate.LinearRange(1, nbar - 1);
            // i2 skips m itself, so the denominator never contains the factor 1 - m²/m² = 0.
            var i2 = Generate.LinearRange(1, 1, m - 1).BuildArray(Generate.LinearRange(m + 1, 1, nbar - 1));
            var temp1 = new double[i1.Length];
            for (int i = 0; i < temp1.Length; i++)
            {
                temp1[i] = 1 - m * m / sp2 / (A * A + Math.Pow(i1[i] - 0.5, 2));
            }
            var temp2 = new double[i2.Length];
            for (int i = 0; i < temp2.Length; i++)
            {
                temp2[i] = 1 - m * m / (i2[i] * i2[i]);
            }
            // The sign alternates with m, so m = 1 is positive and m = 2 is negative.
            return Math.Pow(-1, m + 1) * temp1.Product() / (2 * temp2.Product());
        }
        /// <summary>
        /// 构造Triangle窗（等价于Matlab函数triang）
        /// </summary>
        /// <param name="width">窗系数个数</param>
        /// <param name="symmetric">对称窗或周期窗</param>
        /// <returns>窗系数</returns>
        public static double[] Triangle(int width, bool symmetric = false)
        {
            if (width <= 0)
            {
                throw new Exception("系数长度必须是正整数");
            }
            if (width == 1)
            {
                return new double[] { 1 };
            }
            // Same periodic construction as Bartlett, built on Math.NET's triangular window.
            if (!symmetric)
            {
                width = width + 1;
            }
            var result = MathNet.Numerics.Window.Triangular(width);
            if (!symmetric)
            {
                return result.SubArray(0, result.Length - 1);
            }
            return result;
        }
        /// <summary>
        /// 构造Tukey窗（等价于Matlab函数tukeywin）
        /// </summary>
        /// <param name="width">窗系数个数</param>
        /// <param name="cosineFraction">锥形分量的比例，默认为0.5</param>
        /// <param name="symmetric">对称窗或周期窗</param>
        /// <returns>窗系数</returns>
        public static double[] Tukey(int width, double cosineFraction = 0.5, bool symmetric = false)
        {
            // A NaN fraction becomes 0.5 before the width checks, so GetCoefficients' default
            // still yields a window.
            if (double.IsNaN(cosineFraction)) { cosineFraction = 0.5; }
            if (width <= 0)
            {
                throw new Exception("系数长度必须是正整数");
            }
            if (width == 1)
            {
                return new double[] { 1 };
            }
            if (!symmetric)
            {
                width = width + 1;
            }
            if (double.IsNaN(cosineFraction)) { cosineFraction = 0.5; }
            var result = MathNet.Numerics.Window.Tukey(width, cosineFraction);
            if (!symmetric)
            {
                return result.SubArray(0, result.Length - 1);
            }
            return result;
        }
        /// <summary>
        /// 构造Welch窗（等价于Matlab函数welchwin）
        /// </summary>
        /// <param name="width">窗系数个数</param>
        /// <param name="symmetric">对称窗或周期窗</param>
        /// <returns>窗系数</returns>
        public static double[] Welch(int width, bool symmetric = false)
        {
            if (width <= 0)
            {
                throw new Exception("系数长度必须是正整数");
            }
            if (width == 1)
            {
                return new double[] { 1 };
            }
            var result = new double[width];
            if (symmetric)
            {
                // The symmetric form uses width-1 as the span. Its last coefficient stays 0,
                // matching the formula's value at the span end. Width 5 gives [0, 0.75, 1, 0.75,
                // 0].
                width--;
                for (int i = 0; i < width; i++)
                {
                    result[i] = 1 - Math.Pow((i - width / 2.0) / (width / 2.0), 2);
                }
            }
            else
            {
                // The periodic form uses the full width, so index 0 is 0 and index width/2 is 1.
                // Width 4 gives [0, 0.75, 1, 0.75].
                for (int i = 0; i < width; i++)
                {
                    result[i] = 1 - Math.Pow((i - width / 2.0) / (width / 2.0), 2);
                }
            }
            return result;
        }

        /// <summary>
        /// 　各种窗的CoherentGain，EquivalentNoiseBandwidth（等价于Matlab函数enbw）
        /// </summary>
        /// <param name="windowType">窗类型</param>
        /// <param name="width">窗函数长度</param>
        /// <param name="windowParam">额外参数θ，如Chebyshev窗的旁瓣衰减，Gaussian窗的标准差，Kaiser窗的beta值，Taylor窗的旁瓣衰减，Tukey窗的cosineFraction</param>
        /// <returns>窗相关性能指标</returns>
        public static (double, double, double, double) WindowProperties(WindowType windowType, int width = 1000, double windowParam = double.NaN)
        {
            // Returns (coherent gain, equivalent noise bandwidth in bins, NENPG_flat, NENPG_peak).
            // For the table types these values ignore width and windowParam.
            double coherentGain, equivalentNoiseBandwidth;
            // Both NENPG values stay 1 for any type whose branch does not set them.
            double NENPG_flat = 1.0, NENPG_peak = 1.0;

            //具体数据源自<<Spectral Windows for Harmonic Analysis and Condition Monitoring of Power System（Issue D2-303,Paris,2004）>>
            //和<<面向功率测量的FFT算法研究(2009,变量定义参考论文P17)>>
            if (windowType == WindowType.Rectangle)
            {
                coherentGain = equivalentNoiseBandwidth = 1;
                NENPG_flat = 0.8859;
                NENPG_peak = 1.21;
            }
            else if (windowType == WindowType.Hanning)
            {
                coherentGain = 0.5;
                equivalentNoiseBandwidth = 1.5;
                NENPG_flat = 1.4406;
                NENPG_peak = 2.0;
            }
            else if (windowType == WindowType.Hamming)
            {
                coherentGain = 0.54;
                equivalentNoiseBandwidth = 1.362826;
                NENPG_flat = 1.303;
                NENPG_peak = 1.82;
            }
            else if (windowType == WindowType.BlackmanHarris)
            {
                coherentGain = 0.42323;
                equivalentNoiseBandwidth = 1.708538;
                NENPG_flat = 1.6235;
                NENPG_peak = 2.27;
            }
            else if (windowType == WindowType.ExactBlackman)
            {
                coherentGain = 0.42659071367;
                equivalentNoiseBandwidth = 1.693699;
                NENPG_flat = 1.6087;
                NENPG_peak = 2.25;
            }
            else if (windowType == WindowType.Blackman)
            {
                coherentGain = 0.42;
                equivalentNoiseBandwidth = 1.726757;
                NENPG_flat = 1.6437;
                NENPG_peak = 2.3;
            }
            else if (windowType == WindowType.FlatTop)
            {
                coherentGain = 0.215578948;
                equivalentNoiseBandwidth = 3.770246506303;
                NENPG_flat = 3.7247;
                NENPG_peak = 4.58;
            }
            else if (windowType == WindowType.FourTermB_Harris)
            {
                coherentGain = 0.35875;
                equivalentNoiseBandwidth = 2.004353;
                NENPG_flat = 1.8994;
                NENPG_peak = 2.67;
            }
            else if (windowType == WindowType.SevenTerm_BHarris)
            {
                coherentGain = 0.27105140069342415;
                equivalentNoiseBandwidth = 2.631905;
                NENPG_flat = 2.4841;
                NENPG_peak = 3.5;
            }
            else if (windowType == WindowType.Lanczos)
            {
                coherentGain = 0.5894898722027494;
                equivalentNoiseBandwidth = 1.2990326988348728;
            }
            else if (windowType == WindowType.LowSideLobe)
            {
                coherentGain = 0.323215218;
                equivalentNoiseBandwidth = 2.215350782519;
                NENPG_flat = 2.0949;
                NENPG_peak = 2.95;
            }
            else if (windowType == WindowType.BlackmanNuttall)
            {
                coherentGain = 0.3635819;
                equivalentNoiseBandwidth = 1.9761117;
                NENPG_flat = 1.87;
                NENPG_peak = 2.63;
            }
            else if (windowType == WindowType.Triangle)
            {
                coherentGain = 0.5;
                equivalentNoiseBandwidth = 1.33333333;
                NENPG_flat = 1.28;
                NENPG_peak = 1.77;
            }
            else if (windowType == WindowType.Bartlett)
            {
                coherentGain = 0.5;
                equivalentNoiseBandwidth = 1.33333333;
            }
            else if (windowType == WindowType.BartlettHann)
            {
                coherentGain = 0.5;
                equivalentNoiseBandwidth = 1.45584788;
                NENPG_flat = 1.4;
                NENPG_peak = 1.94;
            }
            else if (windowType == WindowType.Bohman)
            {
                coherentGain = 0.4052847345693;
                equivalentNoiseBandwidth = 1.785740875439;
                NENPG_flat = 1.7;
                NENPG_peak = 2.38;
            }
            else if (windowType == WindowType.Cosine)
            {
                coherentGain = 0.6366134061174871;
                equivalentNoiseBandwidth = 1.2337128874680192;
            }
            else if (windowType == WindowType.Parzen)
            {
                coherentGain = 0.375;
                equivalentNoiseBandwidth = 1.91746031746;
                NENPG_flat = 1.82;
                NENPG_peak = 2.55;
            }
            else if (windowType == WindowType.Welch)
            {
                coherentGain = 0.666666667;
                equivalentNoiseBandwidth = 1.2;
                NENPG_flat = 1.16;
                NENPG_peak = 1.59;
            }
            else
            {
                // Parameterised types have no fixed row, so their figures are measured from a
                // generated periodic window of the given width.
                var coeffs = new double[] { 1 };
                if (windowType == WindowType.Kaiser)
                {
                    coeffs = Kaiser(width, windowParam);
                    coherentGain = coeffs.Sum() / coeffs.Length;
                    // ENBW is N·Σw²/(Σw)². Periodic Hann [0, 0.5, 1, 0.5] gives 1.5/(0.25·4) =
                    // 1.5.
                    equivalentNoiseBandwidth = coeffs.Power(2).Sum() / (coherentGain * coherentGain * coeffs.Length);
                    NENPG_flat = 0.8859;
                    NENPG_peak = 1.21;
                }
                else if (windowType == WindowType.Chebyshev)
                {
                    coeffs = Chebyshev(width, windowParam);
                    coherentGain = coeffs.Sum() / coeffs.Length;
                    equivalentNoiseBandwidth = coeffs.Power(2).Sum() / (coherentGain * coherentGain * coeffs.Length);
                    NENPG_flat = 1.45;
                    NENPG_peak = 2.02;
                }
                else if (windowType == WindowType.Gaussian)
                {
                    coeffs = Gaussian(width, windowParam);
                    coherentGain = coeffs.Sum() / coeffs.Length;
                    equivalentNoiseBandwidth = coeffs.Power(2).Sum() / (coherentGain * coherentGain * coeffs.Length);
                    NENPG_flat = 1.6524;
                    NENPG_peak = 2.31016;
                }
                else if (windowType == WindowType.Taylor)
                {
                    coeffs = Talyor(width, 4, windowParam);
                    coherentGain = coeffs.Sum() / coeffs.Length;
                    equivalentNoiseBandwidth = coeffs.Power(2).Sum() / (coherentGain * coherentGain * coeffs.Length);
                }
                else if (windowType == WindowType.Tukey)
                {
                    coeffs = Tukey(width, windowParam);
                    coherentGain = coeffs.Sum() / coeffs.Length;
                    equivalentNoiseBandwidth = coeffs.Power(2).Sum() / (coherentGain * coherentGain * coeffs.Length);
                }
                else
                {
                    // Any other type is reported like a rectangle, with gain and bandwidth 1.
                    coherentGain = equivalentNoiseBandwidth = 1.0;
                }

            }
            return (coherentGain, equivalentNoiseBandwidth, NENPG_flat, NENPG_peak);
        }
        /// <summary>
        /// 计算相干增益和等效噪声带宽
        /// </summary>
        /// <param name="coeffs">窗系数</param>
        /// <returns>相干增益和等效噪声带宽</returns>
        public static (double, double) WindowProperties(double[] coeffs)
        {
            // The mean is the coherent gain that GetCoefficients divides by when scaling.
            var coherentGain = coeffs.Sum() / coeffs.Length;
            var equivalentNoiseBandwidth = coeffs.Power(2).Sum() / (coherentGain * coherentGain * coeffs.Length);
            return (coherentGain, equivalentNoiseBandwidth);
        }
        #endregion

        #region 窗函数
        /// <summary>
        /// 使用对称窗对输入信号加窗
        /// </summary>
        /// <param name="x">输入信号</param>
        /// <param name="windowType">窗函数类型</param>
        /// <param name="windowParam">额外参数θ，如Chebyshev窗的旁瓣衰减，Gaussian窗的标准差，Kaiser窗的beta值，Taylor窗的旁瓣衰减，Tukey窗的cosineFraction</param>
        /// <returns>加窗后的一维信号</returns>
        public static double[] SymmetricWindow(double[] x, WindowType windowType, double windowParam = double.NaN)
        {
            if (x == null)
            {
                return null;
            }
            if (x.Length == 0)
            {
                return new double[0];
            }
            // This symmetric window is unscaled, unlike ScaledWindow, so the mean of the signal
            // changes by the window's coherent gain.
            var window = GetCoefficients(windowType, x.Length, windowParam, true);
            return x.Multiply(window);
        }
        /// <summary>
        /// A periodic window of width n is the (n+1)-point symmetric window without its last
        /// sample. SymWindow's startIdx of 1 removes that sample while mirroring.
        /// </summary>
        internal static double[] GenCosWin(WindowType windowType, int n, bool symmetric)
        {
            if (symmetric)
            {
                return SymWindow(n, windowType, 0);
            }
            else
            {
                return SymWindow(n + 1, windowType, 1);
            }
        }
        /// <summary>
        /// Computes only the first half with CalWindow and mirrors it. The mirror leaves out
        /// startIdx samples from the far end, plus the centre sample when n is odd.
        /// </summary>
        internal static double[] SymWindow(int n, WindowType windowType, int startIdx)
        {
            // midIdx is the half length, counting the centre sample for odd n. For example, n = 4
            // gives 2 and n = 5 gives 3.
            var midIdx = n % 2 == 0 ? (n / 2) : ((n + 1) / 2);
            var w = CalWindow(midIdx, n, windowType);

            if (n % 2 == 0)
            {
                // Symmetric Hann with n = 4: the half [0, 0.75] becomes [0, 0.75, 0.75, 0].
                w = w.BuildArray(w.SubArray(startIdx, w.Length - startIdx).Reverse());
            }
            else
            {
                var temp = w.SubArray(startIdx, w.Length - startIdx);
                // Periodic Hann of width 4 uses n = 5: the half [0, 0.5, 1] loses its leading 0
                // and, after reversing, its centre, giving [0, 0.5, 1, 0.5].
                w = w.BuildArray(temp.Reverse().SubArray(1, temp.Length - 1));
            }
            return w;
        }
        internal static double[] CalWindow(int m, int n, WindowType windowType)
        {
            var nn = Generate.LinearRange(0, m - 1);
            // Phases step by 2π/(n-1), so a full window spans 0 to 2π and the half ends near π.
            ArrayUtility.Multiply(ref nn, 2 * Math.PI / (n - 1));
            double[] w;
            if (windowType == WindowType.Hanning)
            {
                w = nn.Select(num => 0.5 - 0.5 * Math.Cos(num)).ToArray();
            }
            else if (windowType == WindowType.Hamming)
            {
                w = nn.Select(num => 0.54 - 0.46 * Math.Cos(num)).ToArray();
            }
            else if (windowType == WindowType.Blackman)
            {
                w = nn.Select(num => 0.42 - 0.5 * Math.Cos(num) + 0.08 * Math.Cos(2.0 * num)).ToArray();
            }
            else if (windowType == WindowType.BlackmanHarris)
            {
                w = nn.Select(num => 0.42323 - 0.49755 * Math.Cos(num) + 0.07922 * Math.Cos(2.0 * num)).ToArray();
            }
            else if (windowType == WindowType.BlackmanNuttall)
            {
                w = nn.Select(num => 0.3635819 - 0.4891775 * Math.Cos(num) + 0.1365995 * Math.Cos(2.0 * num) - 0.0106411 * Math.Cos(3.0 * num)).ToArray();
            }
            else if (windowType == WindowType.ExactBlackman)
            {
                const double a0 = 0.4265907136715391;
                const double a1 = 0.4965606190885641, a2 = 0.07684866723989682;
                w = nn.Select(num => a0 - a1 * Math.Cos(num) + a2 * Math.Cos(2.0 * num)).ToArray();
            }
            else if (windowType == WindowType.FourTermB_Harris)
            {
                w = nn.Select(num => 0.35875 - 0.48829 * Math.Cos(num) + 0.14128 * Math.Cos(2.0 * num) - 0.01168 * Math.Cos(3.0 * num)).ToArray();
            }
            else if (windowType == WindowType.SevenTerm_BHarris)
            {
                w = nn.Select(num => 0.27105140069342 - 0.43329793923448 * Math.Cos(num) + 0.21812299954311 * Math.Cos(2.0 * num)
                                   - 0.06592544638803 * Math.Cos(3.0 * num) + 0.01081174209837 * Math.Cos(4.0 * num)
                                   - 0.00077658482522 * Math.Cos(5.0 * num) + 0.00001388721735 * Math.Cos(6.0 * num)).ToArray();
            }
            else if (windowType == WindowType.LowSideLobe)
            {
                const double a0 = 0.323215218, a1 = 0.471492057, a2 = 0.17553428, a3 = 0.028497078, a4 = 0.001261367;
                w = nn.Select(num => a0 - a1 * Math.Cos(num) + a2 * Math.Cos(2.0 * num)
                                   - a3 * Math.Cos(3.0 * num) + a4 * Math.Cos(4.0 * num)).ToArray();
            }
            else if (windowType == WindowType.FlatTop)
            {
                const double a0 = 0.21557895, a1 = 0.41663158, a2 = 0.277263158, a3 = 0.083578947, a4 = 0.006947368;
                w = nn.Select(num => a0 - a1 * Math.Cos(num) + a2 * Math.Cos(2.0 * num)
                                   - a3 * Math.Cos(3.0 * num) + a4 * Math.Cos(4.0 * num)).ToArray();
            }
            else
            {
                // A type without a cosine formula here gets ones.
                w = Generate.Repeat(n, 1.0);
            }
            return w;
        }

        /// <summary>
        /// Returns (width, placeholder, stop). When stop is true the placeholder is the finished
        /// result: empty for widths of 0 or less, [1] for width 1.
        /// </summary>
        internal static (int, double[], bool) CheckOrder(int n)
        {
            if (n <= 0)
            {
                return (0, new double[0], true);
            }
            if (n == 1)
            {
                return (1, new[] { 1.0 }, true);
            }
            // The single-zero array is never used, because callers only return it when the stop
            // flag is true.
            return (n, new double[1], false);
        }
        internal static int GetKaiserWindowLength(int dataLen)
        {
            double windowLength;

            // Longer data gets a larger divisor. For example, 10000 samples give ceil(10000/64) =
            // 157, 100 give ceil(12.5) = 13, and 10 give 5.
            if (dataLen > 16383)
            {
                windowLength = Math.Ceiling(dataLen / 128.0);
            }
            else if (dataLen > 8191)
            {
                windowLength = Math.Ceiling(dataLen / 64.0);
            }
            else if (dataLen > 4095)
            {
                windowLength = Math.Ceiling(dataLen / 32.0);
            }
            else if (dataLen > 2047)
            {
                windowLength = Math.Ceiling(dataLen / 16.0);
            }
            else if (dataLen > 63)
            {
                windowLength = Math.Ceiling(dataLen / 8.0);
            }
            else
            {
                windowLength = Math.Ceiling(dataLen / 2.0);
            }
            return (int)windowLength;
        }
        internal static double[] Hanning(int width, bool sym = true)
        {
            if (sym)
            {
                return SymHanning(width);
            }
            else
            {
                // The periodic form puts a zero in front of the width-1 symmetric form. Width 4
                // gives [0, 0.5, 1, 0.5].
                return (new double[1]).BuildArray(SymHanning(width - 1));
            }
        }
        /// <summary>
        /// Samples the width+2 point Hann curve without its two zero ends, so no coefficient is 0.
        /// Width 2 gives [0.75, 0.75].
        /// </summary>
        internal static double[] SymHanning(int width)
        {
            double[] w;
            if (width % 2 == 0)
            {
                w = new double[width / 2];
                for (int i = 0; i < width / 2; i++)
                {
                    w[i] = 0.5 * (1 - Math.Cos(Math.PI * 2 * (i + 1) / (width + 1)));
                }
                w = w.BuildArray(w.Reverse());
            }
            else
            {
                w = new double[(width + 1) / 2];
                for (int i = 0; i < (width + 1) / 2; i++)
                {
                    w[i] = 0.5 * (1 - Math.Cos(Math.PI * 2 * (i + 1) / (width + 1)));
                }
                // For odd width the centre sample appears once: the reversed half drops its first
                // element before being appended.
                w = w.BuildArray(w.Reverse().SubArray(1, w.Length - 1));
            }
            return w;
        }
        #endregion
    }

}
