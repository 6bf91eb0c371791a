using MathNet.Numerics;
using MathNet.Numerics.Interpolation;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.Statistics;
using ZendaRio.JY.DSP.Utility.Filter1D.Transform;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Numerics;

namespace ZendaRio.JY.DSP.Utility.Filter1D
{
    /// <summary>
    /// 数组运算类，所有方法的输入数组都不会被改变
    /// </summary>
    static class ArrayUtility
    {
        #region 基础运算

        /// <summary>
        /// 获取数组的p范数，p必须大于0
        /// </summary>
        /// <param name="x"></param>
        /// <param name="p">p范数</param>
        /// <returns></returns>
        internal static double Norm(this double[] x, double p = 2)
        {
            // Absolute values are taken first, as in the 2-D overload, so every p branch sees
            // magnitudes.
            double retValue = 0;
            x = x.Abs();

            // The value of p picks the branch. For x = [3, -4] the magnitudes [3, 4] give 7 for p
            // = 1, 5 for p = 2, 4 for positive infinity and 3 for negative infinity; any other p
            // uses the general form (sum of |x|^p)^(1/p), so p = 3 gives 91^(1/3), about 4.50.
            if (p == 1)
                retValue = x.Sum();
            else if (p == 2)
                retValue = Math.Sqrt(Power(x, 2).Sum());
            else if (double.IsPositiveInfinity(p))
                retValue = x.Max();
            else if (double.IsNegativeInfinity(p))
                retValue = x.Min();
            else
                retValue = Math.Pow(Power(x, p).Sum(), 1.0 / p);

            return retValue;
        }
        /// <summary>
        /// 计算二维数组的按行/列的范数，p必须大于0
        /// </summary>
        /// <param name="x"></param>
        /// <param name="p">2范数，类似于欧氏距离中的p</param>
        /// <param name="direction">方向。按行或者按列计算</param>
        /// <returns></returns>
        internal static double[] Norm(this double[,] x, double p = 2, Direction direction = Direction.Column)
        {
            // Orders at or below zero are rejected before anything is allocated, so the p branches
            // below only ever see a positive p or positive infinity.
            if (p <= 0)
                throw new Exception("错误范围的范数类型");

            // Magnitudes are taken once for the whole matrix, so each extracted row or column
            // below is already non-negative.
            double[,] src = x.Abs();
            double[] dst;

            // Row yields one norm per row and Column, the default, one per column. For [[3, 4],
            // [0, -2]] with p = 2, Column gives [3, sqrt(20)] (about 4.47) and Row gives [5, 2].
            if (direction == Direction.Row)
                dst = new double[x.GetLength(0)];
            else
                dst = new double[x.GetLength(1)];

            for (int i = 0; i < dst.Length; i++)
            {
                // SubArray copies row i or column i of the absolute matrix into a new vector,
                // which the same branch logic as the one-dimensional overload then reduces to a
                // single number.
                double[] data = src.SubArray(i, direction);

                if (p == 1)
                    dst[i] = data.Sum();
                else if (p == 2)
                    dst[i] = Math.Sqrt(Power(data, 2).Sum());
                else if (double.IsPositiveInfinity(p))
                    dst[i] = data.Max();
                else if (double.IsNegativeInfinity(p))
                    dst[i] = data.Min();
                else
                    dst[i] = Math.Pow(Power(data, p).Sum(), 1.0 / p);
            }
            return dst;
        }
        /// <summary>
        /// 求两个数组的和，返回和组成的一维数组
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        internal static T[] Add<T>(this T[] x, T[] y) where T : struct, IEquatable<T>, IFormattable
        {
            // Element-wise addition needs equal lengths; a mismatch throws before the result is
            // allocated.
            if (x.Length != y.Length)
                throw new Exception("输入数组长度必须相等");

            T[] retValue = new T[x.Length];

            for (int i = 0; i < x.Length; i++)
            {
                // Generic constraints cannot express the + operator, so both operands are boxed as
                // dynamic and the addition is bound at run time from the real element type; a T
                // with no + operator fails there with a binder exception.
                dynamic num1 = x[i];
                dynamic num2 = y[i];
                // The run-time sum can come back wider than T (two shorts add to an int), so it is
                // cast back to T before it is stored.
                retValue[i] = (T)(num1 + num2);
            }

            return retValue;
        }
        /// <summary>
        /// 求两个二维数组的和，返回和组成的二维数组
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        internal static T[,] Add<T>(this T[,] x, T[,] y) where T : struct, IEquatable<T>, IFormattable
        {
            // Rows and columns are compared separately so the exception says which dimension
            // differs.
            if (x.GetLength(0) != y.GetLength(0))
                throw new Exception("输入二维数组行数必须相等");
            if (x.GetLength(1) != y.GetLength(1))
                throw new Exception("输入二维数组列数必须相等");

            T[,] retValue = new T[x.GetLength(0), x.GetLength(1)];

            for (int i = 0; i < x.GetLength(0); i++)
                for (int j = 0; j < x.GetLength(1); j++)
                {
                    dynamic num1 = x[i, j];
                    dynamic num2 = y[i, j];
                    retValue[i, j] = (T)(num1 + num2);
                }

            return retValue;
        }
        /// <summary>
        /// 数组的每个元素和一个标量求和，返回和组成的一维数组
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        internal static T[] Add<T>(this T[] x, T scalar) where T : struct, IEquatable<T>, IFormattable
        {
            T[] retValue = new T[x.Length];

            // The scalar is converted to dynamic once, outside the loop, and reused for every
            // element.
            dynamic num1 = scalar;
            dynamic num2;
            for (int i = 0; i < x.Length; i++)
            {
                num2 = x[i];
                retValue[i] = (T)(num2 + num1);
            }

            return retValue;
        }
        /// <summary>
        /// 二维数组的每个元素和一个标量求和，返回和组成的二维数组
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        internal static T[,] Add<T>(this T[,] x, T scalar) where T : struct, IEquatable<T>, IFormattable
        {
            T[,] retValue = new T[x.GetLength(0), x.GetLength(1)];

            // Same run-time binding as the one-dimensional scalar overload, applied to every cell.
            dynamic num1 = scalar;
            dynamic num2;
            for (int i = 0; i < x.GetLength(0); i++)
                for (int j = 0; j < x.GetLength(1); j++)
                {
                    num2 = x[i, j];
                    retValue[i, j] = (T)(num2 + num1);
                }

            return retValue;
        }
        /// <summary>
        /// 二维数组的每行或每列和一个一维数组求和，返回和组成的二维数组
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="direction">方向</param>
        /// <returns></returns>
        internal static T[,] Add<T>(this T[,] x, T[] y, Direction direction = Direction.Row) where T : struct, IEquatable<T>, IFormattable
        {
            // With Row, y is laid along each row, so its length must equal the column count and
            // y[j] is added to every element of column j; with Column, its length must equal the
            // row count and y[i] is added across row i. For x = [[1, 2], [3, 4]] and y = [10, 20],
            // Row gives [[11, 22], [13, 24]] and Column gives [[11, 12], [23, 24]].
            if ((direction == Direction.Row && x.GetLength(1) != y.Length) ||
                (direction == Direction.Column && x.GetLength(0) != y.Length))
                throw new Exception("数组维度不匹配");

            T[,] retValue = new T[x.GetLength(0), x.GetLength(1)];

            for (int i = 0; i < x.GetLength(0); i++)
                for (int j = 0; j < x.GetLength(1); j++)
                {
                    dynamic num1 = x[i, j];
                    // The direction decides whether the column index j or the row index i picks
                    // the vector element, matching the length check above.
                    dynamic num2 = direction == Direction.Row ? y[j] : y[i];
                    retValue[i, j] = (T)(num1 + num2);
                }

            return retValue;
        }
        /// <summary>
        /// 数组的每个元素和一个标量相减，返回和组成的一维数组
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        internal static T[] Substract<T>(this T[] x, T scalar) where T : struct, IEquatable<T>, IFormattable
        {
            T[] retValue = new T[x.Length];

            dynamic num1 = scalar;
            dynamic num2;
            for (int i = 0; i < x.Length; i++)
            {
                num2 = x[i];
                // The order is element minus scalar, so [5, 7] minus 2 gives [3, 5].
                retValue[i] = (T)(num2 - num1);
            }

            return retValue;
        }
        /// <summary>
        /// 数组的每个元素和另一个数组相减，返回和组成的一维数组
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        internal static T[] Substract<T>(this T[] x, T[] y) where T : struct, IEquatable<T>, IFormattable
        {
            // Lengths must match; each result is x[i] - y[i].
            if (x.Length != y.Length)
                throw new Exception("输入数组长度必须相等");

            T[] retValue = new T[x.Length];

            for (int i = 0; i < x.Length; i++)
            {
                dynamic num1 = x[i];
                dynamic num2 = y[i];
                retValue[i] = (T)(num1 - num2);
            }

            return retValue;
        }
        /// <summary>
        /// 二维数组的每行或每列和一个一维数组相减，返回和组成的二维数组
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="direction">方向</param>
        /// <returns></returns>
        internal static T[,] Substract<T>(this T[,] x, T[] y, Direction direction = Direction.Row) where T : struct, IEquatable<T>, IFormattable
        {
            // Same shape rules as the row or column Add: Row needs y as long as a row and
            // subtracts y[j] in column j; Column needs y as long as a column and subtracts y[i] in
            // row i.
            if ((direction == Direction.Row && x.GetLength(1) != y.Length) ||
                (direction == Direction.Column && x.GetLength(0) != y.Length))
                throw new Exception("数组维度不匹配");

            T[,] retValue = new T[x.GetLength(0), x.GetLength(1)];

            for (int i = 0; i < x.GetLength(0); i++)
                for (int j = 0; j < x.GetLength(1); j++)
                {
                    dynamic num1 = x[i, j];
                    dynamic num2 = direction == Direction.Row ? y[j] : y[i];
                    retValue[i, j] = (T)(num1 - num2);
                }

            return retValue;
        }
        /// <summary>
        /// 相同大小二维数组间的减法，返回和组成的二维数组
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        internal static T[,] Substract<T>(this T[,] x, T[,] y) where T : struct, IEquatable<T>, IFormattable
        {
            // Both dimensions must match exactly; there is no broadcasting between unequal sizes.
            if (x.GetLength(0) != y.GetLength(0))
                throw new Exception("输入二维数组行数必须相等");
            if (x.GetLength(1) != y.GetLength(1))
                throw new Exception("输入二维数组列数必须相等");

            T[,] retValue = new T[x.GetLength(0), x.GetLength(1)];

            for (int i = 0; i < x.GetLength(0); i++)
                for (int j = 0; j < x.GetLength(1); j++)
                {
                    dynamic num1 = x[i, j];
                    dynamic num2 = y[i, j];
                    retValue[i, j] = (T)(num1 - num2);
                }

            return retValue;
        }
        /// <summary>
        /// 数组的每个元素和一个标量相乘，返回和组成的一维数组
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        internal static T[] Multiply<T>(this T[] x, T scalar) where T : struct, IEquatable<T>, IFormattable
        {
            T[] retValue = new T[x.Length];

            // Every element is multiplied by the same scalar, bound once as dynamic.
            dynamic num1 = scalar;
            dynamic num2;
            for (int i = 0; i < x.Length; i++)
            {
                num2 = x[i];
                retValue[i] = (T)(num2 * num1);
            }

            return retValue;
        }
        /// <summary>
        /// 数组的每个元素和另一个数组相乘，返回和组成的一维数组
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        internal static T[] Multiply<T>(this T[] x, T[] y) where T : struct, IEquatable<T>, IFormattable
        {
            // This is an element-wise product, not a dot product: [1, 2] times [3, 4] gives [3,
            // 8].
            if (x.Length != y.Length)
                throw new Exception("输入数组长度必须相等");

            T[] retValue = new T[x.Length];

            for (int i = 0; i < x.Length; i++)
            {
                dynamic num1 = x[i];
                dynamic num2 = y[i];
                retValue[i] = (T)(num1 * num2);
            }

            return retValue;
        }
        /// <summary>
        /// 数组的每个元素和一个标量相乘，返回和组成的二维数组
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        internal static T[,] Multiply<T>(this T[,] x, T scalar) where T : struct, IEquatable<T>, IFormattable
        {
            // Scalar scaling of every cell; the result has the shape of x.
            T[,] retValue = new T[x.GetLength(0), x.GetLength(1)];

            dynamic num1 = scalar;
            dynamic num2;
            for (int i = 0; i < x.GetLength(0); i++)
                for (int j = 0; j < x.GetLength(1); j++)
                {
                    num2 = x[i, j];
                    retValue[i, j] = (T)(num2 * num1);
                }

            return retValue;
        }
        /// <summary>
        /// 复数二维数组的每行或每列和一个一维数组相乘，返回和组成的复数二维数组
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="direction">方向</param>
        /// <returns></returns>
        internal static Complex[,] Multiply(this Complex[,] x, double[] y, Direction direction = Direction.Column)
        {
            // The real vector is widened to complex with zero imaginary parts, then the generic
            // row or column overload does the work; the default here is Column, so y scales rows.
            return x.Multiply(y.ToComplex(), direction);
        }
        /// <summary>
        /// 二维数组的每行或每列和一个复数一维数组相乘，返回和组成的复数二维数组
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="direction">方向</param>
        /// <returns></returns>
        internal static Complex[,] Multiply(this double[,] x, Complex[] y, Direction direction = Direction.Column)
        {
            // The real matrix is widened to complex first, so the result is complex even though x
            // was real.
            return x.ToComplex().Multiply(y, direction);
        }
        /// <summary>
        /// 二维数组的每行或每列和一个一维数组相乘，返回和组成的二维数组
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="direction">方向</param>
        /// <returns></returns>
        internal static T[,] Multiply<T>(this T[,] x, T[] y, Direction direction = Direction.Column) where T : struct, IEquatable<T>, IFormattable
        {
            // With the default Column, y must be as long as a column and y[i] scales row i; with
            // Row, y must be as long as a row and y[j] scales column j. For [[1, 2], [3, 4]] and y
            // = [10, 100], Column gives [[10, 20], [300, 400]] and Row gives [[10, 200], [30,
            // 400]].
            if ((direction == Direction.Row && x.GetLength(1) != y.Length) ||
                (direction == Direction.Column && x.GetLength(0) != y.Length))
                throw new Exception("数组维度不匹配");

            int rowCount = x.GetLength(0);
            int colCount = x.GetLength(1);

            T[,] retValue = new T[rowCount, colCount];

            for (int i = 0; i < rowCount; i++)
                for (int j = 0; j < colCount; j++)
                {
                    dynamic num1 = x[i, j];
                    dynamic num2 = direction == Direction.Row ? y[j] : y[i];
                    retValue[i, j] = (T)(num1 * num2);
                }

            return retValue;
        }
        /// <summary>
        /// 一个一维数组和二维数组的按列或行相乘
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        internal static T[,] Multiply<T>(this T[] x, T[,] y, Direction direction = Direction.Column) where T : struct, IEquatable<T>, IFormattable
        {
            // Mirror of the overload above with the vector first; the result takes the shape of
            // the matrix y, and the same direction rules decide whether x is indexed by row or by
            // column.
            if ((direction == Direction.Row && y.GetLength(1) != x.Length) ||
                (direction == Direction.Column && y.GetLength(0) != x.Length))
                throw new Exception("数组维度不匹配");

            int rowCount = y.GetLength(0);
            int colCount = y.GetLength(1);

            T[,] retValue = new T[rowCount, colCount];

            for (int i = 0; i < rowCount; i++)
                for (int j = 0; j < colCount; j++)
                {
                    dynamic num1 = y[i, j];
                    dynamic num2 = direction == Direction.Row ? x[j] : x[i];
                    retValue[i, j] = (T)(num1 * num2);
                }

            return retValue;
        }
        /// <summary>
        /// 相同大小的二维数组间的乘积，返回和组成的二维数组
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        internal static T[,] Multiply<T>(this T[,] x, T[,] y) where T : struct, IEquatable<T>, IFormattable
        {
            // A Hadamard (cell-by-cell) product of equal-sized arrays, not a matrix product: [[1,
            // 2], [3, 4]] with itself gives [[1, 4], [9, 16]].
            if (x.GetLength(0) != y.GetLength(0))
                throw new Exception("输入二维数组行数必须相等");
            if (x.GetLength(1) != y.GetLength(1))
                throw new Exception("输入二维数组列数必须相等");

            T[,] retValue = new T[x.GetLength(0), x.GetLength(1)];

            for (int i = 0; i < x.GetLength(0); i++)
                for (int j = 0; j < x.GetLength(1); j++)
                {
                    dynamic num1 = x[i, j];
                    dynamic num2 = y[i, j];
                    retValue[i, j] = (T)(num1 * num2);
                }

            return retValue;
        }
        /// <summary>
        /// 数组的每个元素除以一个标量
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        internal static T[] Divide<T>(this T[] x, T scalar) where T : struct, IEquatable<T>, IFormattable
        {
            T[] retValue = new T[x.Length];

            // What a zero scalar does depends on T: a double yields infinities or NaN, while an
            // integer type throws a divide-by-zero exception at run time.
            dynamic num1 = scalar;
            dynamic num2;
            for (int i = 0; i < x.Length; i++)
            {
                num2 = x[i];
                retValue[i] = (T)(num2 / num1);
            }

            return retValue;
        }
        /// <summary>
        /// 一个数组除以另一个数组
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        internal static T[] Divide<T>(this T[] x, T[] y) where T : struct, IEquatable<T>, IFormattable
        {
            // Element-wise quotient x[i] / y[i]; equal lengths are required.
            if (x.Length != y.Length)
                throw new Exception("输入数组长度必须相等");

            T[] retValue = new T[x.Length];

            for (int i = 0; i < x.Length; i++)
            {
                dynamic num1 = x[i];
                dynamic num2 = y[i];
                retValue[i] = (T)(num1 / num2);
            }

            return retValue;
        }
        /// <summary>
        /// 二维数组的每个元素除以一个标量
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        internal static T[,] Divide<T>(this T[,] x, T scalar) where T : struct, IEquatable<T>, IFormattable
        {
            T[,] retValue = new T[x.GetLength(0), x.GetLength(1)];

            // Each cell is divided by the same scalar.
            dynamic num1 = scalar;
            dynamic num2;
            for (int i = 0; i < x.GetLength(0); i++)
                for (int j = 0; j < x.GetLength(1); j++)
                {
                    num2 = x[i, j];
                    retValue[i, j] = (T)(num2 / num1);
                }

            return retValue;
        }
        /// <summary>
        /// 一个二维数组按行或列除以一个一维数组
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="direction">方向</param>
        /// <returns></returns>
        internal static T[,] Divide<T>(this T[,] x, T[] y, Direction direction = Direction.Column) where T : struct, IEquatable<T>, IFormattable
        {
            // Same direction rules as the row or column Multiply: Column (the default) divides row
            // i by y[i] and Row divides column j by y[j].
            if ((direction == Direction.Row && x.GetLength(1) != y.Length) ||
                (direction == Direction.Column && x.GetLength(0) != y.Length))
                throw new Exception("数组维度不匹配");

            int rowCount = x.GetLength(0);
            int colCount = x.GetLength(1);

            T[,] retValue = new T[rowCount, colCount];

            for (int i = 0; i < rowCount; i++)
                for (int j = 0; j < colCount; j++)
                {
                    dynamic num1 = x[i, j];
                    dynamic num2 = direction == Direction.Row ? y[j] : y[i];
                    retValue[i, j] = (T)(num1 / num2);
                }

            return retValue;
        }
        /// <summary>
        /// 一个一维数组按行或列除以二维数组
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="direction">方向</param>
        /// <returns></returns>
        internal static T[,] Divide<T>(this T[] x, T[,] y, Direction direction = Direction.Column) where T : struct, IEquatable<T>, IFormattable
        {
            // Here the vector is the numerator: each result cell is x[i] or x[j] divided by y[i,
            // j], so [2, 6] over [[1, 2], [3, 4]] with Column gives [[2, 1], [2, 1.5]].
            if ((direction == Direction.Row && y.GetLength(1) != x.Length) ||
                (direction == Direction.Column && y.GetLength(0) != x.Length))
                throw new Exception("数组维度不匹配");

            int rowCount = y.GetLength(0);
            int colCount = y.GetLength(1);

            T[,] retValue = new T[rowCount, colCount];

            for (int i = 0; i < rowCount; i++)
                for (int j = 0; j < colCount; j++)
                {
                    dynamic num1 = direction == Direction.Row ? x[j] : x[i];
                    dynamic num2 = y[i, j];
                    retValue[i, j] = (T)(num1 / num2);
                }

            return retValue;
        }
        /// <summary>
        /// 相同大小的二维数组间的除法
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        internal static T[,] Divide<T>(this T[,] x, T[,] y) where T : struct, IEquatable<T>, IFormattable
        {
            // Cell-by-cell quotient of two arrays that must have identical dimensions.
            if (x.GetLength(0) != y.GetLength(0))
                throw new Exception("输入二维数组行数必须相等");
            if (x.GetLength(1) != y.GetLength(1))
                throw new Exception("输入二维数组列数必须相等");

            T[,] retValue = new T[x.GetLength(0), x.GetLength(1)];

            for (int i = 0; i < x.GetLength(0); i++)
                for (int j = 0; j < x.GetLength(1); j++)
                {
                    dynamic num1 = x[i, j];
                    dynamic num2 = y[i, j];
                    retValue[i, j] = (T)(num1 / num2);
                }

            return retValue;
        }
        /// <summary>
        /// 求二维数组每行或每列的平均值
        /// </summary>
        /// <param name="x"></param>
        /// <param name="direction">方向</param>
        /// <returns></returns>
        internal static double[] Mean(this int[,] x, Direction direction = Direction.Row)
        {
            // Row averages across the columns of each row and Column down the rows of each column,
            // so the divisor is the length of the line being averaged.
            int rowCount = x.GetLength(0);
            int colCount = x.GetLength(1);
            double[] retValue;

            if (direction == Direction.Row)
            {
                retValue = new double[rowCount];
                for (int i = 0; i < rowCount; i++)
                    retValue[i] = 1.0 * x.SubArray(i, direction).Sum() / colCount;
            }
            else
            {
                retValue = new double[colCount];
                for (int i = 0; i < colCount; i++)
                    retValue[i] = 1.0 * x.SubArray(i, direction).Sum() / rowCount;
            }

            return retValue;
        }
        /// <summary>
        /// 求二维数组每行或每列的平均值
        /// </summary>
        /// <param name="x"></param>
        /// <param name="direction">方向</param>
        /// <returns></returns>
        internal static double[] Mean(this double[,] x, Direction direction = Direction.Row)
        {
            // The divisor is the length of each line being summed: Row sums each row across its
            // columns, so it divides by the column count. A 2-by-3 matrix of ones gives [1, 1] for
            // Row and [1, 1, 1] for Column.
            int num = direction == Direction.Row ? x.GetLength(1) : x.GetLength(0);

            return x.Sum(direction).Divide((double)num);
        }
        /// <summary>
        /// 求二维数组每行或每列的标准差
        /// </summary>
        /// <param name="x"></param>
        /// <param name="direction">方向</param>
        /// <returns></returns>
        internal static double[] Std(this double[,] x, Direction direction = Direction.Row)
        {
            // Row produces one value per row and Column one per column; each line is passed to
            // MathNet's StandardDeviation, which is the sample estimate with an N - 1 denominator,
            // so a row [1, 3] gives sqrt(2), about 1.414.
            int num = direction == Direction.Row ? x.GetLength(0) : x.GetLength(1);
            double[] retValue = new double[num];

            for (int i = 0; i < num; i++)
            {
                retValue[i] = x.SubArray(i, direction).StandardDeviation();
            }

            return retValue;
        }

        #endregion

        #region 函数

        /// <summary>
        /// 求数组绝对值
        /// </summary>
        /// <param name="x">输入数组</param>
        /// <returns></returns>
        internal static double[] Abs(this IEnumerable<double> x)
        {
            // Each element becomes its magnitude; the result is a new array even for an array
            // input.
            return x.Select(num => Math.Abs(num)).ToArray();
        }
        /// <summary>
        /// 求复数数组绝对值
        /// </summary>
        /// <param name="x">输入数组</param>
        /// <returns></returns>
        internal static double[] Abs(this IEnumerable<Complex> x)
        {
            // Each complex number becomes its modulus, so 3 + 4i gives 5.
            return x.Select(num => Complex.Abs(num)).ToArray();
        }
        /// <summary>
        /// 求二维数组绝对值
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        internal static double[,] Abs(this double[,] x)
        {
            // Cell-by-cell absolute value into a new array of the same shape.
            double[,] retValue = new double[x.GetLength(0), x.GetLength(1)];

            for (int i = 0; i < x.GetLength(0); i++)
                for (int j = 0; j < x.GetLength(1); j++)
                {
                    retValue[i, j] = Math.Abs(x[i, j]);
                }

            return retValue;
        }
        /// <summary>
        /// 求二维复数数组绝对值
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        internal static double[,] Abs(this Complex[,] x)
        {
            // Complex moduli in a real array of the same shape.
            double[,] retValue = new double[x.GetLength(0), x.GetLength(1)];

            for (int i = 0; i < x.GetLength(0); i++)
                for (int j = 0; j < x.GetLength(1); j++)
                {
                    retValue[i, j] = Complex.Abs(x[i, j]);
                }

            return retValue;
        }
        /// <summary>
        /// 求数组正负号
        /// </summary>
        /// <param name="x">输入数组</param>
        /// <returns></returns>
        internal static int[] Sign(this double[] x)
        {
            // Each element maps to -1, 0 or 1; Math.Sign throws ArithmeticException for a NaN
            // element.
            return x.Select(num => Math.Sign(num)).ToArray();
        }
        /// <summary>
        /// 求二维数组正负号
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        internal static int[,] Sign(this double[,] x)
        {
            // Same mapping as the one-dimensional Sign, cell by cell.
            int[,] retValue = new int[x.GetLength(0), x.GetLength(1)];

            for (int i = 0; i < x.GetLength(0); i++)
                for (int j = 0; j < x.GetLength(1); j++)
                {
                    retValue[i, j] = Math.Sign(x[i, j]);
                }

            return retValue;
        }
        /// <summary>
        /// 数组的指数运算(可能会生成复数)
        /// </summary>
        /// <param name="x"></param>
        /// <param name="exponent">指数</param>
        /// <returns></returns>
        internal static double[] Power(this double[] x, double exponent = 2)
        {
            // Math.Pow stays in the reals: a negative base with a non-integer exponent gives NaN,
            // so (-8)^(1/3) comes out as NaN, not as a complex root.
            double[] retValue = new double[x.Length];

            for (int i = 0; i < x.Length; i++)
                retValue[i] = Math.Pow(x[i], exponent);

            return retValue;
        }
        /// <summary>
        /// 数组的指数运算
        /// </summary>
        /// <param name="x"></param>
        /// <param name="exponent">指数</param>
        /// <returns></returns>
        internal static Complex[] Power(this Complex[] x, double exponent = 2)
        {
            // Complex.Pow returns the principal value, so the cube root of -8 comes out as about 1
            // + 1.732i rather than -2.
            Complex[] retValue = new Complex[x.Length];

            for (int i = 0; i < x.Length; i++)
                retValue[i] = Complex.Pow(x[i], exponent);

            return retValue;
        }
        /// <summary>
        /// 复数数组求幅值指数运算
        /// </summary>
        /// <param name="x"></param>
        /// <param name="exponent">指数</param>
        /// <returns></returns>
        internal static double[] AbsPower(this Complex[] x, double exponent = 2)
        {
            // Raises the modulus, not the complex number: 3 + 4i with exponent 2 gives 25.
            double[] retValue = new double[x.Length];

            for (int i = 0; i < x.Length; i++)
                retValue[i] = Math.Pow(Complex.Abs(x[i]), exponent);

            return retValue;
        }
        /// <summary>
        /// 二维数组的指数运算
        /// </summary>
        /// <param name="x"></param>
        /// <param name="exponent"></param>
        /// <returns></returns>
        internal static double[,] Power(this double[,] x, double exponent = 2)
        {
            // Real power of every cell, with the same NaN behaviour as the one-dimensional
            // overload for negative bases.
            double[,] retValue = new double[x.GetLength(0), x.GetLength(1)];

            for (int i = 0; i < x.GetLength(0); i++)
                for (int j = 0; j < x.GetLength(1); j++)
                {
                    retValue[i, j] = Math.Pow(x[i, j], exponent);
                }

            return retValue;
        }
        /// <summary>
        /// 复数二维数组求幅值指数运算
        /// </summary>
        /// <param name="x"></param>
        /// <param name="exponent"></param>
        /// <returns></returns>
        internal static double[,] AbsPower(this Complex[,] x, double exponent = 2)
        {
            // Each cell becomes |z|^exponent, a real value.
            double[,] retValue = new double[x.GetLength(0), x.GetLength(1)];

            for (int i = 0; i < x.GetLength(0); i++)
                for (int j = 0; j < x.GetLength(1); j++)
                {
                    retValue[i, j] = Math.Pow(Complex.Abs(x[i, j]), exponent);
                }

            return retValue;
        }
        /// <summary>
        /// 数组的指数运算
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        internal static double[] Exp(this double[] x)
        {
            // Element-wise e^x; large inputs overflow to positive infinity.
            double[] retValue = new double[x.Length];

            for (int i = 0; i < x.Length; i++)
                retValue[i] = Math.Exp(x[i]);

            return retValue;
        }
        /// <summary>
        /// 复数数组的指数运算
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        internal static Complex[] Exp(this Complex[] x)
        {
            // Complex.Exp of a + bi is e^a times (cos b + i sin b), so pure imaginary inputs land
            // on the unit circle.
            Complex[] retValue = new Complex[x.Length];

            for (int i = 0; i < x.Length; i++)
                retValue[i] = Complex.Exp(x[i]);

            return retValue;
        }
        /// <summary>
        /// 二维数组的指数运算
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        internal static double[,] Exp(this double[,] x)
        {
            // Element-wise e^x for every cell.
            double[,] retValue = new double[x.GetLength(0), x.GetLength(1)];

            for (int i = 0; i < x.GetLength(0); i++)
                for (int j = 0; j < x.GetLength(1); j++)
                {
                    retValue[i, j] = Math.Exp(x[i, j]);
                }

            return retValue;
        }
        /// <summary>
        /// 二维复数数组的指数运算
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        internal static Complex[,] Exp(this Complex[,] x)
        {
            // Complex exponential of every cell.
            Complex[,] retValue = new Complex[x.GetLength(0), x.GetLength(1)];

            for (int i = 0; i < x.GetLength(0); i++)
                for (int j = 0; j < x.GetLength(1); j++)
                {
                    retValue[i, j] = Complex.Exp(x[i, j]);
                }

            return retValue;
        }
        /// <summary>
        /// 求二维数组x以newbase为新底数的对数
        /// </summary>
        /// <param name="x">输入数组</param>
        /// <param name="newBase">新底数</param>
        /// <returns></returns>
        internal static double[,] Log(this double[,] x, double newbase = Math.E)
        {
            // Math.Log(value, base) per cell: with base 10, 1000 gives about 3; zero gives
            // negative infinity and a negative value gives NaN.
            double[,] retValue = new double[x.GetLength(0), x.GetLength(1)];

            for (int i = 0; i < x.GetLength(0); i++)
                for (int j = 0; j < x.GetLength(1); j++)
                {
                    retValue[i, j] = Math.Log(x[i, j], newbase);
                }

            return retValue;
        }
        /// <summary>
        /// 求复数数组的共轭复数
        /// </summary>
        /// <param name="x">输入数组</param>
        /// <returns></returns>
        internal static Complex[] Conjugate(this Complex[] x)
        {
            // Flips the sign of each imaginary part.
            return x.Select(num => num.Conjugate()).ToArray();
        }
        /// <summary>
        /// 求二维复数数组的共轭复数
        /// </summary>
        /// <param name="x">输入数组</param>
        /// <returns></returns>
        internal static Complex[,] Conjugate(this Complex[,] x)
        {
            // Cell-by-cell conjugate into a new array.
            Complex[,] retValue = new Complex[x.GetLength(0), x.GetLength(1)];

            for (int i = 0; i < x.GetLength(0); i++)
                for (int j = 0; j < x.GetLength(1); j++)
                {
                    retValue[i, j] = Complex.Conjugate(x[i, j]);
                }

            return retValue;
        }
        /// <summary>
        /// 数组的累积和
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="reverse">是否反向</param>
        /// <returns></returns>
        internal static T[] CumSum<T>(this T[] x, bool reverse = false) where T : struct, IEquatable<T>, IFormattable
        {
            // An empty input returns a new empty array, so the seeding of element 0 below never
            // reads past the end.
            if (x.Length == 0)
                return new T[0];

            T[] retValue = new T[x.Length];

            dynamic num1;
            dynamic num2;
            // A reverse cumulative sum is done by reversing the input, cumulating forward and
            // reversing the result: [1, 2, 3] becomes [3, 2, 1], then [3, 5, 6], then [6, 5, 3],
            // so each element holds the sum of itself and everything after it.
            if (reverse)
                x = x.Reverse().ToArray();

            // The first running total is the first element; every later total adds the current
            // element to the previous total.
            retValue[0] = x[0];
            for (int i = 1; i < retValue.Length; i++)
            {
                num1 = x[i];
                num2 = retValue[i - 1];
                retValue[i] = (T)(num1 + num2);
            }
            if (reverse)
                retValue = retValue.Reverse().ToArray();

            return retValue;
        }
        /// <summary>
        /// 二维数组的累积和
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="direction"></param>
        /// <param name="reverse"></param>
        /// <returns></returns>
        internal static T[,] CumSum<T>(this T[,] x, Direction direction = Direction.Row, bool reverse = false) where T : struct, IEquatable<T>, IFormattable
        {
            // Each row (Row, the default) or each column is cumulated on its own and written back
            // into the same position of the result, so [[1, 2], [3, 4]] with Row gives [[1, 3],
            // [3, 7]].
            T[,] retValue = new T[x.GetLength(0), x.GetLength(1)];

            int count = direction == Direction.Row ? x.GetLength(0) : x.GetLength(1);

            for (int i = 0; i < count; i++)
            {
                ReplaceSubArray(CumSum(x.SubArray(i, direction), reverse), ref retValue, i, direction);
            }

            return retValue;
        }
        /// <summary>
        /// 数组的累积积
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="reverse">是否反向</param>
        /// <returns></returns>
        internal static T[] CumProduct<T>(this T[] x, bool reverse = false) where T : struct, IEquatable<T>, IFormattable
        {
            // Same shape as CumSum with multiplication: [1, 2, 3] gives [1, 2, 6], and with
            // reverse it gives [6, 6, 3].
            if (x.Length == 0)
                return new T[0];

            T[] retValue = new T[x.Length];

            dynamic num1;
            dynamic num2;
            if (reverse)
                x = x.Reverse().ToArray();

            // Seeding with the first element makes the running product start at x[0] rather than
            // at one times x[0].
            retValue[0] = x[0];
            for (int i = 1; i < retValue.Length; i++)
            {
                num1 = x[i];
                num2 = retValue[i - 1];
                retValue[i] = (T)(num1 * num2);
            }
            if (reverse)
                retValue = retValue.Reverse().ToArray();

            return retValue;
        }
        /// <summary>
        /// 数组的常规差分
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <returns></returns>
        internal static T[] Diff<T>(this T[] x) where T : struct, IEquatable<T>, IFormattable
        {
            // Fewer than two elements leave no neighbouring pair, so the result is empty;
            // otherwise it is one shorter than x, e.g. [1, 4, 9] gives [3, 5].
            if (x.Length <= 1)
                return new T[0];

            T[] retValue = new T[x.Length - 1];

            dynamic num1;
            dynamic num2;

            for (int i = 0; i < retValue.Length; i++)
            {
                num1 = x[i + 1];
                num2 = x[i];
                retValue[i] = (T)(num1 - num2);
            }

            return retValue;
        }
        /// <summary>
        /// 求二维数组每行的常规差分，返回的二维数组等于原二维数组的每一行的常规差分组成的数组
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <returns></returns>
        internal static T[] Diff<T>(this T[,] x) where T : struct, IEquatable<T>, IFormattable
        {
            // An empty array, or one with fewer than two columns, returns an empty result before
            // any element is read.
            if (x.Length == 0 || x.GetLength(1) <= 1)
                return new T[0];

            T[] retValue = new T[x.GetLength(0)];

            dynamic num1;
            dynamic num2;

            for (int i = 0; i < retValue.Length; i++)
            {
                num1 = x[i, 1];
                num2 = x[i, 0];
                retValue[i] = (T)(num1 - num2);
            }

            return retValue;
        }
        /// <summary>
        /// 二维数组的每行或每列的常规差分
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="direction">行或列</param>
        /// <returns></returns>
        internal static T[,] Diff<T>(this T[,] x, Direction direction = Direction.Column) where T : struct, IEquatable<T>, IFormattable
        {
            // 行方向差分
            if (direction == Direction.Row)
            {
                // Row differences are taken between consecutive rows, so the result has one row
                // fewer: [[1, 2], [4, 6]] gives [[3, 4]]. With no rows the computed size is
                // negative and the allocation throws.
                T[,] retValue = new T[x.GetLength(0) - 1, x.GetLength(1)];
                dynamic num1;
                dynamic num2;
                for (int i = 0; i < retValue.GetLength(0); i++)
                    for (int j = 0; j < retValue.GetLength(1); j++)
                    {
                        num1 = x[i + 1, j];
                        num2 = x[i, j];
                        retValue[i, j] = (T)(num1 - num2);
                    }

                return retValue;
            }
            // 列方向差分
            else
            {
                // Column differences are taken between neighbouring columns of each row, leaving
                // one column fewer: [[1, 4, 9]] gives [[3, 5]].
                T[,] retValue = new T[x.GetLength(0), x.GetLength(1) - 1];
                dynamic num1;
                dynamic num2;
                for (int i = 0; i < retValue.GetLength(0); i++)
                    for (int j = 0; j < retValue.GetLength(1); j++)
                    {
                        num1 = x[i, j + 1];
                        num2 = x[i, j];
                        retValue[i, j] = (T)(num1 - num2);
                    }

                return retValue;
            }
        }
        /// <summary>
        /// 求复数数组的波前和
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        internal static Complex Sum(this Complex[] x)
        {
            // Starting from Complex.Zero means an empty array sums to zero.
            Complex retValue = Complex.Zero;

            for (int i = 0; i < x.Length; i++)
                retValue += x[i];

            return retValue;
        }
        /// <summary>
        /// 求二维数组的波前和
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        internal static double Sum(this double[,] x)
        {
            // Adds every cell into one total; an empty array gives 0.
            double retValue = 0;

            for (int i = 0; i < x.GetLength(0); i++)
                for (int j = 0; j < x.GetLength(1); j++)
                {
                    retValue += x[i, j];
                }

            return retValue;
        }
        /// <summary>
        /// 求复数二维数组的波前和
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        internal static Complex Sum(this Complex[,] x)
        {
            // Complex total of every cell, zero for an empty array.
            Complex retValue = Complex.Zero;

            for (int i = 0; i < x.GetLength(0); i++)
                for (int j = 0; j < x.GetLength(1); j++)
                {
                    retValue += x[i, j];
                }

            return retValue;
        }
        /// <summary>
        /// 按行或列对二维数组求和
        /// </summary>
        /// <param name="x"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        internal static double[] Sum(this double[,] x, Direction direction = Direction.Column)
        {
            // Row returns one total per row and Column, the default, one per column; each line is
            // copied out with SubArray and summed, so [[1, 2], [3, 4]] gives [3, 7] for Row and
            // [4, 6] for Column.
            int rowCount = x.GetLength(0);
            int colCount = x.GetLength(1);

            if (direction == Direction.Row)
            {
                double[] retValue = new double[rowCount];

                for (int i = 0; i < rowCount; i++)
                {
                    retValue[i] = x.SubArray(i, direction).Sum();
                }

                return retValue;
            }
            else
            {
                double[] retValue = new double[colCount];

                for (int i = 0; i < colCount; i++)
                {
                    retValue[i] = x.SubArray(i, direction).Sum();
                }

                return retValue;
            }
        }
        /// <summary>
        /// 按行或列对二维数组求和
        /// </summary>
        /// <param name="x"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        internal static Complex[] Sum(this Complex[,] x, Direction direction = Direction.Column)
        {
            int rowCount = x.GetLength(0);
            int colCount = x.GetLength(1);

            if (direction == Direction.Row)
            {
                Complex[] retValue = new Complex[rowCount];

                for (int i = 0; i < rowCount; i++)
                {
                    // The complex lines are totalled with the Complex[] Sum extension above, since
                    // LINQ Sum has no complex overload.
                    retValue[i] = x.SubArray(i, direction).Sum();
                }

                return retValue;
            }
            else
            {
                Complex[] retValue = new Complex[colCount];

                for (int i = 0; i < colCount; i++)
                {
                    retValue[i] = x.SubArray(i, direction).Sum();
                }

                return retValue;
            }
        }
        /// <summary>
        /// 求复数数组的实数部分
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        internal static double[] ToReal(this IEnumerable<Complex> x)
        {
            // Keeps only the real part; the imaginary parts are discarded.
            return x.Select(num => num.Real).ToArray();
        }
        /// <summary>
        /// 将实数数组转换为复数数组
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        internal static Complex[] ToComplex(this IEnumerable<double> x)
        {
            // Each real value becomes a complex number with a zero imaginary part.
            return x.Select(num => new Complex(num, 0)).ToArray();
        }
        /// <summary>
        /// 将实数二维数组转换为复数二维数组
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        internal static Complex[,] ToComplex(this double[,] x)
        {
            // Cell-by-cell widening of a real array to complex.
            Complex[,] retValue = new Complex[x.GetLength(0), x.GetLength(1)];

            for (int i = 0; i < x.GetLength(0); i++)
                for (int j = 0; j < x.GetLength(1); j++)
                {
                    retValue[i, j] = new Complex(x[i, j], 0);
                }

            return retValue;
        }
        /// <summary>
        /// 将复数二维数组转换为实数二维数组
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        internal static double[,] ToReal(this Complex[,] x)
        {
            // Cell-by-cell real part; imaginary parts are dropped.
            double[,] retValue = new double[x.GetLength(0), x.GetLength(1)];

            for (int i = 0; i < x.GetLength(0); i++)
                for (int j = 0; j < x.GetLength(1); j++)
                {
                    retValue[i, j] = x[i, j].Real;
                }

            return retValue;
        }
        /// <summary>
        /// 计算余数。输出与被除数的符号相同，如果输出不为0，则小于除数
        /// </summary>
        /// <param name="x">输入数</param>
        /// <param name="y">输入数</param>
        /// <returns></returns>
        internal static double Rem(double x, double y)
        {
            // A NaN operand propagates as NaN.
            if (double.IsNaN(x) || double.IsNaN(y))
                return double.NaN;
            // A zero divisor gives NaN here, whereas Mod returns x for the same case.
            if (y == 0)
                return double.NaN;
            // When x is within 1e-10 of y the remainder is taken as exactly 0, so rounding noise
            // in x / y cannot leave a remainder of almost y.
            if (Math.Abs(x - y) < 1e-10)
                return 0;

            // C# % keeps the sign of the dividend: Rem(-7, 3) is -1 and Rem(7, -3) is 1.
            return x % y;
        }
        /// <summary>
        /// 计算余数。输出与除数的符号相同，如果输出不为0，则小于除数
        /// </summary>
        /// <param name="x">输入数</param>
        /// <param name="y">输入数</param>
        /// <returns></returns>
        internal static double Mod(double x, double y)
        {
            // A NaN operand propagates as NaN.
            if (double.IsNaN(x) || double.IsNaN(y))
                return double.NaN;
            // A zero divisor returns x unchanged rather than NaN.
            if (y == 0)
                return x;
            // Values within 1e-10 of the divisor snap to 0, for the same reason as in Rem.
            if (Math.Abs(x - y) < 1e-10)
                return 0;

            // Floor-based modulus takes the sign of the divisor: Mod(-1, 3) is -1 - 3 *
            // floor(-1/3) = -1 + 3 = 2, and Mod(5, -3) is 5 + 3 * floor(-5/3) ... that is 5 -
            // (-3)(-2) = -1.
            double retValue = x - y * Math.Floor(x / y);

            // This correction adds y and applies only when a nonzero result still has the
            // opposite sign to y.
            if (retValue != 0 && Math.Sign(retValue) != Math.Sign(y))
                retValue += y;

            return retValue;
        }
        /// <summary>
        /// 作用同matlab.mod
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        internal static double[] Mod(double[] x, double y)
        {
            // Applies the scalar Mod to each element with the same divisor, returning a new array.
            return x.Select(num => ArrayUtility.Mod(num, y)).ToArray();
        }
        /// <summary>
        /// 作用同matlab.accumarray
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="rowIndices"></param>
        /// <param name="colIndices"></param>
        /// <param name="src"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        internal static T[,] AccumArray<T>(int[] rowIndices, int[] colIndices, T[] src, int[] size) where T : struct, IEquatable<T>, IFormattable
        {
            // size[0] is the row count and size[1] the column count of the output; indices are
            // zero-based.
            int rowCount = size[0];
            int colCount = size[1];

            // The three index and value arrays must line up one to one; an empty index array makes
            // Max throw before anything is built.
            if (rowIndices.Length != colIndices.Length)
                throw new Exception("行索引和列索引数组长度必须相等");
            if (rowIndices.Length != src.Length)
                throw new Exception("要累加的数组和行索引数组长度必须相等");
            if (rowCount < rowIndices.Max())
                throw new Exception("输出数组行数不能小于行索引的最大值");
            if (colCount < colIndices.Max())
                throw new Exception("输出数组列数不能小于列索引的最大值");

            // The output starts at default(T), zero for numeric types, so untouched cells stay
            // zero.
            T[,] retValue = new T[size[0], size[1]];

            dynamic num1;
            dynamic num2;
            // Repeated (row, column) pairs accumulate: rows [0, 0, 1], columns [1, 1, 0] and
            // values [2, 3, 4] give 5 at [0, 1] and 4 at [1, 0].
            for (int i = 0; i < rowIndices.Length; i++)
            {
                num1 = retValue[rowIndices[i], colIndices[i]];
                num2 = src[i];
                retValue[rowIndices[i], colIndices[i]] = (T)(num1 + num2);
            }

            return retValue;
        }

        #endregion

        #region 数组属性

        /// <summary>
        /// 数组的梯度，即后值减去前值除以两点的差值
        /// </summary>
        /// <param name="f"></param>
        /// <returns></returns>
        internal static double[] Gradient(double[] f)
        {
            // The sample positions are 0, 1, ..., n - 1, so the spacing is one and the result
            // depends only on f.
            int n = f.Length;
            double[] retValue = new double[n];
            double[] x = Generate.LinearRange(0, n - 1);

            // The two ends use one-sided differences; with a single element neither branch runs
            // and the result is [0].
            if (n > 1)
            {
                retValue[0] = (f[1] - f[0]) / ( x[1] - x[0]);
                retValue[n - 1] = (f[n - 1] - f[n - 2]) / (x[n - 1] - x[n - 2]);
            }
            if (n > 2)
            {
                // Interior points use centred differences over two steps: f = [1, 4, 9, 16] gives
                // [3, 4, 6, 7], where 4 = (9 - 1) / 2 and 6 = (16 - 4) / 2.
                for (int i = 1; i < n - 1; i++)
                {
                    retValue[i] = (f[i + 1] - f[i - 1]) / (x[i + 1] - x[i - 1]);
                }
            }

            return retValue;
        }
        /// <summary>
        /// 涉及到的函数：Arrays.product
        /// 求复数数组中所有元素的波前乘积
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        internal static Complex Product(this Complex[] x)
        {
            // The empty product is one, the multiplicative identity.
            if (x.Length == 0)
                return Complex.One;
            Complex retValue = Complex.One;

            for (int i = 0; i < x.Length; i++)
            {
                retValue = Complex.Multiply(retValue, x[i]);
            }

            return retValue;
        }
        /// <summary>
        /// 涉及到的函数：Arrays.product
        /// 求数组中所有元素的波前乘积
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        internal static double Product(this double[] x)
        {
            // Multiplies every element into a running product; an empty array gives 1.
            if (x.Length == 0)
                return 1;
            double retValue = 1;

            for (int i = 0; i < x.Length; i++)
            {
                retValue *= x[i];
            }

            return retValue;
        }
        /// <summary>
        /// 涉及到的函数：Arrays.product
        /// 求数组中所有元素的波前乘积
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        internal static int Product(this int[] x)
        {
            // Integer product with the same empty-array result of 1.
            if (x.Length == 0)
                return 1;
            int retValue = 1;

            for (int i = 0; i < x.Length; i++)
            {
                retValue *= x[i];
            }

            return retValue;
        }
        /// <summary>
        /// 检查两个数组绝对值的差是否小于容许误差
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="tolerance">容许误差</param>
        /// <returns></returns>
        internal static bool AreEqual(double[] x, double[] y, double tolerance = 1e-16)
        {
            // Element-wise comparison: the first pair whose absolute difference exceeds the
            // tolerance returns false, and an empty x returns true. The default tolerance of 1e-16
            // is below the spacing of doubles near 1, so in practice it asks for near-exact
            // equality.
            for (int i = 0; i < x.Length; i++)
            {
                if (Math.Abs(x[i] - y[i]) > tolerance)
                    return false;
            }
            return true;
        }
        /// <summary>
        /// 检查两个数组绝对值的差是否小于容许误差
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="tolerance">容许误差</param>
        /// <returns></returns>
        internal static bool AreEqual(Complex[] x, Complex[] y, double tolerance = 1e-16)
        {
            // Arrays of different lengths are unequal; otherwise each pair is compared by the
            // modulus of its difference.
            if (x.Length != y.Length)
                return false;
            for (int i = 0; i < x.Length; i++)
            {
                if (Complex.Abs(x[i] - y[i]) > tolerance)
                    return false;
            }
            return true;
        }

        #endregion

        #region 数组操作

        /// <summary>
        /// 将数组x中从index开始的count个值组成一个新的数组
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="index"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        internal static T[] SubArray<T>(this T[] x, int index, int count) where T : struct, IEquatable<T>, IFormattable
        {
            // A count of zero or less returns an empty array before any bounds check; otherwise
            // index + count must not pass the end, so x = [a, b, c, d] with (1, 2) gives [b, c].
            if (count <= 0)
                return new T[0];
            if (index + count > x.Length)
                throw new Exception("索引超出范围");

            T[] retValue = new T[count];
            Array.Copy(x, index, retValue, 0, count);

            return retValue;
        }
        /// <summary>
        /// 获取数组中指定索引元素组成的新数组
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="indices">索引数组</param>
        /// <returns></returns>
        internal static T[] SubArray<T>(this T[] x, int[] indices)
        {
            // Indices may repeat and come in any order, and the output follows them: [a, b, c]
            // with [2, 0, 2] gives [c, a, c]. An index at or past the end throws; an empty index
            // array gives an empty result.
            if (indices.Length == 0)
                return new T[0];
            if (indices.Max() >= x.Length)
                throw new Exception("索引超出范围");

            T[] retValue = new T[indices.Length];
            for (int i = 0; i < retValue.Length; i++)
            {
                retValue[i] = x[indices[i]];
            }

            return retValue;
        }
        /// <summary>
        /// 获取数组中满足匹配条件的元素组成的新数组
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="match">匹配条件</param>
        /// <returns></returns>
        internal static T[] SubArray<T>(this T[] x, Predicate<T> match)
        {
            // Keeps matching elements in their original order; the predicate runs once per
            // element.
            if (x.Length == 0)
                return new T[0];

            List<T> retValue = new List<T>();

            for (int i = 0; i < x.Length; i++)
            {
                if (match(x[i]))
                {
                    retValue.Add(x[i]);
                }
            }

            return retValue.ToArray();
        }
        /// <summary>
        /// 获取数组中等间隔的元素组成的新数组
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="stat">起点</param>
        /// <param name="step">步长</param>
        /// <param name="stop">终点</param>
        /// <returns></returns>
        internal static T[] SubArray<T>(this T[] x, int stat, int step, int stop)
        {
            // The positions from stat in steps of step up to stop are generated by MathNet and
            // then gathered through the index-array overload, which rejects any position past the
            // end.
            int[] indices = Generate.LinearRangeInt32(stat, step, stop);

            return x.SubArray(indices);
        }
        /// <summary>
        /// 获取二维数组中指定行或列 构成的新数组
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="index">行或列索引号</param>
        /// <param name="direction">是行还是列</param>
        /// <returns></returns>
        internal static T[] SubArray<T>(this T[,] x, int index, Direction direction = Direction.Column) where T : struct, IEquatable<T>, IFormattable
        {
            // Row copies row index (one value per column); Column, the default, copies column
            // index (one value per row).
            int rowCount = x.GetLength(0);
            int colCount = x.GetLength(1);

            // An index equal to or beyond the row or column count throws before any copy is made.
            if ((direction == Direction.Row && index + 1 > rowCount) ||
                (direction == Direction.Column && index + 1 > colCount))
                throw new Exception("索引超出范围");

            if (direction == Direction.Row)
            {
                T[] retValue = new T[colCount];
                for (int i = 0; i < colCount; i++)
                    retValue[i] = x[index, i];
                return retValue;
            }
            else
            {
                T[] retValue = new T[rowCount];
                for (int i = 0; i < rowCount; i++)
                    retValue[i] = x[i, index];
                return retValue;
            }
        }
        /// <summary>
        /// 获取二维数组中指定行或列 构成的新数组
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="indices">行或列索引号</param>
        /// <param name="direction">是行还是列</param>
        /// <returns></returns>
        internal static T[,] SubArray<T>(this T[,] x, int[] indices, Direction direction = Direction.Column) where T : struct, IEquatable<T>, IFormattable
        {
            // An empty index list yields a 0-by-0 array.
            if (indices.Length == 0)
                return new T[0, 0];

            int rowCount = x.GetLength(0);
            int colCount = x.GetLength(1);

            if ((direction == Direction.Row && indices.Last() >= rowCount) ||
                (direction == Direction.Column && indices.Last() >= colCount))
                throw new Exception("索引超出范围");

            // Row gathers whole rows in the order given, keeping every column; Column gathers
            // whole columns, keeping every row.
            if (direction == Direction.Row)
            {
                T[,] retValue = new T[indices.Length, colCount];
                for (int i = 0; i < indices.Length; i++)
                    for (int j = 0; j < colCount; j++)
                    {
                        retValue[i, j] = x[indices[i], j];
                    }

                return retValue;
            }
            else
            {
                T[,] retValue = new T[rowCount, indices.Length];
                for (int i = 0; i < rowCount; i++)
                    for (int j = 0; j < indices.Length; j++)
                    {
                        retValue[i, j] = x[i, indices[j]];
                    }
                return retValue;
            }
        }
        /// <summary>
        /// 获取二维数组从第index行/列开始的count行/列构成的新数组
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="index">开始行/列索引</param>
        /// <param name="count">行/列数</param>
        /// <param name="direction">是行还是列</param>
        /// <returns></returns>
        internal static T[,] SubArray<T>(this T[,] x, int index, int count, Direction direction = Direction.Column) where T : struct, IEquatable<T>, IFormattable
        {
            // Copies count consecutive rows or columns starting at index; for a 4-by-3 array, (1,
            // 2, Row) returns rows 1 and 2 as a 2-by-3 array.
            int rowCount = x.GetLength(0);
            int colCount = x.GetLength(1);

            if ((direction == Direction.Row && index + count > rowCount) ||
                (direction == Direction.Column && index + count > colCount))
                throw new Exception("索引超出范围");

            if (direction == Direction.Row)
            {
                T[,] retValue = new T[count, colCount];
                for (int i = index; i < index + count; i++)
                    for (int j = 0; j < colCount; j++)
                        retValue[i - index, j] = x[i, j];

                return retValue;
            }
            else
            {
                T[,] retValue = new T[rowCount, count];
                for (int i = 0; i < rowCount; i++)
                    for (int j = index; j < index + count; j++)
                        retValue[i, j - index] = x[i, j];

                return retValue;
            }
        }
        /// <summary>
        /// 取出行索引和列索引交叉处的元素组成一个新数组
        /// </summary>
        /// <param name="x"></param>
        /// <param name="rowIndices">行索引</param>
        /// <param name="colIndices">列索引</param>
        /// <returns></returns>
        internal static T[,] SubArray<T>(this T[,] x, int[] rowIndices, int[] colIndices) where T : struct, IEquatable<T>, IFormattable
        {
            // The result is every combination of the listed rows and columns: rows [2, 0] and
            // columns [1] give a 2-by-1 array holding x[2, 1] and x[0, 1].
            if (rowIndices.Max() > x.GetLength(0) - 1)
                throw new Exception("行索引超出范围");
            if (colIndices.Max() > x.GetLength(1) - 1)
                throw new Exception("列索引超出范围");

            T[,] retValue = new T[rowIndices.Length, colIndices.Length];

            for (int i = 0; i < rowIndices.Length; i++)
                for (int j = 0; j < colIndices.Length; j++)
                {
                    retValue[i, j] = x[rowIndices[i], colIndices[j]];
                }

            return retValue;
        }
        /// <summary>
        /// 截取二维数组的指定区域
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="startRowIndex">开始的行索引</param>
        /// <param name="rowCount">行数</param>
        /// <param name="startColIndex">开始的列索引</param>
        /// <param name="colCount">列数</param>
        /// <returns></returns>
        internal static T[,] SubArray<T>(this T[,] x, int startRowIndex, int rowCount, int startColIndex, int colCount) where T : struct, IEquatable<T>, IFormattable
        {
            // Both ranges are checked up front, then the rows are cut out first and the columns of
            // that slice second.
            if (startRowIndex + rowCount > x.GetLength(0))
                throw new Exception("行索引超出范围");
            if (startColIndex + colCount > x.GetLength(1))
                throw new Exception("列索引超出范围");

            return x.SubArray(startRowIndex, rowCount, Direction.Row).SubArray(startColIndex, colCount, Direction.Column);
        }
        /// <summary>
        /// 选取bool数组中为True的元素，并组成一个新数组；也可以理解成取出原数组中满足索引下标的元素，组成新数组
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="idxKeep">索引数组</param>
        /// <returns></returns>
        internal static T[] SubArray<T>(this T[] x, bool[] idxKeep) where T : struct, IEquatable<T>, IFormattable
        {
            // An empty mask returns an empty array before the length check, even if x is not
            // empty; otherwise each true entry keeps the element at the same position, so [a, b,
            // c] with [true, false, true] gives [a, c].
            if (idxKeep.Length == 0)
                return new T[0];
            if (x.Length != idxKeep.Length)
                throw new Exception("源数组和索引数组长度必须相等");

            List<T> retValue = new List<T>();

            for (int i = 0; i < idxKeep.Length; i++)
            {
                if (idxKeep[i])
                    retValue.Add(x[i]);
            }

            return retValue.ToArray();
        }
        /// <summary>
        /// 取出原二维数组中满足索引下标的元素，组成新数组
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="idxKeep">索引数组</param>
        /// <returns></returns>
        internal static T[] SubArray<T>(this T[,] x, bool[,] idxKeep, Direction direction = Direction.Column) where T : struct, IEquatable<T>, IFormattable
        {
            // The mask must have exactly the shape of x.
            if (x.GetLength(0) != idxKeep.GetLength(0) || x.GetLength(1) != idxKeep.GetLength(1))
                throw new Exception("源数组和索引数组维度必须相等");

            List<T> retValue = new List<T>();

            // Row reads the kept cells row by row and Column, the default, column by column, so
            // the same mask can give the elements in two different orders.
            if (direction == Direction.Row)
            {
                for (int i = 0; i < x.GetLength(0); i++)
                {
                    for (int j = 0; j < x.GetLength(1); j++)
                        if (idxKeep[i, j])
                            retValue.Add(x[i, j]);
                }
            }
            else
            {
                for (int i = 0; i < x.GetLength(1); i++)
                {
                    for (int j = 0; j < x.GetLength(0); j++)
                        if (idxKeep[j, i])
                            retValue.Add(x[j, i]);
                }
            }

            return retValue.ToArray();
        }
        /// <summary>
        /// 设置二维数组的某行
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="rowIndex"></param>
        /// <param name="subRow"></param>
        internal static void SetRow<T>(this T[,] x, int rowIndex, T[] subRow)
        {
            // Writes into x itself, so the caller's array changes; subRow must be exactly as long
            // as a row.
            int length = x.GetLength(1);
            if (length != subRow.Length)
                throw new Exception("数组长度不相等");
            for (int i = 0; i < length; i++)
            {
                x[rowIndex, i] = subRow[i];
            }
        }
        /// <summary>
        /// 设置二维数组的某列
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="columnIndex"></param>
        /// <param name="subColumn"></param>
        internal static void SetColumn<T>(this T[,] x, int columnIndex, T[] subColumn)
        {
            // Writes into x itself; subColumn must be exactly as long as a column.
            int length = x.GetLength(0);
            if (length != subColumn.Length)
                throw new Exception("数组长度不相等");
            for (int i = 0; i < length; i++)
            {
                x[i, columnIndex] = subColumn[i];
            }
        }
        /// <summary>
        /// 将一个一维数组替换成另一个目标数组的某行或某列，会更改目标数组的值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="src"></param>
        /// <param name="dst"></param>
        /// <param name="index">被替换数组所处的行或列的索引</param>
        /// <param name="direction">行或列</param>
        internal static void ReplaceSubArray<T>(T[] src, ref T[,] dst, int index, Direction direction)
        {
            // The vector must exactly fill one row (Row) or one column (Column) of dst, and dst's
            // contents are overwritten in place; an index outside dst throws during the copy.
            int rowCount = dst.GetLength(0);
            int colCount = dst.GetLength(1);
            if (direction == Direction.Row && src.Length != colCount)
                throw new Exception("行替换，替换数组长度必须等于目标数组的列数");
            if (direction == Direction.Column && src.Length != rowCount)
                throw new Exception("列替换，替换数组长度必须等于目标数组的行数");

            if (direction == Direction.Row)
            {
                for (int i = 0; i < src.Length; i++)
                {
                    dst[index, i] = src[i];
                }
            }
            else
            {
                for (int i = 0; i < src.Length; i++)
                {
                    dst[i, index] = src[i];
                }
            }
        }
        /// <summary>
        /// 替换二维数组的某一部分
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="src"></param>
        /// <param name="dst"></param>
        /// <param name="rowIndex"></param>
        /// <param name="columnIndex"></param>
        internal static void ReplaceSubArray<T>(T[,] src, ref T[,] dst, int rowIndex, int columnIndex) where T : struct, IEquatable<T>, IFormattable
        {
            // The whole of src is meant to land with its top-left corner at (rowIndex,
            // columnIndex) in dst.
            int rowCount = src.GetLength(0);
            int colCount = src.GetLength(1);

            // A start index equal to dst's size passes this check, and the loops below then copy
            // nothing.
            if (rowIndex > dst.GetLength(0) || columnIndex > dst.GetLength(1))
                throw new Exception("索引超出范围!");

            // Copying stops at dst's edges, so any part of src that overhangs is dropped: a 2-by-2
            // src placed at (2, 2) in a 3-by-3 dst writes only src[0, 0] into dst[2, 2].
            for (int i = rowIndex; i < Math.Min(rowIndex + rowCount, dst.GetLength(0)); i++)
                for (int j = columnIndex; j < Math.Min(columnIndex + colCount, dst.GetLength(1)); j++)
                {
                    dst[i, j] = src[i - rowIndex, j - columnIndex];
                }
        }
        /// <summary>
        /// 将一个二维数组替换成另一个目标数组的并排的几行或几列，会更改目标数组的值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="src"></param>
        /// <param name="dst"></param>
        /// <param name="indices">被替换的几行或几列的索引</param>
        /// <param name="direction">行或列</param>
        internal static void ReplaceSubArray<T>(T[,] src, ref T[,] dst, int[] indices, Direction direction) where T : struct, IEquatable<T>, IFormattable
        {
            // An empty index list leaves dst untouched.
            if (indices.Length == 0)
                return;
            if (direction == Direction.Row)
            {
                if (src.GetLength(1) != dst.GetLength(1))
                    throw new Exception("行替换，替换数组列数必须等于目标数组列数");
                if (src.GetLength(0) != indices.Length)
                    throw new Exception("行替换，替换数组行数必须等于索引数组长度");
            }
            else
            {
                if (src.GetLength(0) != dst.GetLength(0))
                    throw new Exception("列替换，替换数组行数必须等于目标数组行数");
                if (src.GetLength(1) != indices.Length)
                    throw new Exception("列替换，替换数组列数必须等于索引数组长度");
            }

            // The i-th row or column of src is written to row or column indices[i] of dst, so the
            // indices need not be consecutive or sorted.
            for (int i = 0; i < indices.Length; i++)
            {
                ReplaceSubArray(src.SubArray(i, direction), ref dst, indices[i], direction);
            }
        }
        /// <summary>
        /// 矩阵转置
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="src"></param>
        /// <returns></returns>
        internal static T[,] Transpose<T>(this T[,] src) where T : struct, IEquatable<T>, IFormattable
        {
            // The result swaps the dimensions: cell [i, j] of the output is src[j, i].
            T[,] retValue = new T[src.GetLength(1), src.GetLength(0)];
            for (int i = 0; i < retValue.GetLength(0); i++)
                for (int j = 0; j < retValue.GetLength(1); j++)
                {
                    retValue[i, j] = src[j, i];
                }
            return retValue;
        }
        /// <summary>
        /// 从某个索引值开始，插入另一个二维数组
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="src">原数组</param>
        /// <param name="insertArray">插入的数组</param>
        /// <param name="index">按行（列）插入的起始位置</param>
        /// <param name="direction">行或列</param>
        /// <returns></returns>
        internal static T[,] InsertArraySubset<T>(T[,] src, T[,] insertArray, int index, Direction direction) where T : struct, IEquatable<T>, IFormattable
        {
            // index may equal the row or column count, which appends the inserted block at the
            // end.
            int rowCount = src.GetLength(0);
            int colCount = src.GetLength(1);
            if ((direction == Direction.Row && index > rowCount) ||
                (direction == Direction.Column && index > colCount))
                throw new Exception("索引超出范围");
            if (direction == Direction.Row)
            {
                // For Row insertion the result gains the inserted rows, but its width is the
                // smaller of the two widths, so extra columns of the wider array are cut off.
                T[,] retValue = new T[rowCount + insertArray.GetLength(0), Math.Min(colCount, insertArray.GetLength(1))];

                for (int i = 0; i < retValue.GetLength(1); i++)
                {
                    // Each column is built in three runs: src rows before index, then the inserted
                    // rows, then the rest of src shifted down. Inserting one row into a 3-row src
                    // at index 1 gives src row 0, the new row, src row 1, src row 2.
                    for (int j = 0; j < index; j++)
                    {
                        retValue[j, i] = src[j, i];
                    }
                    for (int j = index; j < index + insertArray.GetLength(0); j++)
                    {
                        retValue[j, i] = insertArray[j - index, i];
                    }
                    for (int j = index + insertArray.GetLength(0); j < retValue.GetLength(0); j++)
                    {
                        retValue[j, i] = src[j - insertArray.GetLength(0), i];
                    }
                }

                return retValue;
            }
            else
            {
                // Column insertion mirrors the row case: the result gains the inserted columns and
                // its height is the smaller of the two heights.
                T[,] retValue = new T[Math.Min(rowCount, insertArray.GetLength(0)), colCount + insertArray.GetLength(1)];

                for (int i = 0; i < retValue.GetLength(0); i++)
                {
                    for (int j = 0; j < index; j++)
                    {
                        retValue[i, j] = src[i, j];
                    }
                    for (int j = index; j < index + insertArray.GetLength(1); j++)
                    {
                        retValue[i, j] = insertArray[i, j - index];
                    }
                    for (int j = index + insertArray.GetLength(1); j < retValue.GetLength(1); j++)
                    {
                        retValue[i, j] = src[i, j - insertArray.GetLength(1)];
                    }
                }

                return retValue;
            }
        }
        /// <summary>
        /// 按照目标大小，将原数组两边删去相同数量的元素，如果两边剩余的不是偶数，那么左边多删一个
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="size">数组的目标大小</param>
        /// <returns></returns>
        internal static T[] Center<T>(this T[] x, int size) where T : struct, IEquatable<T>, IFormattable
        {
            // A non-positive target size gives an empty array.
            if (size <= 0)
                return new T[0];
            // An array already no longer than size is returned as the same instance, not a copy.
            if (x.Length <= size)
                return x;

            // The start is the rounded-up half of the excess, so the left side loses the extra
            // element: length 7 with size 4 gives an excess of 3, a start of ceil(1.5) = 2, and
            // keeps elements 2 to 5.
            int index = (int)Math.Ceiling((x.Length - size) / 2.0);
            T[] retValue = new T[size];

            Array.Copy(x, index, retValue, 0, retValue.Length);

            return retValue;
        }
        /// <summary>
        /// 从数组中删除指定位置的元素（浅拷贝）
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x">输入的数组</param>
        /// <param name="index">要删除的下标值</param>
        /// <returns></returns>
        internal static T[] RemoveAt<T>(T[] x, int index) where T : struct, IEquatable<T>, IFormattable
        {
            // An index at or beyond the end returns x itself, not a copy; otherwise a new array
            // one shorter is built, and a negative index makes List.RemoveAt throw.
            if (index >= x.Length)
                return x;
            else
            {
                List<T> target = x.ToList();

                target.RemoveAt(index);

                return target.ToArray();
            }
        }
        /// <summary>
        /// 利用一维数组构建一个新的二维数组，方向为行或列
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="direction">方向，可以理解为构建的是二维数组的第m行或者第m列，m属于{，，，k-1}</param>
        /// <returns></returns>
        internal static T[,] BuildArray<T>(this T[] x, Direction direction = Direction.Row)
        {
            // Row produces a 1-by-n array holding x as its only row; Column produces an n-by-1
            // array.
            T[,] retValue;
            if (direction == Direction.Row)
            {
                retValue = new T[1, x.Length];
                retValue.SetRow(0, x);
            }
            else
            {
                retValue = new T[x.Length, 1];
                retValue.SetColumn(0, x);
            }

            return retValue;
        }
        /// <summary>
        /// 将两个一维数组首尾拼接成一个数组
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="src1"></param>
        /// <param name="src2"></param>
        /// <returns></returns>
        internal static T[] BuildArray<T>(this T[] src1, T[] src2)
        {
            // Returns the elements of src1 followed by those of src2 in a new array.
            return src1.Concat(src2).ToArray();
        }
        /// <summary>
        /// 拼接两个一维数组组成的二维数组，方向为行或列。
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="src1"></param>
        /// <param name="src2"></param>
        /// <param name="direction">指明两个一维数组组成二维数组的第几行或者第几列</param>
        /// <returns></returns>
        internal static T[,] BuildArray<T>(this T[] src1, T[] src2, Direction direction)
        {
            // Row places src1 and src2 as rows 0 and 1 of a 2-by-n array; Column places them as
            // columns 0 and 1 of an n-by-2 array.
            if (src1.Length != src2.Length)
                throw new Exception("数组长度必须相等");
            T[,] retValue;
            if (direction == Direction.Row)
                retValue = new T[2, src1.Length];
            else
                retValue = new T[src1.Length, 2];
            ReplaceSubArray(src1, ref retValue, 0, direction);
            ReplaceSubArray(src2, ref retValue, 1, direction);
            return retValue;
        }
        /// <summary>
        /// 合并一个一维数组和一个二维数组
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="src1"></param>
        /// <param name="src2"></param>
        /// <returns></returns>
        internal static T[,] BuildArray<T>(this T[] src1, T[,] src2, Direction direction = Direction.Column) where T : struct, IEquatable<T>, IFormattable
        {
            // The vector is first turned into a one-row or one-column array so the two-dimensional
            // BuildArray can join it ahead of src2: above it for Row, to its left for Column.
            T[,] array;
            if (direction == Direction.Row)
                array = new T[1, src1.Length];
            else
                array = new T[src1.Length, 1];
            ReplaceSubArray(src1, ref array, 0, direction);
            return BuildArray(array, src2, direction);
        }
        /// <summary>
        /// 合并一个一维数组和一个二维数组
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="src1"></param>
        /// <param name="src2"></param>
        /// <returns></returns>
        internal static T[,] BuildArray<T>(this T[,] src1, T[] src2, Direction direction = Direction.Column) where T : struct, IEquatable<T>, IFormattable
        {
            // Same wrapping as the previous overload, but the vector goes after src1: below it for
            // Row, to its right for Column.
            T[,] array;
            if (direction == Direction.Row)
                array = new T[1, src2.Length];
            else
                array = new T[src2.Length, 1];
            ReplaceSubArray(src2, ref array, 0, direction);
            return BuildArray(src1, array, direction);
        }
        /// <summary>
        /// 合并两个二维数组，方向为行或列
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="src1"></param>
        /// <param name="src2"></param>
        /// <param name="direction">合并的方向</param>
        /// <returns></returns>
        internal static T[,] BuildArray<T>(this T[,] src1, T[,] src2, Direction direction = Direction.Column) where T : struct, IEquatable<T>, IFormattable
        {
            // Row stacks src2 beneath src1 and Column places it to the right; the other dimension
            // is the smaller of the two, and ReplaceSubArray's edge clipping drops the surplus. A
            // 2-by-3 on top of a 1-by-2 gives a 3-by-2 array.
            T[,] retValue;
            if (direction == Direction.Row)
            {
                retValue = new T[src1.GetLength(0) + src2.GetLength(0), Math.Min(src1.GetLength(1), src2.GetLength(1))];
                ReplaceSubArray(src1, ref retValue, 0, 0);
                ReplaceSubArray(src2, ref retValue, src1.GetLength(0), 0);
            }
            else
            {
                retValue = new T[Math.Min(src1.GetLength(0), src2.GetLength(0)), src1.GetLength(1) + src2.GetLength(1)];
                ReplaceSubArray(src1, ref retValue, 0, 0);
                ReplaceSubArray(src2, ref retValue, 0, src1.GetLength(1));
            }
            return retValue;
        }
        /// <summary>
        /// 将长度可能不相同的多个一维数组拼接成一个矩阵，行数等于原来的数组的个数，列数为原来数组中最小的列数
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="sourceArrays"></param>
        /// <returns></returns>
        internal static T[,] BuildArray<T>(params T[][] sourceArrays) where T : struct, IEquatable<T>, IFormattable
        {
            // The output width is the shortest input length, so longer arrays are cut: [1, 2, 3]
            // and [4, 5] give [[1, 2], [4, 5]]. At least one array must be passed, since element 0
            // is read first.
            int num = sourceArrays[0].Length;
            for (int i = 1; i < sourceArrays.Length; i++)
            {
                if (sourceArrays[i].Length.CompareTo(num) < 0)
                {
                    num = sourceArrays[i].Length;
                }
            }
            T[,] retValue = new T[sourceArrays.Length, num];
            for (int i = 0; i < sourceArrays.Length; i++)
                for (int j = 0; j < num; j++)
                {
                    retValue[i, j] = sourceArrays[i][j];
                }
            return retValue;
        }
        /// <summary>
        /// 将数组从指定索引处拆分成两个新的数组，该索引处的元素归入第二个数组
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="src"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        internal static (T[], T[]) SplitArray<T>(T[] src, int index) where T : struct, IEquatable<T>, IFormattable
        {
            T[] src1;
            T[] src2;

            // Index 0 returns null as the first part and src itself, not a copy, as the second.
            if (index == 0)
            {
                src1 = null;
                src2 = src;
            }
            else if (index >= src.Length)
            {
                // An index at or past the end returns src itself as the first part and null as the
                // second.
                src1 = src;
                src2 = null;
            }
            else
            {
                // Otherwise both parts are new copies, and the element at index begins the second:
                // [1, 2, 3, 4] split at 1 gives [1] and [2, 3, 4].
                src1 = new T[index];
                src2 = new T[src.Length - index];
                Array.Copy(src, 0, src1, 0, index);
                Array.Copy(src, index, src2, 0, src.Length - index);
            }

            return (src1, src2);
        }
        /// <summary>
        /// 将二维数组按行（列）从指定位置拆分
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="src"></param>
        /// <param name="index"></param>
        /// <param name="direction">拆分的方向</param>
        /// <returns></returns>
        internal static (T[,], T[,]) SplitArray<T>(T[,] src, int index, Direction direction) where T : struct, IEquatable<T>, IFormattable
        {
            T[,] src1;
            T[,] src2;

            int rowCount = src.GetLength(0);
            int colCount = src.GetLength(1);
            // Unlike the one-dimensional overload, an index beyond the row or column count throws
            // instead of returning the whole array.
            if ((direction == Direction.Row && index > rowCount) ||
                (direction == Direction.Column && index > colCount))
                throw new Exception("索引超出范围");

            // The edge cases match the one-dimensional version: index 0 gives (null, src) and an
            // index equal to the count gives (src, null), both sharing src rather than copying it.
            if (index == 0)
            {
                src1 = null;
                src2 = src;
            }
            else if ((direction == Direction.Row && index == rowCount) ||
                     (direction == Direction.Column && index == colCount))
            {
                src1 = src;
                src2 = null;
            }
            else if (direction == Direction.Row)
            {
                // In between, the leading index rows or columns form the first part and the
                // remainder the second, both copied through the block SubArray.
                src1 = src.SubArray(0, index, direction);
                src2 = src.SubArray(index, rowCount - index, direction);
            }
            else
            {
                src1 = src.SubArray(0, index, direction);
                src2 = src.SubArray(index, colCount - index, direction);
            }

            return (src1, src2);
        }
        /// <summary>
        /// 将多行数组沿向横向（第二维）合并为一个一维数组，其长度等于多行数组中最短行的长度
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="sourceArrays"></param>
        /// <returns></returns>
        internal static T[] Interleave<T>(params T[][] sourceArrays) where T : struct, IEquatable<T>, IFormattable
        {
            // Only as many elements per array as the shortest input are used; any longer tails are
            // dropped.
            int num = sourceArrays[0].Length;
            for (int i = 1; i < sourceArrays.Length; i++)
            {
                if (sourceArrays[i].Length.CompareTo(num) < 0)
                {
                    num = sourceArrays[i].Length;
                }
            }
            // Elements are taken round-robin, one from each array in turn: [1, 2, 3] and [4, 5]
            // use two elements each and give [1, 4, 2, 5].
            T[] retValue = new T[num * sourceArrays.Length];
            for (int i = 0; i < retValue.Length; i++)
            {
                retValue[i] = sourceArrays[i % sourceArrays.Length][i / sourceArrays.Length];
            }
            return retValue;
        }
        /// <summary>
        /// 将原数组每间隔count取出来组成新数组 
        /// 原数组长为N
        /// 则返回的子数组共有count个
        /// 子数组大小为N/count
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="src"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        internal static T[][] Decimate<T>(T[] src, int count) where T : struct, IEquatable<T>, IFormattable
        {
            // Sub-array i takes every count-th element starting at i. For a source of length 7 and
            // count 3, each part has 7 / 3 = 2 elements: [s0, s3], [s1, s4] and [s2, s5]; s6 is
            // left out.
            T[][] retValue = new T[count][];

            for (int i = 0; i < count; i++)
            {
                retValue[i] = new T[src.Length / count];
                for (int j = 0; j < src.Length / count; j++)
                {
                    retValue[i][j] = src[i + j * count];
                }
            }

            return retValue;
        }
        /// <summary>
        /// 将数组循环移位count个元素，count为正时向后移，为负时向前移
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="src"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        internal static T[] CircularShift<T>(T[] src, int count) where T : struct, IEquatable<T>, IFormattable
        {
            // src must not be empty, because its length is the modulus below.
            T[] retValue = new T[src.Length];

            // Shifts wrap modulo the length, so a shift of 7 on five elements acts like a shift of
            // 2.
            int num = Math.Abs(count) % src.Length;

            // A positive count moves elements toward the end: [1, 2, 3, 4, 5] shifted by 2 copies
            // the last two to the front, giving [4, 5, 1, 2, 3].
            if (count >= 0)
            {
                Array.Copy(src, src.Length - num, retValue, 0, num);
                Array.Copy(src, 0, retValue, num, src.Length - num);
            }
            else
            {
                // A negative count moves elements toward the start: shifting the same array by -2
                // gives [3, 4, 5, 1, 2].
                Array.Copy(src, 0, retValue, src.Length - num, num);
                Array.Copy(src, num, retValue, 0, src.Length - num);
            }

            return retValue;
        }
        /// <summary>
        /// 将二维数组沿行方向（逐列）或列方向（逐行）循环移位count个元素
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="src"></param>
        /// <param name="count"></param>
        /// <param name="direction">行或列</param>
        /// <returns></returns>
        internal static T[,] CircularShift<T>(T[,] src, int count, Direction direction = Direction.Row) where T : struct, IEquatable<T>, IFormattable
        {
            // Row shifts each column along the row axis (down the rows for a positive count), so a
            // single column [[1], [2], [3]] shifted by 1 becomes [[3], [1], [2]]. Each shifted
            // line is written back into src itself, and src is returned, so the caller's array is
            // changed.
            if (direction == Direction.Row)
            {
                for (int i = 0; i < src.GetLength(1); i++)
                {
                    ReplaceSubArray(CircularShift(src.SubArray(i, Direction.Column), count), ref src, i, Direction.Column);
                }
            }
            else
            {
                // Column shifts each row along its columns, moving elements to the right for a
                // positive count.
                for (int i = 0; i < src.GetLength(0); i++)
                {
                    ReplaceSubArray(CircularShift(src.SubArray(i, Direction.Row), count), ref src, i, Direction.Row);
                }
            }
            return src;
        }
        /// <summary>
        /// 将一个长度大于给定长度的数组重新调整大小将超出的部分成为一个新数组添加到这个数组相同的位置上（下标相同）,直到整个数组长度等于给定长度 
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="src"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        internal static T[] DataWrap<T>(T[] src, int length) where T : struct, IEquatable<T>, IFormattable
        {
            // The source vector is cut up by MatrixUtility.Buffer with the requested length; row i
            // of that matrix is then summed into element i of the result using run-time addition.
            Matrix<T> target = MatrixUtility.Buffer(CreateVector.DenseOfArray(src), length, 0, false);

            T[] retValue = new T[length];

            for (int i = 0; i < target.RowCount; i++)
                for (int j = 0; j < target.ColumnCount; j++)
                {
                    retValue[i] += (dynamic)target[i, j];
                }
            return retValue;
        }
        /// <summary>
        /// 将一维数组根据行数重新构建成二维数组，方向为按行或者按列构建
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="src"></param>
        /// <param name="rows">行数</param>
        /// <param name="direction">方向</param>
        /// <returns></returns>
        internal static T[,] Reshape<T>(T[] src, int rows, Direction direction = Direction.Column) where T : struct, IEquatable<T>, IFormattable
        {
            // A column-ordered reshape fills down columns: src[i + j*rows]. A row-ordered reshape
            // fills across rows: src[i*cols + j].
            if (src.Length % rows != 0)
                throw new Exception("行数不能被元素总数整除!");

            // The column count is the element count divided by rows, after the divisibility check
            // above. For [1, 2, 3, 4, 5, 6] with rows = 2, Column gives [[1, 3, 5], [2, 4, 6]] and
            // Row gives [[1, 2, 3], [4, 5, 6]].
            int cols = src.Length / rows;

            T[,] retValue = new T[rows, cols];

            if (direction == Direction.Row)
                for (int i = 0; i < rows; i++)
                    for (int j = 0; j < cols; j++)
                    {
                        retValue[i, j] = src[i * cols + j];
                    }
            else
                for (int i = 0; i < rows; i++)
                    for (int j = 0; j < cols; j++)
                    {
                        retValue[i, j] = src[i + j * rows];
                    }

            return retValue;
        }
        /// <summary>
        /// 将二维数组按照行数，按行或列重新调整成形状的数组
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="src"></param>
        /// <param name="rows">行数</param>
        /// <param name="direction">方向</param>
        /// <returns></returns>
        internal static T[,] Reshape<T>(T[,] src, int rows, Direction direction = Direction.Column) where T : struct, IEquatable<T>, IFormattable
        {
            // The element count must split evenly into the requested rows.
            if (src.Length % rows != 0)
                throw new Exception("列数不能被元素总数整除!");

            // The array is flattened and refilled in the same order, so a Column reshape of [[1,
            // 2, 3], [4, 5, 6]] to 3 rows reads [1, 4, 2, 5, 3, 6] and gives [[1, 5], [4, 3], [2,
            // 6]].
            return Reshape(Reshape(src, direction), rows, direction);
        }
        /// <summary>
        /// 将二维数组按照列方向压平为一维数组
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="src"></param>
        /// <param name="direction">按行链接还是列链接</param>
        /// <returns></returns>
        internal static T[] Reshape<T>(T[,] src, Direction direction = Direction.Column) where T : struct, IEquatable<T>, IFormattable
        {
            // Column, the default, flattens column by column and Row flattens row by row: [[1, 2],
            // [3, 4]] gives [1, 3, 2, 4] for Column and [1, 2, 3, 4] for Row.
            T[] retValue = new T[src.Length];

            if (direction == Direction.Column)
                for (int k = 0; k < src.GetLength(1); k++)
                    for (int l = 0; l < src.GetLength(0); l++)
                    {
                        retValue[l + src.GetLength(0) * k] = src[l, k];
                    }
            else
                for (int k = 0; k < src.GetLength(1); k++)
                    for (int l = 0; l < src.GetLength(0); l++)
                    {
                        retValue[k + src.GetLength(1) * l] = src[l, k];
                    }

            return retValue;
        }
        /// <summary>
        /// 补充逆序排序方法
        /// </summary>
        /// <param name="x"></param>
        /// <param name="sortDirection"></param>
        /// <returns></returns>
        internal static (int[], int[]) Sort(int[] x, SortDirection sortDirection = SortDirection.Ascend)
        {
            // Each value is keyed by its original position, so sorting the pairs by value carries
            // the positions along.
            Dictionary<int, int> dict = new Dictionary<int, int>();
            int[] index;

            for (int i = 0; i < x.Length; i++)
            {
                dict.Add(i, x[i]);
            }
            // LINQ OrderBy and OrderByDescending are stable, so equal values keep their original
            // relative order.
            if (sortDirection == SortDirection.Ascend)
                dict = dict.OrderBy(o => o.Value)
                       .ToDictionary(p => p.Key, o => o.Value); //实现按value排序
            else
                dict = dict.OrderByDescending(o => o.Value)
                       .ToDictionary(p => p.Key, o => o.Value);

            // The keys read back are the original positions of the sorted values: [30, 10, 20]
            // ascending gives values [10, 20, 30] and positions [1, 2, 0].
            index = dict.Select(num => num.Key).ToArray();

            return (dict.Select(num => num.Value).ToArray(), index);
        }
        /// <summary>
        /// 对数组x按升序或降序排序，并保持第二个数组与第一个数组的下标关联
        /// </summary>
        /// <param name="x"></param>
        /// <param name="sortDirection"></param>
        /// <returns></returns>
        internal static (double[], int[]) Sort(this double[] x, SortDirection sortDirection = SortDirection.Ascend)
        {
            // Same approach as the integer Sort, keyed by original position.
            Dictionary<int, double> dict = new Dictionary<int, double>();
            int[] index;

            for (int i = 0; i < x.Length; i++)
            {
                dict.Add(i, x[i]);
            }
            // With the default double comparer, NaN sorts before every number, so it comes first
            // in ascending order and last in descending order.
            if (sortDirection == SortDirection.Ascend)
                dict = dict.OrderBy(o => o.Value)
                       .ToDictionary(p => p.Key, o => o.Value); //实现按value排序
            else
                dict = dict.OrderByDescending(o => o.Value)
                       .ToDictionary(p => p.Key, o => o.Value);

            index = dict.Select(num => num.Key).ToArray();

            return (dict.Select(num => num.Value).ToArray(), index);
        }
        /// <summary>
        /// 按大小对复数数组进行排序，并且获得排序后数组的下标
        /// </summary>
        /// <param name="x">输入的复数数组</param>
        /// <param name="sortDirection"></param>
        /// <param name="method">比较的方式，值越大用对应的幅值、实部或虚部大小作为比较依据反之越小</param>
        /// <returns></returns>
        internal static (Complex[], int[]) Sort(this Complex[] x, SortDirection sortDirection = SortDirection.Ascend, ComparisonMethod method = ComparisonMethod.Abs)
        {
            // Each complex value is keyed by its original position so its index can be returned
            // alongside it.
            Dictionary<int, Complex> dict = new Dictionary<int, Complex>();
            int[] index;

            for (int i = 0; i < x.Length; i++)
            {
                dict.Add(i, x[i]);
            }
            // The sort key is the modulus for Abs, the real part for Real and the imaginary part
            // for any other method; values with equal keys keep their original order.
            if (sortDirection == SortDirection.Ascend)
                if (method == ComparisonMethod.Abs)
                    dict = dict.OrderBy(o => o.Value.Magnitude)
                           .ToDictionary(p => p.Key, o => o.Value);
                else if (method == ComparisonMethod.Real)
                    dict = dict.OrderBy(o => o.Value.Real)
                           .ToDictionary(p => p.Key, o => o.Value);
                else
                    dict = dict.OrderBy(o => o.Value.Imaginary)
                           .ToDictionary(p => p.Key, o => o.Value);
            else if (method == ComparisonMethod.Abs)
                dict = dict.OrderByDescending(o => o.Value.Magnitude)
                       .ToDictionary(p => p.Key, o => o.Value); //实现按value排序
            else if (method == ComparisonMethod.Real)
                dict = dict.OrderByDescending(o => o.Value.Real)
                       .ToDictionary(p => p.Key, o => o.Value);
            else
                dict = dict.OrderByDescending(o => o.Value.Imaginary)
                       .ToDictionary(p => p.Key, o => o.Value);

            index = dict.Select(num => num.Key).ToArray();

            return (dict.Select(num => num.Value).ToArray(), index);
        }
        /// <summary>
        /// 对数组进行排序，返回排序后的结果组成的数组
        /// 如果是非数字数组，按ASCII码排序
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="src"></param>
        /// <param name="setOrder">排序的方向</param>
        /// <returns></returns>
        internal static T[] Unique<T>(T[] src, SetOrder setOrder = SetOrder.Stable) where T : struct, IEquatable<T>, IFormattable
        {
            // Duplicates are removed first, keeping the first occurrence of each value.
            T[] retValue = src.Distinct().ToArray();

            // Stable sorts ascending and Descend descending; any other SetOrder returns the values
            // in first-occurrence order. [3, 1, 3, 2] gives [1, 2, 3] for Stable and [3, 2, 1] for
            // Descend.
            if (setOrder == SetOrder.Stable)
                return retValue.OrderBy(x => x).ToArray();
            else if (setOrder == SetOrder.Descend)
                return retValue.OrderByDescending(x => x).ToArray();

            return retValue;
        }
        /// <summary>
        /// 以二维数组的某行或某列的元素值为依据，输出排序后的行或列不相同的二维数组
        /// </summary>
        /// <param name="x"></param>
        /// <param name="sortIndex">行或列索引</param>
        /// <param name="setOrder">排序方向</param>
        /// <param name="direction">行或列</param>
        /// <returns></returns>
        internal static double[,] Unique(double[,] x, int sortIndex = 0,
            SetOrder setOrder = SetOrder.Stable, Direction direction = Direction.Row)
        {
            // Row treats each row as one item and orders the distinct rows by their value in
            // column sortIndex; Column does the same with columns and row sortIndex.
            if (direction == Direction.Row)
            {
                // sortIndex must name an existing column, since each row is ordered by its entry
                // there.
                if (sortIndex >= x.GetLength(1))
                    throw new Exception("列索引超出范围");

                // The rows are wrapped as MathNet vectors and passed through Distinct before
                // ordering.
                var temp = MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.DenseOfArray(x).EnumerateRows().Distinct();

                // Stable orders ascending by the chosen entry, Descend descending, and any other
                // value keeps the order Distinct produced.
                if (setOrder == SetOrder.Stable)
                    return Matrix<double>.Build.DenseOfRows(temp.OrderBy(row => row[sortIndex])).ToArray();
                else if (setOrder == SetOrder.Descend)
                    return Matrix<double>.Build.DenseOfRows(temp.OrderByDescending(row => row[sortIndex])).ToArray();
                else
                    return Matrix<double>.Build.DenseOfRows(temp).ToArray();
            }
            else
            {
                // In the column case sortIndex must name an existing row.
                if (sortIndex >= x.GetLength(0))
                    throw new Exception("行索引超出范围");

                var temp = MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.DenseOfArray(x).EnumerateColumns().Distinct();

                if (setOrder == SetOrder.Stable)
                    return Matrix<double>.Build.DenseOfColumns(temp.OrderBy(col => col[sortIndex])).ToArray();
                else if (setOrder == SetOrder.Descend)
                    return Matrix<double>.Build.DenseOfColumns(temp.OrderByDescending(col => col[sortIndex])).ToArray();
                else
                    return Matrix<double>.Build.DenseOfColumns(temp).ToArray();
            }
        }
        /// <summary>
        /// 二维数组按行或列翻转
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <returns></returns>
        internal static T[,] Flip<T>(this T[,] x, Direction direction = Direction.Column) where T : struct, IEquatable<T>, IFormattable
        {
            // The result has the same shape as x.
            int rowCount = x.GetLength(0);
            int colCount = x.GetLength(1);

            T[,] retValue = new T[rowCount, colCount];

            for (int i = 0; i < rowCount; i++)
                for (int j = 0; j < colCount; j++)
                {
                    // Row reverses the order of the rows (top to bottom) and Column, the default,
                    // reverses the order of the columns (left to right): [[1, 2], [3, 4]] gives
                    // [[3, 4], [1, 2]] and [[2, 1], [4, 3]] respectively.
                    if (direction == Direction.Row)
                        retValue[i, j] = x[rowCount - i - 1, j];
                    else
                        retValue[i, j] = x[i, colCount - j - 1];
                }

            return retValue;
        }
        /// <summary>
        /// 截取数组范围内的数值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="lowRange"></param>
        /// <param name="highRange"></param>
        /// <returns></returns>
        internal static T[] Clip<T>(this T[] x, T lowRange, T highRange) where T : struct, IComparable<T>
        {
            // The input is copied first, and each element is compared in its original value, so
            // values below lowRange become lowRange and those above highRange become highRange:
            // [-1, 5, 12] clipped to 0..10 gives [0, 5, 10].
            T[] retValue = x.ToArray();

            for (int i = 0; i < x.Length; i++)
            {
                if (x[i].CompareTo(lowRange) < 0)
                    retValue[i] = lowRange;
                if (x[i].CompareTo(highRange) > 0)
                    retValue[i] = highRange;
            }

            return retValue;
        }
        /// <summary>
        /// 去掉数组前后的无意义的0值
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        internal static double[] RemoveZeros(this double[] x)
        {
            // An array of all zeros collapses to a single [0]; an empty array makes Max throw.
            if (x.Select(num => Math.Abs(num)).Max() == 0)
            {
                x = new double[1];
                return x;
            }

            // Trailing zeros are cut first, up to the last nonzero element.
            int lastIndex = Array.FindLastIndex(x, num => num != 0);

            if (lastIndex != -1)
                x = x.Take(lastIndex + 1).ToArray();

            // Leading zeros are then skipped, so [0, 0, 1, 2, 0] becomes [0, 0, 1, 2] and then [1,
            // 2]; zeros between nonzero values stay.
            int firstIndex = Array.FindIndex(x, num => num != 0);

            if (firstIndex > 0)
            {
                x = x.Skip(firstIndex).ToArray();
            }

            return x;
        }
        /// <summary>
        /// 求数组中的最大值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <returns></returns>
        internal static (T, int) Max<T>(T[] x) where T : struct, IComparable<T>, IEquatable<T>, IFormattable
        {
            // An empty array throws, since there is no first element to start from.
            if (x.Length == 0)
                throw new Exception("不能为空数组");

            int index = 0;
            T temp = x[0];

            // The comparison is strict, so ties keep the earliest index: [3, 7, 7] gives (7, 1).
            for (int i = 1; i < x.Length; i++)
            {
                if (x[i].CompareTo(temp) > 0)
                {
                    temp = x[i];
                    index = i;
                }
            }

            return (temp, index);
        }
        /// <summary>
        /// 按列或行求二维数组的最大值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="direction">行或列</param>
        /// <returns></returns>
        internal static (T[], int[]) Max<T>(T[,] x, Direction direction = Direction.Column)
            where T : struct, IComparable<T>, IEquatable<T>, IFormattable
        {
            T[] temp;
            int[] index;
            int rowCount = x.GetLength(0);
            int colCount = x.GetLength(1);

            // Row finds the maximum of each row and Column, the default, of each column; each
            // index is the position within that row or column.
            if (direction == Direction.Row)
            {
                temp = new T[rowCount];
                index = new int[rowCount];

                for (int i = 0; i < rowCount; i++)
                    (temp[i], index[i]) = Max(x.SubArray(i, direction));
            }
            else
            {
                temp = new T[colCount];
                index = new int[colCount];
                for (int i = 0; i < colCount; i++)
                    (temp[i], index[i]) = Max(x.SubArray(i, direction));
            }

            return (temp, index);
        }
        /// <summary>
        /// 求数组中的最小值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <returns></returns>
        internal static (T, int) Min<T>(T[] x) where T : struct, IComparable<T>, IEquatable<T>, IFormattable
        {
            // An empty array throws, as in Max.
            if (x.Length == 0)
                throw new Exception("不能为空数组");

            int index = 0;
            T temp = x[0];

            // Strict comparison keeps the first of several equal minima.
            for (int i = 1; i < x.Length; i++)
            {
                if (x[i].CompareTo(temp) < 0)
                {
                    temp = x[i];
                    index = i;
                }
            }

            return (temp, index);
        }
        /// <summary>
        /// 按列或行求二维数组的最小值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="direction">行或列</param>
        /// <returns></returns>
        internal static (T[], int[]) Min<T>(T[,] x, Direction direction = Direction.Column)
            where T : struct, IComparable<T>, IEquatable<T>, IFormattable
        {
            T[] temp;
            int[] index;

            int rowCount = x.GetLength(0);
            int colCount = x.GetLength(1);

            // Row gives one minimum per row and Column one per column, each with its position in
            // that line.
            if (direction == Direction.Row)
            {
                temp = new T[rowCount];
                index = new int[rowCount];
                for (int i = 0; i < rowCount; i++)
                    (temp[i], index[i]) = Min(x.SubArray(i, direction));
            }
            else
            {
                temp = new T[colCount];
                index = new int[colCount];
                for (int i = 0; i < colCount; i++)
                    (temp[i], index[i]) = Min(x.SubArray(i, direction));
            }

            return (temp, index);
        }
        /// <summary>
        /// 求出数组中的最大值和最小值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <returns></returns>
        internal static (T, int, T, int) MaxAndMin<T>(this T[] x) where T : struct, IComparable<T>, IEquatable<T>, IFormattable
        {
            // An empty array throws before any element is read.
            if (x.Length == 0)
                throw new Exception("不能为空数组");

            int maxIndex = 0;
            T temp = x[0];
            int minIndex = 0;
            T temp1 = x[0];

            // One pass tracks both extremes, each keeping its earliest position on ties: [4, 1, 9,
            // 1, 9] gives (9, 2, 1, 1).
            for (int i = 1; i < x.Length; i++)
            {
                if (x[i].CompareTo(temp) > 0)
                {
                    temp = x[i];
                    maxIndex = i;
                }
                if (x[i].CompareTo(temp1) < 0)
                {
                    temp1 = x[i];
                    minIndex = i;
                }
            }

            return (temp, maxIndex, temp1, minIndex);
        }
        /// <summary>
        /// 求数组指定范围内的最大值和最小值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="startIndex">开始索引，包含</param>
        /// <param name="endIndex">结束索引，不包含</param>
        /// <returns></returns>
        internal static (T, int, T, int) MaxAndMin<T>(T[] x, int startIndex, int endIndex) where T : IComparable<T>
        {
            // startIndex is inclusive and endIndex exclusive, and they are checked against the
            // array bounds.
            if (startIndex < 0 || endIndex > x.Length)
                throw new Exception("索引超出范围");

            int minIndex = startIndex;
            int maxIndex = startIndex;
            T min = x[startIndex];
            T max = x[startIndex];

            // Element startIndex seeds both extremes and the loop visits the rest of the range:
            // with startIndex 2 and endIndex 5, positions 3 and 4 are compared. If endIndex is not
            // past startIndex the loop does not run and x[startIndex] is returned as both.
            for (int i = 0; i < endIndex - startIndex - 1; i++)
            {
                if (x[startIndex + 1 + i].CompareTo(max) > 0)
                {
                    maxIndex = startIndex + 1 + i;
                    max = x[maxIndex];
                }
                if (x[startIndex + 1 + i].CompareTo(min) < 0)
                {
                    minIndex = startIndex + 1 + i;
                    min = x[minIndex];
                }
            }

            return (max, maxIndex, min, minIndex);
        }
        /// <summary>
        /// 求出二维数组中的最大值和最小值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <returns></returns>
        internal static (T, int[], T, int[]) MaxAndMin<T>(T[,] x) where T : IComparable<T>
        {
            // Both extremes start at x[0, 0] with index [0, 0]; an empty array makes that read
            // throw.
            int[] maxIndex = new int[2];
            int[] minIndex = new int[2];
            T max = x[0, 0];
            T min = x[0, 0];

            // The first pass finds the maximum in row-major order, keeping the first cell on ties.
            for (int i = 0; i < x.GetLength(0); i++)
                for (int j = 0; j < x.GetLength(1); j++)
                {
                    T temp = x[i, j];
                    if (temp.CompareTo(max) > 0)
                    {
                        max = temp;
                        maxIndex[0] = i;
                        maxIndex[1] = j;
                    }
                }
            // A second pass finds the minimum the same way; the returned index arrays are [row,
            // column].
            for (int i = 0; i < x.GetLength(0); i++)
                for (int j = 0; j < x.GetLength(1); j++)
                {
                    T temp = x[i, j];
                    if (temp.CompareTo(min) < 0)
                    {
                        min = temp;
                        minIndex[0] = i;
                        minIndex[1] = j;
                    }
                }

            return (max, maxIndex, min, minIndex);
        }
        /// <summary>
        /// 在数组array中，寻找满足match委托条件的元素数
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="array"></param>
        /// <param name="match"></param>
        /// <returns></returns>
        internal static int FindCount<T>(this T[] array, Predicate<T> match)
        {
            // Counts the elements for which the predicate returns true; an empty array gives 0.
            int retValue = 0;

            for (int i = 0; i < array.Length; i++)
            {
                if (match(array[i]))
                    retValue++;
            }

            return retValue;
        }
        /// <summary>
        /// 在示例数组中，寻找满足match委托条件的元素数
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="array"></param>
        /// <param name="match"></param>
        /// <returns></returns>
        internal static int FindCount<T>(this T[,] array, Predicate<T> match)
        {
            // Counts matching cells over the whole array.
            int retValue = 0;

            for (int i = 0; i < array.GetLength(0); i++)
                for (int j = 0; j < array.GetLength(1); j++)
                {
                    if (match(array[i, j]))
                        retValue++;
                }

            return retValue;
        }
        /// <summary>
        /// 在示例数组中，寻找满足match委托条件的元素数
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="array"></param>
        /// <param name="columnIndex">列索引</param>
        /// <param name="match"></param>
        /// <returns></returns>
        internal static int FindCount<T>(this T[,] array, int columnIndex, Predicate<T> match)
        {
            // Only the cells of the given column are tested, one per row.
            int retValue = 0;

            for (int i = 0; i < array.GetLength(0); i++)
                if (match(array[i, columnIndex]))
                    retValue++;

            return retValue;
        }
        /// <summary>
        /// 在数组中，寻找满足match委托条件的所有元素的索引
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="array"></param>
        /// <param name="match"></param>
        /// <returns></returns>
        internal static int[] FindAllIndex<T>(this T[] array, Predicate<T> match)
        {
            // Returns the positions of matching elements in ascending order; an empty array gives
            // an empty result.
            if (array.Length == 0)
                return new int[0];

            List<int> all = new List<int>();

            for (int i = 0; i < array.Length; i++)
            {
                if (match(array[i]))
                    all.Add(i);
            }

            return all.ToArray();
        }
        /// <summary>
        /// 在数组中，寻找满足match委托条件的所有元素的索引,并返回其在原始数组中的中的下标
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="array"></param>
        /// <param name="match"></param>
        /// <returns></returns>
        internal static int[] FindAllIndex<T>(this T[,] array, Predicate<T> match)
        {
            // Positions are column-major linear indices (row + column times row count): in a
            // 2-by-3 array, cell [1, 2] is reported as 5.
            List<int> all = new List<int>();

            for (int i = 0; i < array.GetLength(1); i++)
                for (int j = 0; j < array.GetLength(0); j++)
                {
                    if (match(array[j, i]))
                        all.Add(j + i * array.GetLength(0));
                }

            return all.ToArray();
        }

        #endregion

        #region 数组插值

        /// <summary>
        /// 在非单调递减数组中搜索与value最接近的点的索引，返回索引是小于或者大于目标值的最大或最小的索引
        /// </summary>
        /// <param name="x">样本点</param>
        /// <param name="value">目标值</param>
        /// <param name="searchSide">左还是右</param>
        /// <returns></returns>
        internal static int SearchSorted(double[] x, double value, SearchSide searchSide = SearchSide.Left)
        {
            // Every neighbouring difference must be zero or positive; a descending step anywhere
            // throws.
            if (Diff(x).Any(num => num < 0))
                throw new Exception("输入数组必须非单调递减");

            // For x = [1, 2, 2, 3] and value 2, Left gives 1 and Right gives 3; a value of 5 gives
            // 4 on either side.
            int retValue;

            // Left returns the first index whose value is at least value. Right returns the first
            // index whose value is greater than value. When nothing qualifies, Length is returned.
            if (searchSide == SearchSide.Left)
                retValue = Array.FindIndex(x, num => num >= value);
            else
                retValue = Array.FindIndex(x, num => num > value);

            if (retValue == -1)
                retValue = x.Length;

            return retValue;
        }
        /// <summary>
        /// 在升序数组x中寻找大于或小于数组value中元素值相邻的元素的索引，返回数组的形状与value维度相同
        /// </summary>
        /// <param name="x"></param>
        /// <param name="value"></param>
        /// <param name="searchSide"></param>
        /// <returns></returns>
        internal static int[] SearchSorted(double[] x, double[] value, SearchSide searchSide = SearchSide.Left)
        {
            // The sortedness check runs here and again inside each single-value search.
            if (Diff(x).Any(num => num < 0))
                throw new Exception("输入数组必须非单调递减");

            int[] retValue = new int[value.Length];

            // Each query is answered independently, so the result lines up one to one with value.
            for (int i = 0; i < value.Length; i++)
            {
                retValue[i] = SearchSorted(x, value[i], searchSide);
            }

            return retValue;
        }
        /// <summary>
        /// 在一维样本点及对应函数值列表中，由已知函数值列表寻找未知点对应的函数值
        /// </summary>
        /// <param name="x"></param>
        /// <param name="v"></param>
        /// <param name="xq"></param>
        /// <param name="interpMethod">插值方法</param>
        /// <returns></returns>
        internal static double[] Interp(double[] x, double[] v, double[] xq, InterpMethod interpMethod = InterpMethod.Linear)
        {
            // Each sample point needs exactly one sample value.
            if (x.Length != v.Length)
                throw new Exception("样本点和样本值的数组长度必须相等");

            double[] retValue;
            // Linear uses MathNet's linear spline; Akima, Pchip and Cubic pick the matching cubic
            // spline, with Cubic sharing the Pchip branch, and any other method falls back to a
            // natural cubic spline. The Sorted builders expect x in ascending order.
            if (interpMethod == InterpMethod.Linear)
            {
                var temp = LinearSpline.InterpolateSorted(x, v);
                retValue = xq.Select(num => temp.Interpolate(num)).ToArray();
            }
            else if (interpMethod == InterpMethod.Akima)
            {
                var temp = CubicSpline.InterpolateAkimaSorted(x, v);
                retValue = xq.Select(num => temp.Interpolate(num)).ToArray();
            }
            else if (interpMethod == InterpMethod.Pchip || interpMethod == InterpMethod.Cubic)
            {
                var temp = CubicSpline.InterpolatePchipSorted(x, v);
                retValue = xq.Select(num => temp.Interpolate(num)).ToArray();
            }
            else
            {
                var temp = CubicSpline.InterpolateNaturalSorted(x, v);
                retValue = xq.Select(num => temp.Interpolate(num)).ToArray();
            }

            return retValue;
        }
        /// <summary>
        /// 在一维样本点及对应函数值列表中，由已知函数值列表寻找未知点对应的函数值
        /// </summary>
        /// <param name="x"></param>
        /// <param name="v"></param>
        /// <param name="xq"></param>
        /// <param name="interpMethod">插值方法</param>
        /// <returns></returns>
        internal static Complex[] Interp(double[] x, Complex[] v, double[] xq, InterpMethod interpMethod = InterpMethod.Linear)
        {
            // The real and imaginary parts are interpolated as two separate real series with the
            // same method and recombined pair by pair.
            var v1 = v.Select(num => num.Real).ToArray();
            var v2 = v.Select(num => num.Imaginary).ToArray();

            var temp1 = Interp(x, v1, xq, interpMethod);
            var temp2 = Interp(x, v2, xq, interpMethod);

            return temp1.Zip(temp2, (a, b) => new Complex(a, b)).ToArray();
        }
        /// <summary>
        /// 在按行或按列摆放的样本点及样本值排列中，根据样本值由原来的样本点数内插成xq对应的样本点数，也就是11改成33，输出以输入的方向为主的二维数组
        /// </summary>
        /// <param name="x"></param>
        /// <param name="v"></param>
        /// <param name="xq"></param>
        /// <param name="interpMethod"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        internal static double[,] Interp(double[] x, double[,] v, double[] xq, InterpMethod interpMethod = InterpMethod.Linear, Direction direction = Direction.Column)
        {
            // With Row each row of v is a series sampled at x across the columns, so the output
            // has v's rows and one column per query point.
            if (direction == Direction.Row)
            {
                if (x.Length != v.GetLength(1))
                    throw new Exception("样本点和样本值的数组长度必须相等");

                // Each interpolated row is written into its own row of temp.
                double[,] temp = new double[v.GetLength(0), xq.Length];

                for (int i = 0; i < v.GetLength(0); i++)
                {
                    ReplaceSubArray(Interp(x, v.SubArray(i, direction), xq, interpMethod), ref temp, i, direction);
                }

                return temp;
            }
            else
            {
                if (x.Length != v.GetLength(0))
                    throw new Exception("样本点和样本值的数组长度必须相等");

                // With Column, the default, each column of v is a series sampled down the rows, so
                // the output has one row per query point and v's columns.
                double[,] temp = new double[xq.Length, v.GetLength(1)];

                for (int i = 0; i < v.GetLength(1); i++)
                {
                    ReplaceSubArray(Interp(x, v.SubArray(i, direction), xq, interpMethod), ref temp, i, direction);
                }

                return temp;
            }
        }
        /// <summary>
        /// 按小数下标取出数组的元素值，输入的分数下标必须在0，数组长度减一的范围内（包含最大最小值），小数下标取出相邻元素点线性数插值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="fractionalIndex"></param>
        /// <returns></returns>
        internal static T Interpolate<T>(T[] x, double fractionalIndex)
        {
            // Positions below zero clamp to the first element and positions at or beyond the last
            // index clamp to the last.
            if (fractionalIndex < 0.0)
                return x[0];
            if (fractionalIndex >= x.Length - 1)
                return x[x.Length - 1];
            if (fractionalIndex - Math.Floor(fractionalIndex) < double.MinValue)
                return x[(int)fractionalIndex];

            // Otherwise the value is a linear blend of the two neighbours: for x = [10, 20] and
            // position 0.25, it is (20 - 10) * 0.25 + 10 = 12.5. The arithmetic is bound at run
            // time, so T must support subtraction, multiplication by a double and addition.
            var offset = (int)Math.Floor(fractionalIndex);
            return ((dynamic)x[offset + 1] - (dynamic)x[offset]) * (fractionalIndex - offset) + x[offset];
        }
        /// <summary>
        /// 在数组中寻找与某阈值相交的点的下标
        /// </summary>
        /// <param name="x"></param>
        /// <param name="threshold"></param>
        /// <param name="startIndex"></param>
        /// <returns></returns>
        internal static double ThresholdInterpolate(double[] x, double threshold, double startIndex = 0.0)
        {
            // The start position must lie inside the array.
            if (startIndex >= x.Length)
                throw new Exception("索引超出范围");

            // A threshold at or below the first element reports position 0.
            if (threshold <= x[0])
                return 0.0;
            // A threshold above every element reports the last position.
            if (threshold > x.Max())
                return x.Length - 1;

            // An exact match anywhere in the array is returned as its whole-number position,
            // whatever startIndex is.
            double retValue = Array.FindIndex(x, num => num == threshold);
            if (retValue != -1.0)
                return retValue;

            // Otherwise the search starts at the rounded-up startIndex and takes the first segment
            // that brackets the threshold from below.
            for (var i = (int)Math.Ceiling(startIndex); i < x.Length - 1; i++)
            {
                if (x[i] <= threshold && x[i + 1] >= threshold)
                {
                    // The crossing is placed by linear interpolation inside that segment: x = [0,
                    // 2, 4] with threshold 3 brackets at i = 1 and gives 1 + (3 - 2) / (4 - 2) =
                    // 1.5.
                    retValue = i + (threshold - x[i]) / (x[i + 1] - x[i]);
                    break;
                }
            }
            return retValue;
        }
        /// <summary>
        /// 对数组进行FFT内插，使数组长度变为给定长度
        /// </summary>
        /// <param name="x"></param>
        /// <param name="length">内插目标长度</param>
        /// <returns></returns>
        internal static double[] InterpFFT(double[] x, int length)
        {
            // A target length of zero returns an empty array.
            if (length == 0)
                return new double[0];

            int sigLength = x.Length;
            int num;   // 抽取间隔

            // Lengthening keeps one output sample per interpolated sample.
            if (length > sigLength)
                num = 1;
            else
            {
                // To shorten, the signal is first lengthened by an integer factor past its own
                // length and then read back every num-th sample: 10 samples to 4 gives num =
                // floor(2.5) + 1 = 3, an interpolated length of 12, and samples 0, 3, 6 and 9.
                num = (int)Math.Floor((double)sigLength / length) + 1;
                length = num * length;
            }

            Complex[] temp = Fourier.Forward(x);

            // n1 is the number of spectrum bins up to and including the middle: ceil((N + 1) / 2),
            // so 3 for N = 4 and 3 for N = 5.
            int n1 = (int)Math.Ceiling((sigLength + 1) / 2.0);
            // Zeros are inserted between the low-frequency bins and the remaining upper bins, so
            // those upper bins move to the end of the longer spectrum. For N = 4 and length 8 the
            // layout is bins 0, 1, 2, four zeros, then bin 3.
            Complex[] freqMat = temp.Take(n1).Concat(new Complex[length - sigLength])
                                    .Concat(temp.Take(sigLength).Skip(n1))
                                    .ToArray();

            // 如果长度数偶数的情况，将中间的频点取1：2
            if (sigLength % 2 == 0)
            {
                freqMat[n1 - 1] /= 2;                          // 原数组的中间值，频谱除以2
                freqMat[n1 - 1 + length - sigLength] = freqMat[n1 - 1]; // 将原数组中间值的频谱分布在内插后的数组中间点
            }

            // The inverse transform of the padded spectrum gives the signal sampled length times
            // over the same span.
            var ifft = Fourier.Inverse(freqMat);

            // Every sample is scaled by length / sigLength, 8 / 4 = 2 in the example above, to
            // account for the longer transform.
            ifft = ifft.Select(value => value * length / sigLength).ToArray();

            // 得到周期信号
            List<double> retValue = new List<double>();
            // Only the real parts are kept, starting at sample 0 and stepping by num, so the
            // lengthening case keeps every sample.
            int i = 0;
            while (i < length)
            {
                retValue.Add(ifft[i].Real);
                i += num;
            }
            return retValue.ToArray();
        }

        #endregion

        #region 矩阵运算

        /// <summary>
        /// 将一个二维矩阵和一个向量以某个方向拼接，返回一个新的二位矩阵，如果维度不符合会抛出异常
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="direction">方向，满足矩阵维度的匹配</param>
        /// <returns></returns>
        internal static T[,] Concatenates<T>(T[,] x, T[] y, Direction direction = Direction.Column) where T : struct, IEquatable<T>, IFormattable
        {
            // The matrix is built with MathNet, so T must be an element type that library's
            // matrices support.
            var one = MathNet.Numerics.LinearAlgebra.CreateMatrix.DenseOfArray(x);
            // Row puts y beneath x as a new last row and needs y as long as a row; Column puts it
            // to the right as a new last column and needs y as long as a column. Stack and Append
            // reject other sizes.
            if (direction == Direction.Row)
            {
                var another = MathNet.Numerics.LinearAlgebra.CreateVector.DenseOfArray(y).ToRowMatrix();
                return one.Stack(another).ToArray();
            }
            else
            {
                var another = MathNet.Numerics.LinearAlgebra.CreateVector.DenseOfArray(y).ToColumnMatrix();
                return one.Append(another).ToArray();
            }

        }
        /// <summary>
        /// 将两个矩阵以某个方向拼接，返回一个新的二位矩阵，如果维度不符合会抛出异常
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        internal static T[,] Concatenates<T>(T[,] x, T[,] y, Direction direction = Direction.Column) where T : struct, IEquatable<T>, IFormattable
        {
            // Row stacks y beneath x (equal column counts) and Column, the default, appends y to
            // the right (equal row counts).
            var one = MathNet.Numerics.LinearAlgebra.CreateMatrix.DenseOfArray(x);
            var another = MathNet.Numerics.LinearAlgebra.CreateMatrix.DenseOfArray(y);

            if (direction == Direction.Row)
                return one.Stack(another).ToArray();
            else
                return one.Append(another).ToArray();
        }
        #endregion

        #region 重复

        /// <summary>
        /// rows行cols列矩阵，每个元素的值为value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="rows"></param>
        /// <param name="columns"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        internal static T[,] Repeat<T>(int rows, int columns, T value)
        {
            // Every cell of the rows-by-columns result holds the same value.
            T[,] retValue = new T[rows, columns];
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < columns; j++)
                {
                    retValue[i, j] = value;
                }
            }
            return retValue;
        }
        /// <summary>
        /// 将一个数组首尾相接重复一定倍数
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        internal static T[] Replicate<T>(T[] x, int count) where T : struct, IEquatable<T>, IFormattable
        {
            // The vector is placed in count columns and then flattened column by column, which
            // lays the copies end to end: [1, 2] with count 3 gives [1, 2, 1, 2, 1, 2].
            Direction direction = Direction.Column;
            return Reshape(Replicate(x, count, direction), direction);
        }
        /// <summary>
        /// 将一个数组按照行或列的方向进行一定倍数的重复
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="count"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        internal static T[,] Replicate<T>(T[] x, int count, Direction direction) where T : struct, IEquatable<T>, IFormattable
        {
            T[,] retValue;

            // Row makes a count-by-n array with x in every row; Column makes an n-by-count array
            // with x in every column.
            if (direction == Direction.Row)
                retValue = new T[count, x.Length];
            else
                retValue = new T[x.Length, count];

            for (int i = 0; i < count; i++)
            {
                ReplaceSubArray(x, ref retValue, i, direction);
            }

            return retValue;
        }
        /// <summary>
        /// 根据指定的倍数重复行数组或者列数组中的元素
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="rowFactor">指定的行值重复倍数</param>
        /// <param name="colFactor">指定的列值重复倍数</param>
        /// <returns></returns>
        internal static T[,] Replicate<T>(T[,] x, int rowFactor = 1, int colFactor = 1) where T : struct, IEquatable<T>, IFormattable
        {
            // The whole array is tiled rowFactor times down and colFactor times across: a 2-by-2
            // array with factors 2 and 3 becomes 4-by-6.
            int rowCount = x.GetLength(0);
            int colCount = x.GetLength(1);

            T[,] retValue = new T[rowCount * rowFactor, colCount * colFactor];

            for (int i = 0; i < rowFactor; i++)
                for (int j = 0; j < colFactor; j++)
                {
                    // Tile (i, j) starts at row i times the row count and column j times the
                    // column count.
                    ReplaceSubArray(x, ref retValue, i * rowCount, j * colCount);
                }

            return retValue;
        }
        /// <summary>
        /// 用指定倍数重复数组中的所有元素，返回一个新数组，重复倍数为1时返回原数组
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="n"></param>
        /// <returns></returns>
        internal static T[] RepeatElement<T>(T[] x, int n = 1) where T : struct, IEquatable<T>, IFormattable
        {
            // A factor of one returns x itself rather than a copy; otherwise each element is
            // repeated n times in place, so [1, 2] with n = 2 gives [1, 1, 2, 2].
            if (n == 1)
                return x;

            List<T> results = new List<T>();

            for (int i = 0; i < x.Length; i++)
            {
                var temp = Generate.Repeat(n, x[i]);
                results.AddRange(temp);
            }

            return results.ToArray();
        }
        /// <summary>
        /// 用指定倍数重复数组中的所有元素，返回一个新数组
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="src"></param>
        /// <param name="n"></param>
        /// <returns></returns>
        internal static T[] RepeatElement<T>(T[] src, int[] n) where T : struct, IEquatable<T>, IFormattable
        {
            // Each element has its own repeat count: [a, b] with [2, 0] gives [a, a], since a
            // count of zero drops that element.
            if (src.Length != n.Length)
                throw new Exception("数组大小必须相等");

            List<T> results = new List<T>();

            for (int i = 0; i < n.Length; i++)
            {
                var temp = Generate.Repeat(n[i], src[i]);
                results.AddRange(temp);
            }

            return results.ToArray();
        }

        #endregion

        #region 数值积分

        /// <summary>
        /// 计算一维数组离散点的梯形求和积分
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        internal static double Trapz(double[] x, double[] y)
        {
            // Each y value needs its own x position.
            if (x.Length != y.Length)
                throw new Exception("数组长度必须相等'");

            // Half of each interval width between neighbouring x values.
            var halvx = Diff(x).Select(num => num / 2).ToArray();
            // Each neighbouring pair of y is summed and multiplied by half its interval, the
            // trapezoid area. For x = [0, 1, 3] and y = [1, 2, 4], the areas are 1.5 and 6,
            // totalling 7.5.
            var dot = y.Take(y.Length - 1).Zip(y.Skip(1), (a, b) => a + b).ToArray().Zip(halvx, (a, b) => a * b).ToArray();

            return dot.Sum();
        }
        /// <summary>
        /// 二维数组沿某个方向梯形求和积分
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="direction">方向</param>
        /// <returns></returns>
        internal static double[] Trapz(double[] x, double[,] y, Direction direction = Direction.Column)
        {
            double[] retValue;

            // With Row each row of y is integrated across the columns, giving one value per row;
            // with Column, the default, each column is integrated down the rows, giving one value
            // per column.
            if (direction == Direction.Row)
            {
                if (x.Length != y.GetLength(1))
                    throw new Exception("数组长度必须相等'");

                retValue = new double[y.GetLength(0)];
                for (int j = 0; j < retValue.Length; j++)
                {
                    retValue[j] = Trapz(x, y.SubArray(j, direction));
                }
            }
            else
            {
                if (x.Length != y.GetLength(0))
                    throw new Exception("数组长度必须相等'");

                retValue = new double[y.GetLength(1)];
                for (int j = 0; j < retValue.Length; j++)
                {
                    retValue[j] = Trapz(x, y.SubArray(j, direction));
                }
            }

            return retValue;
        }
        /// <summary>
        /// 利用梯形求和积分法计算离散点的的累积积分
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        internal static double[] CumTrapz(double[] x)
        {
            // The spacing is one, so each trapezoid is just the mean of two neighbours: [1, 2, 4]
            // gives [1.5, 3].
            var y = x.Take(x.Length - 1).Zip(x.Skip(1), (a, b) => (a + b) / 2).ToArray();

            var retValue = new double[x.Length];
            // The running sums go in from position 1, leaving 0 at position 0: the example becomes
            // [0, 1.5, 4.5].
            Array.Copy(y.CumSum(false), 0, retValue, 1, y.Length);

            return retValue;
        }
        /// <summary>
        /// 计算离散点的的累积积分
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        internal static double[] CumTrapz(double[] x, double[] y)
        {
            // Each y value needs a matching x position.
            if (x.Length != y.Length)
                throw new Exception("数组长度必须相等'");

            var halfX = Diff(x).Select(num => num / 2).ToArray();
            var temp = y.Take(y.Length - 1).Zip(y.Skip(1), (a, b) => a + b).ToArray();

            temp = temp.Zip(halfX, (a, b) => a * b).ToArray();

            // A leading zero is prepended to the running sum of trapezoid areas, so the output is
            // as long as y: x = [0, 1, 3] and y = [1, 2, 4] give [0, 1.5, 7.5].
            return new double[1].Concat(temp.CumSum(false)).ToArray();
        }
        #endregion
    }
}
