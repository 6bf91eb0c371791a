using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics;
using ComplexExt = MathNet.Numerics.ComplexExtensions;
using Distribution = MathNet.Numerics.Distributions;
using System.Numerics;

namespace ZendaRio.JY.DSP.Utility.Spectrum
{
    /// <summary>
    /// 数组工具类
    /// </summary>
    static public class ArrayUtility
    {
        /// <summary>
        /// 两个数组对应元素取算数平均值
        /// </summary>
        /// <param name="src1"></param>
        /// <param name="src2"></param>
        /// <returns></returns>
        static public double[] Average(double[] src1, double[] src2)
        {
            // The length comes from src1 and src2 is checked against it before any element is
            // read, so arrays of different length throw instead of averaging a partial range.
            int length = src1.Length;

            if (length != src2.Length)
            {
                throw new Exception("输入数组元素个数必须相等");
            }

            double[] tempArray = new double[length];
            for (int i = 0; i < length; i++)
            {
                // The sum is divided by the int literal 2 but stays in double arithmetic, so the
                // result is not truncated: elements 3 and 4 average to 3.5.
                tempArray[i] = (src1[i] + src2[i]) / 2;
            }

            return tempArray;
        }

        /// <summary>
        /// 复数数组转实数和虚数数组
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        static public (double[] real,double[]imaginary) ComplexToRealImaginary(this Complex[] x)
        {
            // Splits each element into two parallel arrays of the same length, with element i of
            // both outputs coming from x[i]; an empty input returns two empty arrays. The tuple
            // order is real part first, imaginary part second.
            int length = x.Length;
            double[] realArray = new double[x.Length];
            double[] imagArray = new double[x.Length];

            for (int i = 0; i < length; i++)
            {
                realArray[i] = x[i].Real;
                imagArray[i] = x[i].Imaginary;
            }

            return (realArray, imagArray);
        }

        /// <summary>
        /// 求数组的平方根
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        static public double[] Sqrt(this int[] x)
        {
            // Each int is widened to double before Math.Sqrt, so the result can hold fractions and
            // negative inputs yield NaN instead of throwing: [9, 2, -4] gives [3, 1.414..., NaN].
            double[] tempArray = new double[x.Length];

            for (int i = 0; i < x.Length; i++)
            {
                tempArray[i] = Math.Sqrt(x[i]);
            }

            return tempArray;
        }

        /// <summary>
        /// 求数组的平方根
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        static public double[] Sqrt(this double[] x)
        {
            // Returns a new array and leaves x untouched; Math.Sqrt gives NaN for a negative
            // element and +Infinity for +Infinity.
            double[] tempArray = new double[x.Length];

            for (int i = 0; i < x.Length; i++)
            {
                tempArray[i] = Math.Sqrt(x[i]);
            }

            return tempArray;
        }

        /// <summary>
        /// 原地求数组的平方根
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        static public void Sqrt(ref double[] x)
        {
            // The caller's elements are overwritten. The array reference itself is never replaced
            // here, so every other reference to the same array sees the square roots as well.
            for (int i = 0; i < x.Length; i++)
            {
                x[i] = Math.Sqrt(x[i]);
            }
        }

        /// <summary>
        /// 求复数数组的平方根
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        static public Complex[] Sqrt(this Complex[] x)
        {
            // Complex.Sqrt returns the principal root, so a negative real input such as -4+0i
            // becomes 0+2i instead of the NaN the double overload would give.
            Complex[] tempArray = new Complex[x.Length];

            for (int i = 0; i < x.Length; i++)
            {
                tempArray[i] = Complex.Sqrt(x[i]);
            }

            return tempArray;
        }

        /// <summary>
        /// 求矩阵的平方根（矩阵中每一个元素求平方根）
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        static public double[,] Sqrt(this double[,] x)
        {
            // The result has the same rows x cols shape as x, and each element is rooted on its
            // own with no link between rows or columns.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            double[,] tempArray = new double[rows, cols];

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    tempArray[i, j] = Math.Sqrt(x[i, j]);
                }
            }

            return tempArray;
        }

        /// <summary>
        /// 原地求矩阵的平方根（矩阵中每一个元素求平方根）
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        static public void Sqrt(ref double[,] x)
        {
            // In-place matrix version: both dimensions are read once, and every element is
            // replaced by its square root without allocating a new matrix.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    x[i, j] = Math.Sqrt(x[i, j]);
                }
            }
        }

        /// <summary>
        /// 求数组指数次幂（数组中的每个数据求次幂）
        /// </summary>
        /// <param name="x"></param>
        /// <param name="exponent"></param>
        /// <returns></returns>
        static public int[] Power(this int[] x, int exponent = 2 )
        {
            int[] tempArray = new int[x.Length];

            for (int i = 0; i < x.Length; i++)
            {
                // Math.Pow works in double, and the cast back to int truncates toward zero: 3 with
                // exponent 2 gives 9.0 and then 9, while a negative exponent such as 2^-1 = 0.5
                // becomes 0.
                tempArray[i] = (int)Math.Pow(x[i], exponent);
            }

            return tempArray;
        }

        /// <summary>
        /// 求数组指数次幂（数组中的每个数据求次幂）
        /// </summary>
        /// <param name="x"></param>
        /// <param name="exponent"></param>
        /// <returns></returns>
        static public double[] Power(this double[] x, double exponent = 2)
        {
            double[] tempArray = new double[x.Length];

            for (int i = 0; i < x.Length; i++)
            {
                // With the default exponent 2, x.Power() squares each element (Norm uses it that
                // way). Math.Pow of a negative base with a fractional exponent is NaN, e.g.
                // (-8)^(1/3).
                tempArray[i] = Math.Pow(x[i], exponent);
            }

            return tempArray;
        }

        /// <summary>
        /// 原地求数组指数次幂（数组中的每个数据求次幂）
        /// </summary>
        /// <param name="x"></param>
        /// <param name="exponent"></param>
        /// <returns></returns>
        static public void Power(ref double[] x, double exponent = 2)
        {
            // In-place form of the double power: each element is replaced by Math.Pow(x[i],
            // exponent), and the same NaN rule for negative bases with fractional exponents
            // applies.
            for (int i = 0; i < x.Length; i++)
            {
                x[i] = Math.Pow(x[i], exponent);
            }
        }

        /// <summary>
        /// 求复数数组指数次幂（数组中的每个数据求次幂）
        /// </summary>
        /// <param name="x"></param>
        /// <param name="exponent"></param>
        /// <returns></returns>
        static public Complex[] Power(this Complex[] x, double exponent = 2)
        {
            Complex[] tempArray = new Complex[x.Length];

            for (int i = 0; i < x.Length; i++)
            {
                // Complex.Pow with a real exponent raises the complex value itself, not its
                // magnitude: (1+i)^2 = 2i. AbsolutePower gives the real |z|^p.
                tempArray[i] = Complex.Pow(x[i], exponent);
            }

            return tempArray;
        }

        /// <summary>
        /// 求二维矩阵指数次幂（数组中的每个数据求次幂）
        /// </summary>
        /// <param name="x"></param>
        /// <param name="exponent"></param>
        /// <returns></returns>
        static public double[,] Power(this double[,] x, double exponent = 2)
        {
            // A new matrix of the same shape receives Math.Pow of each element; the default
            // exponent squares elementwise and does not form a matrix product.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            double[,] tempArray = new double[rows, cols];

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    tempArray[i, j] = Math.Pow(x[i, j], exponent);
                }
            }
            return tempArray;
        }

        /// <summary>
        /// 原地求二维矩阵指数次幂（数组中的每个数据求次幂）
        /// </summary>
        /// <param name="x"></param>
        /// <param name="exponent"></param>
        /// <returns></returns>
        static public void Power(ref double[,] x, double exponent = 2)
        {
            // In-place elementwise power of a matrix: nothing is allocated, and the elements of x
            // are replaced row by row.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    x[i, j] = Math.Pow(x[i, j], exponent);
                }
            }
        }

        /// <summary>
        /// 根据参考实现文档，可保证x=quotient * y + r
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public (double remainder, double quotient) QuotientRemainder(double x, double y)
        {
            // Returns floored division as (remainder, quotient) so that x = quotient * y +
            // remainder; the remainder is listed first in the tuple, and every array overload
            // below keeps that order.
            double remainder, quotient;
            
            // A zero divisor does not throw: the quotient is reported as +Infinity and the
            // remainder as NaN, whatever the sign of x.
            if (y == 0)
            {
                remainder = double.NaN;
                quotient = double.PositiveInfinity;
            }
            else if(y == double.PositiveInfinity || y == double.NegativeInfinity)
            {
                // With an infinite divisor the quotient is fixed at 0 and the remainder at NaN,
                // whatever finite or infinite value x has.
                remainder = double.NaN;
                quotient = 0;
            }
            else if(x == double.NaN || y == double.NaN)
            {
                remainder = quotient = double.NaN;
            }
            else
            {
                // Math.Floor rounds the quotient toward negative infinity, so the remainder takes
                // the sign of y. For x=-7, y=5: -7/5 = -1.4, q = -2, r = -7 + 10 = 3. For x=7,
                // y=-5: q = -2, r = 7 - 10 = -3.
                quotient = Math.Floor(x / y);
                // The remainder is rebuilt from the floored quotient rather than taken from the %
                // operator, whose result would follow the sign of x instead (-7 % 5 is -2).
                remainder = x - y * quotient;
            }
            return (remainder, quotient);
        }

        /// <summary>
        /// 数组除法
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public (double[] remainderArray, double[] quotientArray) QuotientRemainder(this double[] x, double[] y)
        {
            // Only the first min(x.Length, y.Length) pairs are divided; the surplus tail of the
            // longer array is ignored and no exception is raised, so [7,8,9] over [2,3] gives two
            // results.
            int minLen = Math.Min(x.Length, y.Length);
            double[] quotientArray = new double[minLen];
            double[] remainderArray = new double[minLen];

            for (int i = 0; i < minLen; i++)
            {
                (remainderArray[i], quotientArray[i]) = QuotientRemainder(x[i], y[i]); 
            }

            return (remainderArray, quotientArray);
        }

        /// <summary>
        /// 数组除以某数
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public (double[] remainder, double[] quotient) QuotientRemainder(this double[] x, double y)
        {
            // Every element of x is divided by the same y, so a zero y fills all quotients with
            // +Infinity and all remainders with NaN, as in the scalar rule.
            int len = x.Length;
            double[] quotientArray = new double[len];
            double[] remainderArray = new double[len];

            for (int i = 0; i < len; i++)
            {
                (remainderArray[i], quotientArray[i]) = QuotientRemainder(x[i], y);
            }

            return (remainderArray, quotientArray);
        }

        /// <summary>
        /// 数除以数组
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public (double[] remainder, double[] quotient) QuotientRemainder(double x, double[] y)
        {
            // Here the scalar is the dividend and each y[i] a divisor: x=7 over [2,-2] gives
            // quotients [3,-4] and remainders [1,-1].
            int len = y.Length;
            double[] quotientArray = new double[len];
            double[] remainderArray = new double[len];

            for (int i = 0; i < len; i++)
            {
                (remainderArray[i], quotientArray[i]) = QuotientRemainder(x, y[i]);
            }

            return (remainderArray, quotientArray);
        }

        /// <summary>
        /// 根据参考实现文档，可保证x=quotient * y + r
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public (int remainder, int quotient) QuotientRemainder(int x, int y)
        {
            int remainder, quotient;
            
            // A zero divisor is not an error here: the remainder is x itself and the quotient 0,
            // so x = 0*0 + x still holds. Mod and Remainder inherit this rule for y = 0.
            if (y == 0)
            {
                remainder = x;
                quotient = 0;
            }
            else
            {
                // Dividing in double and then flooring gives floored division, whereas C# int
                // division truncates. For x=-7, y=2: -3.5 floors to -4 and r = -7 + 8 = 1, where
                // -7/2 and -7%2 would give -3 and -1.
                quotient = (int)Math.Floor((double)x / (double)y);
                remainder = x - y * quotient;
            }
            return (remainder, quotient);
        }

        /// <summary>
        /// 数组除法
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public (int[] remainderArray, int[] quotientArray) QuotientRemainder(this int[] x, int[] y)
        {
            // As in the double version, only the overlapping prefix of the two arrays is divided,
            // and each pair goes through the int rule above, including remainder = x when y[i] is
            // 0.
            int minLen = Math.Min(x.Length, y.Length);
            int[] quotientArray = new int[minLen];
            int[] remainderArray = new int[minLen];

            for (int i = 0; i < minLen; i++)
            {
                (remainderArray[i], quotientArray[i]) = QuotientRemainder(x[i], y[i]);
            }

            return (remainderArray, quotientArray);
        }

        /// <summary>
        /// 数组除以某数
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public (int[] remainder, int[] quotient) QuotientRemainder(this int[] x, int y)
        {
            // A shared int divisor: [-7, 7] over 2 gives quotients [-4, 3] and remainders [1, 1],
            // both floored.
            int len = x.Length;
            int[] quotientArray = new int[len];
            int[] remainderArray = new int[len];

            for (int i = 0; i < len; i++)
            {
                (remainderArray[i], quotientArray[i]) = QuotientRemainder(x[i], y);
            }

            return (remainderArray, quotientArray);
        }

        /// <summary>
        /// 数除以数组
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public (int[] remainder, int[] quotient) QuotientRemainder(int x, int[] y)
        {
            // Here one int dividend is split by each divisor in turn: 7 over [2, -2, 0] gives
            // quotients [3, -4, 0] and remainders [1, -1, 7].
            int len = y.Length;
            int[] quotientArray = new int[len];
            int[] remainderArray = new int[len];

            for (int i = 0; i < len; i++)
            {
                (remainderArray[i], quotientArray[i]) = QuotientRemainder(x, y[i]);
            }

            return (remainderArray, quotientArray);
        }

        /// <summary>
        /// 实部虚部数据转化为复数数组
        /// </summary>
        /// <param name="real"></param>
        /// <param name="imag"></param>
        /// <returns></returns>
        static public Complex[] RealImagToComplex(double[] real, double[] imag)
        {
            // The two arrays must have the same length, and element i pairs real[i] with imag[i];
            // two empty arrays give an empty complex array.
            if (real.Length != imag.Length)
            {
                throw new Exception("实部和虚部数组长度必须相等");
            }

            Complex[] tempArray = new Complex[real.Length];

            for (int i = 0; i < tempArray.Length; i++)
            {
                tempArray[i] = new Complex(real[i], imag[i]);
            }

            return tempArray;
        }

        /// <summary>
        /// 实部虚部数据转化为复数数组
        /// </summary>
        /// <param name="real"></param>
        /// <param name="imag"></param>
        /// <returns></returns>
        static public Complex[,] RealImagToComplex(double[,] real, double[,] imag)
        {
            // The shape is taken from real only and not compared with imag's. imag needs at least
            // as many rows and columns, or the indexing below throws IndexOutOfRangeException.
            int rows = real.GetLength(0);
            int cols = real.GetLength(1);

            Complex[,] tempArray = new Complex[rows, cols];
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    tempArray[i, j] = new Complex(real[i, j], imag[i, j]);
                }
            }

            return tempArray;
        }

        /// <summary>
        /// Frames x into the columns of a matrix, each n samples long, where consecutive columns
        /// share p samples and start n - p apart, and the last column is padded with default(T).
        /// For x = [1..6], n = 3, p = 1, the columns are [0,1,2], [2,3,4], [4,5,6]. n must exceed
        /// p, since n - p is used both as an array length and as the hop size.
        /// </summary>
        static public T[,] Buffer<T>(T[] x,int n, int p = 0, bool nodelay = false)
        {
            // The overlap must satisfy 0 <= p < x.Length, which also rules out an empty x because
            // no p can satisfy the test then.
            if(p <0 || p >= x.Length)
            {
                throw new Exception("重叠点数必须是小于信号长度的非负整数");
            }

            int start; 
            T[,] tempArray;

            if (nodelay)
            {
                // With nodelay the first column is simply the first n samples, with no leading
                // fill, so the next frame begins at sample n.
                tempArray = SubArray(x, 0, n).BuildArray(Direction.Column);
                start = n;
            }
            else
            {

                // Without nodelay the first frame holds only n - p real samples, and if x is
                // shorter than n - p the rest of temp stays default(T).
                T[] temp = new T[n - p];
                Array.Copy(x, 0, temp, 0, Math.Min(x.Length, n - p));
                // p default values go in front of the first n - p samples, so the first column is
                // n long: for n = 3, p = 1 it is [0, x0, x1].
                tempArray = new T[p].BuildArray(temp).BuildArray(Direction.Column);
                // The next column's new samples start right after those already used, at n - p.
                start = n - p;
            }

            // Each pass appends one column, until the start index passes the end of x.
            while(start < x.Length)
            {
                // Takes up to n - p new samples; near the end of x the count shrinks, e.g. only
                // [5,6] are left at start 4 of a 6-sample x.
                var tempColumn = SubArray(x, start, Math.Min(x.Length, start + n - p) - start);
                
                if(p != 0)
                {
                    // When frames overlap, the last p entries of the previous column are put in
                    // front of the new samples, so the last p samples of one column are the first
                    // p of the next: [2,3,4] follows [0,1,2] when p = 1.
                    tempColumn = SubArray<T>(tempArray, tempArray.GetLength(1) - 1, Direction.Column).SubArray(n - p, p).BuildArray(tempColumn);
                }
                if(tempColumn.Length < n)
                {
                    // A short final frame is padded with default(T) at the end up to n, e.g. [5]
                    // becomes [5, 0] when n = 2 and p = 0.
                    tempColumn = tempColumn.BuildArray(new T[n - tempColumn.Length]);
                }
                // The column is appended on the right; the matrix-vector BuildArray keeps the
                // smaller row count, and every column is n long here.
                tempArray = tempArray.BuildArray(tempColumn, Direction.Column);
                start += n - p;
            }
            return tempArray;
        }


        /// <summary>
        /// 根据维度反转数组
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <returns></returns>
        static public T[] Reverse<T>(this T[] x)
        {
            // x.ToArray makes a copy through LINQ, so the caller's array keeps its order and only
            // the copy is reversed: [1,2,3] returns [3,2,1].
            T[] tempArray = x.ToArray();
            Array.Reverse(tempArray);

            return tempArray;
        }

        /// <summary>
        /// 原地反转数组
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        static public void Reverse<T>(ref T[] x, int start, int end)
        {
            // start and end are inclusive indices, clamped to the array. Swapping pairs from both
            // ends toward the middle reverses only x[start..end]: [a,b,c,d,e] with start 1, end 3
            // gives [a,d,c,b,e]. When start >= end nothing moves, which the rotation in
            // CircularShift relies on for empty segments.
            start = Math.Max(start, 0);
            end = Math.Min(end, x.Length - 1);

            for(; start<end; start++, end--)
            {
                (x[end], x[start]) = (x[start], x[end]);
            }
        }

        /// <summary>
        /// 裁剪数组或者填充0
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        static public T[] TruncateOrZeroPad<T>(T[] x, int size)
        {
            // The result always has exactly size elements. A longer input is cut to its first size
            // elements; a shorter one is copied to the front and the rest stays default(T): [1,2]
            // with size 4 gives [1,2,0,0].
            T[] tempArray = new T[size];

            if (x.Length > size)
            {
                // The slice replaces the array allocated above, which is only used when x fits.
                tempArray = x.SubArray(0, size);
            }
            else
            {
                // Array.Copy with a length copies from index 0 of both arrays, so the trailing
                // positions of tempArray keep their zero/default values.
                Array.Copy(x, tempArray, x.Length);
            }
            return tempArray;
        }

        /// <summary>
        /// 判断数组中是否包含某元素，最小取值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        static public (T[] value,int[] apos,int[] bpos) Intersect<T>(T[] a,T[] b)
        {
            // IsMember tells, for each element of a, whether it occurs in b and at which first
            // index of b. For a = [5,1,5,3] and b = [3,5,7] this is mask [T,F,T,T] and positions
            // [1,-1,1,0].
            var IsMemberResult = IsMember(a, b);
            bool[] mask = IsMemberResult.isMember;
            int[] bpos = IsMemberResult.idxOfValue;
            // Positions in a that have a match in b: [0,2,3] in the example.
            int[] apos = FindAllIndex(mask, o => o);
            // bpos is narrowed to the matched elements of a, in the same order as apos: [1,1,0].
            bpos = bpos.SubArray(apos);
            // C lists the matched values of a in their order in a, with repeats: [5,5,3].
            var C = a.SubArray(apos);

            // Common values without duplicates, sorted ascending: [3,5]. An empty intersection
            // flows through as empty arrays and yields three empty results.
            var uniqueC = C.Unique(SetOrder.Ascend);

            // temp[i] is where uniqueC[i] first appears in C, so apos and bpos can be reordered to
            // follow the sorted values. In the example temp = [2,0], giving apos [3,0] and bpos
            // [0,1]: a[3] = b[0] = 3 and a[0] = b[1] = 5.
            int[] temp = new int[uniqueC.Length];
            for (int i=0;i<temp.Length;i++)
            {
                //获取数组中第一个满足值等于目标值的索引
                temp[i] = Array.FindIndex(C, num=>num.Equals(uniqueC[i]));
            }

            //将元素对齐到Unique后的顺序
            apos = apos.SubArray(temp);
            bpos = bpos.SubArray(temp);

            return (uniqueC, apos, bpos);
        }

        /// <summary>
        /// 按行索引替换二维数组某列中的部分元素
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="colIndex"></param>
        /// <param name="rowsIndices"></param>
        /// <param name="array"></param>
        static public void SetPartialColumn<T>(this T[,] x, int colIndex, int[] rowsIndices
            , T[] array)
        {
            // rowsIndices and array are paired by position. A repeated row index is written twice
            // and the later value stays; an index outside x throws IndexOutOfRangeException after
            // the earlier writes are done.
            if (rowsIndices.Length != array.Length)
            {
                throw new Exception("数组长度不相等");
            }

            for (int i = 0; i < array.Length; i++)
            {
                // Only the listed rows of column colIndex change; all other elements of x keep
                // their values.
                x[rowsIndices[i], colIndex] = array[i];
            }
        }

        /// <summary>
        /// 按列索引替换二维数组某行中的部分元素
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="rowIndex"></param>
        /// <param name="colIndices"></param>
        /// <param name="array"></param>
        static public void SetPartialRow<T>(this T[,] x, int rowIndex,int[] colIndices
            , T[] array)
        {
            // This is the row counterpart of SetPartialColumn: colIndices[i] receives array[i]
            // within row rowIndex, and a repeated column index keeps the last value written.
            if (colIndices.Length != array.Length)
            {
                throw new Exception("数组长度不相等");
            }

            for (int i = 0; i < array.Length; i++)
            {
                x[rowIndex, colIndices[i]] = array[i];
            }
        }

        #region Absolute

        /// <summary>
        /// 用向量表示的一维数组元素绝对值，复数取模
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <returns></returns>
        static public double[] Absolute(this double[] x)
        {
            // A new array of absolute values; -0.0 becomes 0.0, and NaN stays NaN.
            double[] tempArray = new double[x.Length];

            for (int i = 0; i < x.Length; i++)
            {
                tempArray[i] = Math.Abs(x[i]);
            }

            return tempArray;
        }

        /// <summary>
        /// 复数数组中的每个元素取模
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <returns></returns>
        static public double[] Absolute(this Complex[] x)
        {
            // Complex.Abs is the modulus sqrt(re^2 + im^2), so 3+4i gives 5, and the result is a
            // real array of the same length.
            double[] tempArray = new double[x.Length];

            for (int i = 0; i < x.Length; i++)
            {
                tempArray[i] = Complex.Abs(x[i]);
            }

            return tempArray;
        }

        /// <summary>
        /// 原地用向量表示的一维数组元素绝对值，复数取模
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <returns></returns>
        static public void Absolute(ref double[] x)
        {
            // In-place absolute values of a real vector; no array is allocated.
            for (int i = 0; i < x.Length; i++)
            {
                x[i] = Math.Abs(x[i]);
            }
        }

        /// <summary>
        /// 求二维数组中每个元素的绝对值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <returns></returns>
        static public double[,] Absolute(this double[,] x)
        {
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            double[,] tempArray = new double[rows, cols];

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    tempArray[i, j] = Math.Abs(x[i, j]);
                }
            }

            return tempArray;
        }

        /// <summary>
        /// 求二维数组中每个元素的绝对值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <returns></returns>
        static public int[,] Absolute(this int[,] x)
        {
            // Math.Abs on int throws OverflowException for int.MinValue, because its magnitude has
            // no int representation.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            int[,] tempArray = new int[rows, cols];

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    tempArray[i, j] = Math.Abs(x[i, j]);
                }
            }

            return tempArray;
        }

        /// <summary>
        /// 求二维数组中每个元素的绝对值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <returns></returns>
        static public void Absolute(ref double[,] x)
        {
            // In-place version for a real matrix: every element is replaced by its absolute value.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    x[i, j] = Math.Abs(x[i, j]);
                }
            }
        }

        /// <summary>
        /// 求二维数组中每个元素的绝对值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <returns></returns>
        static public void Absolute(ref int[,] x)
        {
            // In-place int version, with the same OverflowException for int.MinValue as the
            // copying overload.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    x[i, j] = Math.Abs(x[i, j]);
                }
            }
        }

        /// <summary>
        /// 求复数二维矩阵每个元素的模
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <returns></returns>
        static public double[,] Absolute(this Complex[,] x)
        {
            // Each complex element is mapped to its modulus, so the result is a real matrix of the
            // same shape.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            double[,] tempArray = new double[rows, cols];

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    tempArray[i, j] = Complex.Abs(x[i, j]);
                }
            }

            return tempArray;
        }

        /// <summary>
        /// 求复数数组模的指数次幂（数组中的每个数据（复数取模）求次幂）
        /// </summary>
        /// <param name="x"></param>
        /// <param name="exponent"></param>
        /// <returns></returns>
        static public double[] AbsolutePower(this Complex[] x, double exponent = 2)
        {
            double[] tempArray = new double[x.Length];

            for (int i = 0; i < x.Length; i++)
            {
                // The power is applied to the magnitude and not to the complex value, so the
                // result is real and non-negative: with the default 2, 3+4i gives 25, where Power
                // would give -7+24i.
                tempArray[i] = Math.Pow(Complex.Abs(x[i]), exponent);
            }

            return tempArray;
        }
        /// <summary>
        /// 求复数二维矩阵模的指数次幂（数组中的每个数据（复数取模）求次幂）
        /// </summary>
        /// <param name="x"></param>
        /// <param name="exponent"></param>
        /// <returns></returns>
        static public double[,] AbsolutePower(this Complex[,] x, double exponent = 2)
        {
            // Matrix form of AbsolutePower: |x[i,j]|^exponent for each element, so the default
            // exponent gives squared magnitudes.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            double[,] tempArray = new double[rows, cols];

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    tempArray[i, j] = Math.Pow(Complex.Abs(x[i, j]), exponent);
                }
            }
            return tempArray;
        }
        #endregion

        #region AccumArray
        /// <summary>
        /// 基于行索引与列索引将列向量数组x中的元素岁对应行列累加存储在新生成的元素全0的m*n的二维数组中
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="rowIndices"></param>
        /// <param name="colIndices"></param>
        /// <param name="x"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        static public double[,] AccumArray(int[] rowIndices, int[] colIndices, double[] x, int[] size)
        {
            // size holds the output dimensions; only size[0] (rows) and size[1] (columns) are
            // read.
            int m = size[0];
            int n = size[1];
            int len = rowIndices.Length;

            if (len != colIndices.Length)
            {
                throw new Exception("行索引和列索引数组长度必须相等");
            }

            if (len != x.Length)
            {
                throw new Exception("要累加的数组和行索引数组长度必须相等");
            }

            // rowIndices.Max() is LINQ's Max, which throws InvalidOperationException on an empty
            // index array, so at least one entry is required.
            if (m < rowIndices.Max())
            {
                throw new Exception("输出数组行数不能小于行索引的最大值");
            }

            if (n < colIndices.Max())
            {
                throw new Exception("输出数组列数不能小于列索引的最大值");
            }

            // The output starts at all zeros, and only the cells named by an index pair receive
            // values.
            double[,] tempArray = new double[m, n];
            for (int i = 0; i < len; i++)
            {
                // Repeated (row, col) pairs accumulate instead of overwriting. With rows [0,0,1],
                // cols [1,1,0], x [2,3,4] and size [2,2], the result is [[0,5],[4,0]].
                tempArray[rowIndices[i], colIndices[i]] += x[i];
            }
            return tempArray;
        }

        /// <summary>
        /// 基于行索引与列索引将列向量数组x中的元素岁对应行列累加存储在新生成的元素全0的m*n的二维数组中
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="rowIndices"></param>
        /// <param name="colIndices"></param>
        /// <param name="x"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        static public Complex[,] AccumArray(int[] rowIndices, int[] colIndices, Complex[] x, int[] size)
        {
            // The complex version follows the same rules: the output size comes from size, the
            // three inputs must have matching lengths, and cells not named stay 0+0i.
            int m = size[0];
            int n = size[1];
            int len = rowIndices.Length;

            if (len != colIndices.Length)
            {
                throw new Exception("行索引和列索引数组长度必须相等");
            }

            if (len != x.Length)
            {
                throw new Exception("要累加的数组和行索引数组长度必须相等");
            }

            if (m < rowIndices.Max())
            {
                throw new Exception("输出数组行数不能小于行索引的最大值");
            }

            if (n < colIndices.Max())
            {
                throw new Exception("输出数组列数不能小于列索引的最大值");
            }

            Complex[,] tempArray = new Complex[m, n];
            for (int i = 0; i < len; i++)
            {
                // Complex values are summed per cell, so two entries 1+i and 2-i at the same cell
                // give 3+0i.
                tempArray[rowIndices[i], colIndices[i]] += x[i];
            }
            return tempArray;
        }

        /// <summary>
        /// 基于行索引与列索引将列向量数组x中的元素岁对应行列累加存储在新生成的元素全0的m*n的二维数组中
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="rowIndices"></param>
        /// <param name="colIndices"></param>
        /// <param name="x"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        static public int[,] AccumArray(int[] rowIndices, int[] colIndices, int[] x, int[] size)
        {
            // The int version is identical apart from element type; the sums use unchecked int
            // addition, the C# default.
            int m = size[0];
            int n = size[1];
            int len = rowIndices.Length;

            if (len != colIndices.Length)
            {
                throw new Exception("行索引和列索引数组长度必须相等");
            }

            if (len != x.Length)
            {
                throw new Exception("要累加的数组和行索引数组长度必须相等");
            }

            if (m < rowIndices.Max())
            {
                throw new Exception("输出数组行数不能小于行索引的最大值");
            }

            if (n < colIndices.Max())
            {
                throw new Exception("输出数组列数不能小于列索引的最大值");
            }

            int[,] tempArray = new int[m, n];
            for (int i = 0; i < len; i++)
            {
                // As above, repeated index pairs accumulate their values into the same cell.
                tempArray[rowIndices[i], colIndices[i]] += x[i];
            }
            return tempArray;
        }
        #endregion

        #region Add

        /// <summary>
        /// 两个数组对应元素相加
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public double[] Add(this double[] x, double[] y)
        {
            // The length comes from x and y must match it exactly; unlike QuotientRemainder there
            // is no truncation to the shorter array.
            int length = x.Length;

            if(length != y.Length)
            {
                throw new Exception("输入数组长度必须相等");
            }

            double[] tempArray = new double[length];

            for (int i = 0; i < length; i++)
            {
                tempArray[i] = x[i] + y[i];
            }

            return tempArray;
        }

        /// <summary>
        /// 原地两个数组对应元素相加
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public void Add(ref double[] x, double[] y)
        {
            // Adds y into x element by element; only x changes, and y is only read.
            int length = x.Length;

            if (length != y.Length)
            {
                throw new Exception("输入数组长度必须相等");
            }

            for (int i = 0; i < length; i++)
            {
                x[i] += y[i];
            }

        }

        /// <summary>
        /// 两个数组对应元素相加
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public int[] Add(this int[] x, int[] y)
        {
            if (x.Length != y.Length)
            {
                throw new Exception("输入数组长度必须相等");
            }

            int[] tempArray = new int[x.Length];

            for (int i = 0; i < x.Length; i++)
            {
                // int addition is unchecked by default in C#, so a sum beyond int.MaxValue wraps
                // to a negative value instead of throwing.
                tempArray[i] = x[i] + y[i];
            }

            return tempArray;
        }

        /// <summary>
        /// 原地两个数组对应元素相加
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public void Add(ref int[] x, int[] y)
        {
            if (x.Length != y.Length)
            {
                throw new Exception("输入数组长度必须相等");
            }

            for (int i = 0; i < x.Length; i++)
            {
                x[i] += y[i];
            }
        }

        /// <summary>
        /// 两个复数数组对应元素相加
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public Complex[] Add(this Complex[] x, Complex[] y)
        {
            // Complex addition adds the real and imaginary parts separately: (1+2i) + (3-i) = 4+i.
            if (x.Length != y.Length)
            {
                throw new Exception("输入数组长度必须相等");
            }

            Complex[] tempArray = new Complex[x.Length];

            for (int i = 0; i < x.Length; i++)
            {
                tempArray[i] = x[i] + y[i];
            }

            return tempArray;
        }

        /// <summary>
        /// 原地两个数组对应元素相加
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public void Add(ref Complex[] x, Complex[] y)
        {
            if (x.Length != y.Length)
            {
                throw new Exception("输入数组长度必须相等");
            }

            for (int i = 0; i < x.Length; i++)
            {
                x[i] += y[i];
            }
        }

        /// <summary>
        /// 两个矩阵对应元素相加
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public double[,] Add(this double[,] x, double[,] y)
        {
            // The row and column counts are checked separately so that the message names the
            // dimension that differs.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            if (rows != y.GetLength(0))
            {
                throw new Exception("输入二维数组行数必须相等");
            }

            if (cols != y.GetLength(1))
            {
                throw new Exception("输入二维数组列数必须相等");
            }

            double[,] tempArray = new double[rows, cols];
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    tempArray[i, j] = x[i, j] + y[i, j];
                }
            }

            return tempArray;
        }

        /// <summary>
        /// 原地两个矩阵对应元素相加
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public void Add(ref double[,] x, double[,] y)
        {
            // In-place matrix sum: y is added into x, whose shape must match exactly.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            if (rows != y.GetLength(0))
            {
                throw new Exception("输入二维数组行数必须相等");
            }

            if (cols != y.GetLength(1))
            {
                throw new Exception("输入二维数组列数必须相等");
            }

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    x[i, j] += y[i, j];
                }
            }
        }


        /// <summary>
        /// 两个矩阵对应元素相加
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public int[,] Add(this int[,] x, int[,] y)
        {
            // Elementwise sum of two int matrices of the same shape, with unchecked int overflow.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            if (rows != y.GetLength(0))
            {
                throw new Exception("输入二维数组行数必须相等");
            }

            if (cols != y.GetLength(1))
            {
                throw new Exception("输入二维数组列数必须相等");
            }

            int[,] tempArray = new int[rows, cols];
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    tempArray[i, j] = x[i, j] + y[i, j];
                }
            }

            return tempArray;
        }

        /// <summary>
        /// 原地两个矩阵对应元素相加
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public void Add(ref int[,] x, int[,] y)
        {
            // In-place int matrix sum; x is changed in place.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            if (rows != y.GetLength(0))
            {
                throw new Exception("输入二维数组行数必须相等");
            }

            if (cols != y.GetLength(1))
            {
                throw new Exception("输入二维数组列数必须相等");
            }

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    x[i, j] += y[i, j];
                }
            }
        }

        /// <summary>
        /// 两个复数二维矩阵对应元素相加
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public Complex[,] Add(this Complex[,] x, Complex[,] y)
        {
            // Elementwise sum of two complex matrices of the same shape, checked dimension by
            // dimension.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            if (rows != y.GetLength(0))
            {
                throw new Exception("输入二维数组行数必须相等");
            }

            if (cols != y.GetLength(1))
            {
                throw new Exception("输入二维数组列数必须相等");
            }

            Complex[,] tempArray = new Complex[rows, cols];
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    tempArray[i, j] = x[i, j] + y[i, j];
                }
            }

            return tempArray;
        }

        /// <summary>
        /// 原地两个复数二维矩阵对应元素相加
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public void Add(ref Complex[,] x, Complex[,] y)
        {
            // In-place complex matrix sum; only x changes.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            if (rows != y.GetLength(0))
            {
                throw new Exception("输入二维数组行数必须相等");
            }

            if (cols != y.GetLength(1))
            {
                throw new Exception("输入二维数组列数必须相等");
            }

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    x[i, j] += y[i, j];
                }
            }
        }

        /// <summary>
        /// 数组与标量相加
        /// </summary>
        /// <param name="x"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        static public double[] Add(this double[] x, double scalar)
        {
            // Adds the same scalar to every element and leaves x untouched: [1,2] + 0.5 = [1.5,
            // 2.5].
            double[] tempArray = new double[x.Length];

            for (int i = 0; i < x.Length; i++)
            {
                tempArray[i] = x[i] + scalar;
            }

            return tempArray;
        }

        /// <summary>
        /// 原地数组与标量相加
        /// </summary>
        /// <param name="x"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        static public void Add(ref double[] x, double scalar)
        {
            // In-place scalar offset of a real vector.
            for (int i = 0; i < x.Length; i++)
            {
                x[i] += scalar;
            }
        }

        /// <summary>
        /// 数组与标量相加
        /// </summary>
        /// <param name="x"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        static public int[] Add(this int[] x, int scalar)
        {
            // Int scalar offset into a new array; each sum is unchecked int addition.
            int[] tempArray = new int[x.Length];

            for (int i = 0; i < x.Length; i++)
            {
                tempArray[i] = x[i] + scalar;
            }

            return tempArray;
        }

        /// <summary>
        /// 原地数组与标量相加
        /// </summary>
        /// <param name="x"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        static public void Add(ref int[] x, int scalar)
        {
            for (int i = 0; i < x.Length; i++)
            {
                x[i] += scalar;
            }
        }

        /// <summary>
        /// 复数数组与标量相加
        /// </summary>
        /// <param name="x"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        static public Complex[] Add(this Complex[] x, Complex scalar)
        {
            // Complex scalar offset: every element is shifted by the same complex value.
            Complex[] tempArray = new Complex[x.Length];

            for (int i = 0; i < x.Length; i++)
            {
                tempArray[i] = x[i] + scalar;
            }

            return tempArray;
        }

        /// <summary>
        /// 原地复数数组与标量相加
        /// </summary>
        /// <param name="x"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        static public void Add(ref Complex[] x, Complex scalar)
        {
            // In-place complex scalar offset.
            for (int i = 0; i < x.Length; i++)
            {
                x[i] += scalar;
            }
        }

        /// <summary>
        /// 矩阵与标量相加
        /// </summary>
        /// <param name="x"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        static public double[,] Add(this double[,] x, double scalar)
        {
            // Adds the scalar to every element of a matrix and returns a new matrix of the same
            // shape.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            double[,] tempArray = new double[rows, cols];

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    tempArray[i, j] = x[i, j] + scalar;
                }
            }

            return tempArray;
        }

        /// <summary>
        /// 原地矩阵与标量相加
        /// </summary>
        /// <param name="x"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        static public void Add(ref double[,] x, double scalar)
        {
            // In-place scalar offset of a real matrix.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    x[i, j] += scalar;
                }
            }
        }

        /// <summary>
        /// 矩阵与标量相加
        /// </summary>
        /// <param name="x"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        static public int[,] Add(this int[,] x, int scalar)
        {
            // Int matrix plus int scalar, into a new matrix.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            int[,] tempArray = new int[rows, cols];

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    tempArray[i, j] = x[i, j] + scalar;
                }
            }

            return tempArray;
        }

        /// <summary>
        /// 原地矩阵与标量相加
        /// </summary>
        /// <param name="x"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        static public void Add(ref int[,] x, int scalar)
        {
            // In-place int matrix scalar offset.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    x[i, j] += scalar;
                }
            }
        }

        /// <summary>
        /// 复数二维矩阵与标量相加
        /// </summary>
        /// <param name="x"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        static public Complex[,] Add(this Complex[,] x, Complex scalar)
        {
            // Complex matrix plus complex scalar, into a new matrix.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            Complex[,] tempArray = new Complex[rows, cols];

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    tempArray[i, j] = x[i, j] + scalar;
                }
            }

            return tempArray;
        }

        /// <summary>
        /// 原地复数二维矩阵与标量相加
        /// </summary>
        /// <param name="x"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        static public void Add(ref Complex[,] x, Complex scalar)
        {
            // In-place complex matrix scalar offset.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    x[i, j] += scalar;
                }
            }
        }

        /// <summary>
        /// 矩阵与向量相加，direction维度的对应元素相加，rows维度相加比如矩阵为2*3，向量为1*3；colomn维度相加比如2*3矩阵与2*1相加
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        static public double[,] Add(this double[,] x, double[] y, Direction direction)
        {
            // Broadcasts a vector over a matrix. With Row, y has one entry per column and is added
            // to every row: a 2x3 plus [10,20,30] adds 10 to column 0 of both rows. With Column, y
            // has one entry per row and y[i] is added across row i. No default direction is given,
            // so the caller must choose.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);


            // && binds tighter than ||, so this reads: (Row and y does not match the column count)
            // or (Column and y does not match the row count).
            if(direction == Direction.Row && cols != y.Length || direction == Direction.Column && rows != y.Length)
            {
                throw new Exception("数组维度不匹配");
            }

            double[,] tempArray = new double[rows, cols];
            for(int i=0;i<rows;i++)
            {
                for(int j = 0; j < cols; j++)
                {
                    tempArray[i, j] = (direction == Direction.Row) ? x[i, j] + y[j] : x[i, j] + y[i]; 
                }
            }

            return tempArray;
        }

        /// <summary>
        /// 原地矩阵与向量相加，direction维度的对应元素相加，rows维度相加比如矩阵为2*3，向量为1*3；colomn维度相加比如2*3矩阵与2*1相加
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        static public void Add(ref double[,] x, double[] y, Direction direction)
        {
            // In-place broadcast; the same length rule for y applies, and x is changed in place.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);


            if (direction == Direction.Row && cols != y.Length || direction == Direction.Column && rows != y.Length)
            {
                throw new Exception("数组维度不匹配");
            }

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    x[i, j] += (direction == Direction.Row) ? y[j] : y[i];
                }
            }

        }
        #endregion

        #region AreEqual

        /// <summary>
        /// 判断两个数组对应位置的差值是否在误差限以内
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="tolerance"></param>
        /// <returns></returns>
        static public bool AreEqual(double[] x, double[] y, double tolerance = 1e-16)
        {
            for (int i = 0; i < x.Length; i++)
            {
                if(x[i]-y[i] > tolerance)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 判断两个数组对应位置差值是否在误差限以内
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="tolerance"></param>
        /// <returns></returns>
        static public bool AreEqual(Complex[] x, Complex[] y, double tolerance = 1e-16)
        {
            // Arrays of different length are reported as unequal instead of raising an exception.
            if(x.Length != y.Length)
            {
                return false;
            }

            for (int i = 0; i < x.Length; i++)
            {
                // The modulus of the difference covers real and imaginary error at once: 1+1i
                // against 1+1.5i differ by 0.5. The default tolerance 1e-16 is below one ulp of
                // 1.0, so it accepts only values that are equal or nearly so.
                if ( Complex.Abs(x[i] - y[i]) > tolerance)
                {
                    return false;
                }
            }
            return true;
        }

        #endregion

        /// <summary>
        /// 求复数的共轭
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        static public Complex[] Conjugate(this Complex[] x)
        {
            int length = x.Length;

            Complex[] tempArray = new Complex[length];
            for (int i = 0; i < length; i++)
            {
                // The conjugate negates the imaginary part: 2+3i becomes 2-3i, while the real part
                // and the magnitude are unchanged.
                tempArray[i] = Complex.Conjugate(x[i]);
            }

            return tempArray;
        }

        /// <summary>
        /// 求复矩阵的共轭
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        static public Complex[,] Conjugate(this Complex[,] x)
        {
            // Elementwise conjugate of a matrix; it does not transpose (see Transpose for that).
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            Complex[,] tempArray = new Complex[rows, cols ];
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    tempArray[i, j] = Complex.Conjugate(x[i, j]);
                }
            }

            return tempArray;
        }

        /// <summary>
        /// 原地求复数的共轭
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        static public void Conjugate(ref Complex[] x)
        {
            // In-place conjugate of each element.
            for (int i = 0; i < x.Length; i++)
            {
                x[i] = Complex.Conjugate(x[i]);
            }
        }

        /// <summary>
        /// 原地求复矩阵的共轭
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        static public void Conjugate(ref Complex[,] x)
        {
            // In-place conjugate of a complex matrix.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    x[i, j] = Complex.Conjugate(x[i, j]);
                }
            }
        }

        /// <summary>
        /// 计算整数数组累积乘法
        /// </summary>
        /// <param name="x"></param>
        /// <param name="reverse">是否以倒序开始累积</param>
        /// <returns></returns>
        static public int[] CumProduct(this int[] x, bool reverse = false)
        {
            // An empty input returns an empty array before temp[0] would be read.
            int length = x.Length;

            if (length == 0)
            {
                return new int[0];
            }

            // The copy lets the reverse case flip the order without changing the caller's array.
            int[] temp = x.ToArray();
            var cumArray = new int[length];

            if (reverse)
            {
                Array.Reverse(temp);
            }

            cumArray[0] = temp[0];

            for(int i=1;i<cumArray.Length;i++)
            {
                // Each entry is the product of everything up to it: [2,3,4] gives [2,6,24]. With
                // reverse the products run from the end, giving [24,12,4]. int multiplication is
                // unchecked, so long runs can wrap.
                cumArray[i] = temp[i] * cumArray[i - 1];
            }

            if (reverse)
            {
                // Reversing the result puts each running product back at the position of the
                // element where its run ends.
                Array.Reverse(cumArray);

            }
            return cumArray;
        }

        /// <summary>
        /// 计算整数数组累积和
        /// </summary>
        /// <param name="x"></param>
        /// <param name="reverse">是否以倒序开始累积</param>
        /// <returns></returns>
        static public int[] CumSum(this int[] x, bool reverse = false)
        {
            // An empty input returns an empty array.
            int length = x.Length;

            if (length == 0)
            {
                return new int[0];
            }

            // The copy keeps the caller's array unchanged when reverse is set.
            int[] temp = x.ToArray();
            var cumArray = new int[length];

            if (reverse)
            {
                Array.Reverse(temp);
            }

            cumArray[0] = temp[0];

            for (int i = 1; i < length; i++)
            {
                // Running sum: [1,2,3] gives [1,3,6]; with reverse the sums run from the end and
                // come back as [6,5,3].
                cumArray[i] = temp[i] + cumArray[i - 1];
            }

            if (reverse)
            {
                Array.Reverse(cumArray);

            }
            return cumArray;
        }

        /// <summary>
        /// 计算double数组累积和
        /// </summary>
        /// <param name="x"></param>
        /// <param name="reverse">是否以倒序开始累积</param>
        /// <returns></returns>
        static public double[] CumSum(this double[] x, bool reverse = false)
        {
            // An empty input gives an empty array.
            int length = x.Length;

            if (length == 0)
            {
                return new double[0];
            }

            double[] temp = x.ToArray();
            var cumArray = new double[length];

            if (reverse)
            {
                Array.Reverse(temp);
            }

            cumArray[0] = temp[0];

            for (int i = 1; i < length; i++)
            {
                // Floating-point running sum; each entry adds to the previous partial sum, so
                // rounding error can build up along long arrays.
                cumArray[i] = temp[i] + cumArray[i - 1];
            }

            if (reverse)
            {
                Array.Reverse(cumArray);

            }
            return cumArray;
        }

        /// <summary>
        /// 矩阵列向量的累积和，可定义逆向求和
        /// </summary>
        /// <param name="x"></param>
        /// <param name="reverse">是否以倒序开始累积</param>
        /// <returns></returns>
        static public double[,] CumSum(this double[,] x, Direction direction = Direction.Row, bool reverse = false)
        {
            // Direction.Row accumulates along each row (one pass per row) and Direction.Column
            // down each column. For [[1,2],[3,4]], Row gives [[1,3],[3,7]] and Column gives
            // [[1,2],[4,6]].
            double[,] cumArray = new double[x.GetLength(0), x.GetLength(1)];

            // The loop header stores the number of rows (Row) or columns (Column) in i, and j
            // walks over them. Each row or column is copied out, summed cumulatively as a vector
            // and written back at the same index of cumArray.
            for (int i = (direction == Direction.Row) ? x.GetLength(0) : x.GetLength(1), j = 0; j < i; j++)
            {
                ReplaceSubArray(x.SubArray(j, direction).CumSum(reverse), ref cumArray, j, direction);
            }

            return cumArray;
        }

        /// <summary>
        /// 两个向量对应元素想出
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public double[] Diff(this double[] x)
        {

            // Fewer than two elements give an empty result; otherwise n elements give n - 1
            // forward differences: [1,4,9] gives [3,5].
            if(x.Length <= 1)
            {
                return new double[0];
            }

            double[] tempArray = new double[x.Length - 1];
            for (int i = 0; i < tempArray.Length; i++)
            {
                tempArray[i] = x[i+1] - x[i];
            }

            return tempArray;
        }

        /// <summary>
        /// 两个向量对应元素相除
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public int[] Diff(this int[] x)
        {
            // Int forward differences with the same length rule; [5,2,2] gives [-3,0].
            if (x.Length <= 1)
            {
                return new int[0];
            }

            int[] tempArray = new int[x.Length - 1];
            for (int i = 0; i < tempArray.Length; i++)
            {
                tempArray[i] = x[i + 1] - x[i];
            }

            return tempArray;
        }

        /// <summary>
        /// 数组第二个元素减去第一个元素并放到新数组中
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public double[] Diff(this double[,] x)
        {
            // Only matrices with exactly two columns are differenced, one result per row:
            // [[1,4],[2,7]] gives [3,5]. A single column or an empty matrix returns an empty
            // array, and more than two columns throw. Calling x.Diff() with no argument binds to
            // this overload, since C# prefers the candidate that needs no default argument.
            if (x.Length == 0 || x.GetLength(1) <= 1)
            {
                return new double[0];
            }

            if (x.GetLength(1) > 2)
            {
                throw new Exception("输入数组的列数不能超过2");
            }

            double[] tempArray = new double[x.GetLength(0)];
            for (int i = 0; i < tempArray.Length; i++)
            {
                tempArray[i] = x[i, 1] - x[i, 0];
            }

            return tempArray;
        }

        /// <summary>
        /// 矩阵相邻行或相邻列相比得到第二个元素减去第一个元素并放到新数组中
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public double[,] Diff(this double[,] x, Direction direction = Direction.Column)
        {
            // Direction.Row takes differences of consecutive rows (one fewer row), and Column (the
            // default, which must be passed to reach this overload) of consecutive columns. For
            // [[1,2,4],[3,5,9]], Row gives [[2,3,5]] and Column gives [[1,2],[2,4]].
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            double[,] tempArray;

            if (direction == Direction.Row)
            {
                // A matrix with no rows makes rows - 1 negative, and the allocation throws; a
                // single row gives a 0 x cols result.
                tempArray = new double[rows - 1, cols];
                for (int i = 0; i < rows - 1; i++)
                {
                    for(int j=0;j<cols;j++)
                    {
                        tempArray[i, j] = x[i + 1, j] - x[i, j];
                    }
                }
            }
            else
            {
                tempArray = new double[rows, cols - 1];
                for (int i = 0; i < rows; i++)
                {
                    for (int j = 0; j < cols - 1; j++)
                    {
                        tempArray[i, j] = x[i, j + 1] - x[i, j];
                    }
                }
            }

            return tempArray;
        }

        /// <summary>
        /// 矩阵相邻行或相邻列相比得到第二个元素减去第一个元素并放到新数组中
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public int[,] Diff(this int[,] x, Direction direction = Direction.Column)
        {
            // The int matrix version works the same way; a matrix with no rows or no columns makes
            // the allocation throw in the chosen direction.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            int[,] tempArray;

            if (direction == Direction.Row)
            {
                tempArray = new int[rows - 1, cols];
                for (int i = 0; i < rows - 1; i++)
                {
                    for (int j = 0; j < cols; j++)
                    {
                        tempArray[i, j] = x[i + 1, j] - x[i, j];
                    }
                }
            }
            else
            {
                tempArray = new int[rows, cols - 1];
                for (int i = 0; i < rows; i++)
                {
                    for (int j = 0; j < cols - 1; j++)
                    {
                        tempArray[i, j] = x[i, j + 1] - x[i, j];
                    }
                }
            }

            return tempArray;
        }

        /// <summary>
        /// 数组与标量相除
        /// </summary>
        /// <param name="x"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        static public double[] Divide(this double[] x, double scalar)
        {
            // Division follows IEEE rules and never throws: dividing by 0.0 gives ±Infinity, and 0
            // by 0 gives NaN.
            int length = x.Length;

            double[] tempArray = new double[length];

            for (int i = 0; i < length; i++)
            {
                tempArray[i] = x[i] / scalar;
            }

            return tempArray;
        }

        /// <summary>
        /// 原地数组与标量相除
        /// </summary>
        /// <param name="x"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        static public void Divide(ref double[] x, double scalar)
        {
            // In-place division of every element by the same scalar.
            for (int i = 0; i < x.Length; i++)
            {
                x[i] /= scalar;
            }

        }

        /// <summary>
        /// 数组与标量相除
        /// </summary>
        /// <param name="x"></param>C
        /// <param name="scalar"></param>
        /// <returns></returns>
        static public Complex[] Divide(this Complex[] x,Complex scalar)
        {
            // Complex division by a complex scalar: (2+2i) / (1+i) = 2.
            Complex[] tempArray = new Complex[x.Length];

            for (int i = 0; i < x.Length; i++)
            {
                tempArray[i] = x[i] / scalar;
            }

            return tempArray;
        }

        /// <summary>
        /// 原地
        /// </summary>
        /// <param name="x"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        static public void Divide(ref Complex[] x, Complex scalar)
        {
            // In-place complex division by a scalar.
            for (int i = 0; i < x.Length; i++)
            {
                x[i] /= scalar;
            }

        }

        /// <summary>
        /// 两个数组对应元素相除
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public double[] Divide(this double[] x, double[] y)
        {
            // Elementwise quotients of two equal-length arrays: [6,9] / [3,2] = [2, 4.5].
            if (x.Length != y.Length)
            {
                throw new Exception("输入数组长度必须相等");
            }

            double[] tempArray = new double[x.Length];

            for (int i = 0; i < x.Length; i++)
            {
                tempArray[i] = x[i] / y[i];
            }

            return tempArray;
        }

        /// <summary>
        /// 原地两个数组对应元素相除
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public void Divide(ref double[] x, double[] y)
        {
            // In-place elementwise division; x receives the quotients.
            if (x.Length != y.Length)
            {
                throw new Exception("输入数组长度必须相等");
            }

            for (int i = 0; i < x.Length; i++)
            {
                x[i] /= y[i];
            }

        }

        /// <summary>
        /// 两个数组对应元素相除
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public Complex[] Divide(this Complex[] x, Complex[] y)
        {
            // Elementwise complex quotients of two equal-length arrays.
            if (x.Length != y.Length)
            {
                throw new Exception("输入数组长度必须相等");
            }

            Complex[] tempArray = new Complex[x.Length];
            for (int i = 0; i < x.Length; i++)
            {
                tempArray[i] = x[i] / y[i];
            }

            return tempArray;
        }

        /// <summary>
        /// 原地两个数组对应元素相除
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public void Divide(ref Complex[] x, Complex[] y)
        {
            // In-place elementwise complex division.
            if (x.Length != y.Length)
            {
                throw new Exception("输入数组长度必须相等");
            }

            for (int i = 0; i < x.Length; i++)
            {
                x[i] /= y[i];
            }
        }

        /// <summary>
        /// double型矩阵与标量相除
        /// </summary>
        /// <param name="x"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        static public double[,] Divide(this int[,] x, double scalar)
        {
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            double[,] tempArray = new double[rows, cols];

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    // Each int is promoted to double before dividing, so 3 / 2.0 gives 1.5 rather
                    // than integer division.
                    tempArray[i, j] = x[i, j] / scalar;
                }
            }

            return tempArray;
        }

        /// <summary>
        /// double型矩阵与标量相除
        /// </summary>
        /// <param name="x"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        static public double[,] Divide(this double[,] x, double scalar)
        {
            // A real matrix divided by a scalar, into a new matrix.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            double[,] tempArray = new double[rows, cols];

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    tempArray[i, j] = x[i, j] / scalar;
                }
            }

            return tempArray;
        }

        /// <summary>
        /// 原地double型矩阵与标量相除
        /// </summary>
        /// <param name="x"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        static public void Divide(ref double[,] x, double scalar)
        {
            // In-place scalar division of a real matrix.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    x[i, j] /= scalar;
                }
            }

        }

        /// <summary>
        /// 复数型矩阵与标量相除
        /// </summary>
        /// <param name="x"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        static public Complex[,] Divide(this Complex[,] x, Complex scalar)
        {
            // A complex matrix divided by a complex scalar, into a new matrix.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            Complex[,] tempArray = new Complex[rows, cols];

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    tempArray[i, j] = x[i, j] / scalar;
                }
            }

            return tempArray;
        }

        /// <summary>
        /// 原地复数型矩阵与标量相除
        /// </summary>
        /// <param name="x"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        static public void Divide(ref Complex[,] x, Complex scalar)
        {
            // In-place complex scalar division.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    x[i, j] /= scalar;
                }
            }

        }

        /// <summary>
        /// 两个矩阵对应元素相除
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public double[,] Divide(this double[,] x, double[,] y)
        {
            // Elementwise quotient of two matrices of the same shape.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            if (rows != y.GetLength(0))
            {
                throw new Exception("输入二维数组行数必须相等");
            }

            if (cols != y.GetLength(1))
            {
                throw new Exception("输入二维数组列数必须相等");
            }

            double[,] tempArray = new double[rows, cols];
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    tempArray[i, j] = x[i, j] / y[i, j];
                }
            }

            return tempArray;
        }

        /// <summary>
        /// 原地两个矩阵对应元素相除
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public void Divide(ref double[,] x, double[,] y)
        {
            // In-place elementwise matrix division.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            if (rows != y.GetLength(0))
            {
                throw new Exception("输入二维数组行数必须相等");
            }

            if (cols != y.GetLength(1))
            {
                throw new Exception("输入二维数组列数必须相等");
            }

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    x[i, j] /= y[i, j];
                }
            }

        }

        /// <summary>
        /// 两个矩阵对应元素相除
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public Complex[,] Divide(this Complex[,] x, Complex[,] y)
        {
            // Elementwise quotient of two complex matrices of the same shape.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            if (rows != y.GetLength(0))
            {
                throw new Exception("输入二维数组行数必须相等");
            }

            if (cols != y.GetLength(1))
            {
                throw new Exception("输入二维数组列数必须相等");
            }

            Complex[,] tempArray = new Complex[rows, cols];
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    tempArray[i, j] = x[i, j] / y[i, j];
                }
            }

            return tempArray;
        }

        /// <summary>
        /// 原地两个矩阵对应元素相除
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public void Divide(ref Complex[,] x, Complex[,] y)
        {
            // In-place elementwise complex matrix division.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            if (rows != y.GetLength(0))
            {
                throw new Exception("输入二维数组行数必须相等");
            }

            if (cols != y.GetLength(1))
            {
                throw new Exception("输入二维数组列数必须相等");
            }

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    x[i, j] /= y[i, j];
                }
            }

        }

        /// <summary>
        /// 矩阵与向量相除，direction维度的对应元素相除，rows维度相除比如矩阵为2*3，向量为1*3；colomn维度相除比如2*3矩阵与2*1相除
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        static public double[,] Divide(this double[,] x, double[] y, Direction direction = Direction.Column)
        {
            // The default direction here is Column, so y has one entry per row and row i is
            // divided by y[i]: [[2,4],[9,3]] / [2,3] gives [[1,2],[3,1]]. With Row, y[j] divides
            // column j.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);


            if (direction == Direction.Row && cols != y.Length || direction == Direction.Column && rows != y.Length)
            {
                throw new Exception("数组维度不匹配");
            }

            double[,] tempArray = new double[rows, cols];
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    tempArray[i, j] = (direction == Direction.Row) ? x[i, j] / y[j] : x[i, j] / y[i];
                }
            }

            return tempArray;
        }

        /// <summary>
        /// 矩阵与向量相除，direction维度的对应元素相除，rows维度相除比如矩阵为2*3，向量为1*3；colomn维度相除比如2*3矩阵与2*1相除
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        static public void Divide(ref double[,] x, double[] y, Direction direction = Direction.Column)
        {
            // In-place broadcast division; the same length rule for y applies.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);


            if (direction == Direction.Row && cols != y.Length || direction == Direction.Column && rows != y.Length)
            {
                throw new Exception("数组维度不匹配");
            }

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                     x[i, j] /= (direction == Direction.Row) ? y[j] : y[i];
                }
            }

        }

        /// <summary>
        /// 矩阵与向量相除，direction维度的对应元素相除，rows维度相除比如矩阵为2*3，向量为1*3；colomn维度相除比如2*3矩阵与2*1相除
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        static public Complex[,] Divide(this Complex[,] x, Complex[] y, Direction direction = Direction.Column)
        {
            // Complex broadcast division; with the default Column, row i is divided by y[i].
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);


            if (direction == Direction.Row && cols != y.Length || direction == Direction.Column && rows != y.Length)
            {
                throw new Exception("数组维度不匹配");
            }

            Complex[,] tempArray = new Complex[rows, cols];
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    tempArray[i, j] = (direction == Direction.Row) ? x[i, j] / y[j] : x[i, j] / y[i];
                }
            }

            return tempArray;
        }

        /// <summary>
        /// 矩阵与向量相除，direction维度的对应元素相除，rows维度相除比如矩阵为2*3，向量为1*3；colomn维度相除比如2*3矩阵与2*1相除
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        static public void Divide(ref Complex[,] x, Complex[] y, Direction direction = Direction.Column)
        {
            // In-place complex broadcast division. Choosing the branch once outside the loops
            // keeps the direction test out of the inner loop.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);


            if (direction == Direction.Row && cols != y.Length || direction == Direction.Column && rows != y.Length)
            {
                throw new Exception("数组维度不匹配");
            }

            //优化分支提高计算效率
            if (direction == Direction.Row)
            {
                for (int i = 0; i < rows; i++)
                {
                    for (int j = 0; j < cols; j++)
                    {
                        x[i, j] /= y[j];
                    }
                }
            }
            else
            {
                for (int i = 0; i < rows; i++)
                {
                    for (int j = 0; j < cols; j++)
                    {
                        x[i, j] /= y[i];
                    }
                }
            }
        }

        /// <summary>
        /// 矩阵与向量相除，direction维度的对应元素相除，column维度相除比如矩阵为2*3，向量为1*3；row维度相除比如2*3矩阵与2*1相除
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        static public double[,] Divide(this double[] x, double[,] y, Direction direction = Direction.Column)
        {
            // Here the vector is the dividend and the matrix supplies divisors. With Column
            // (default), x[i] is divided by every element of row i: x = [6,8], y = [[2,4],[4,8]]
            // gives [[3,1.5],[2,1]]. With Row, x[j] is divided by each element of column j.
            if (direction == Direction.Row && y.GetLength(1) != x.Length ||
                    direction == Direction.Column && y.GetLength(0) != x.Length)
            {
                throw new Exception("数组维度不匹配");
            }

            int rows = y.GetLength(0);
            int cols = y.GetLength(1);
            double[,] tempArray = new double[rows, cols];

            //提出分支提高性能
            if (direction == Direction.Row)
            {
                for (int i = 0; i < rows; i++)
                {
                    for (int j = 0; j < cols; j++)
                    {
                        tempArray[i, j] = x[j] / y[i, j] ;
                    }
                }
            }
            else
            {
                for (int i = 0; i < rows; i++)
                {
                    for (int j = 0; j < cols; j++)
                    {
                        tempArray[i, j] = x[i] / y[i, j];
                    }
                }
            }

            return tempArray;
        }

        /// <summary>
        /// 两个数组对应元素相乘再相加
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public double DotProduct(this double[] x, double[] y)
        {
            // Sum of pairwise products: [1,2,3]·[4,5,6] = 32. Empty arrays give 0.
            if(x.Length != y.Length)
            {
                throw new Exception("输入数组长度必须相等");
            }

            double result = 0;
            for (int i=0;i<x.Length;i++)
            {
                result += x[i] * y[i];
            }

            return result;
        }

        /// <summary>
        /// 两个数组点积运算
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public Complex DotProduct(Complex[] x,Complex[] y)
        {
            if (x.Length != y.Length)
            {
                throw new Exception("输入数组长度必须相等");
            }

            Complex result = 0;
            for (int i = 0; i < x.Length; i++)
            {
                // The second operand is conjugated, so DotProduct(x, x) is the squared norm and is
                // real: x = [1+i] gives (1+i)(1-i) = 2.
                result += x[i] * y[i].Conjugate();
            }

            return result;
        }

        /// <summary>
        /// 对数组中的每一个元素进行自然对数计算
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        static public double[] Exp(this double[] x)
        {
            double[] tempArray = new double[x.Length];
            for (int i = 0; i < x.Length;i++)
            {
                // Math.Exp of each element: 0 gives 1, 1 gives e, and large inputs overflow to
                // +Infinity.
                tempArray[i] = Math.Exp(x[i]);
            }

            return tempArray;
        }

        /// <summary>
        /// 对复数数组中的每一个元素进行指数运算
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        static public Complex[] Exp(this Complex[] x)
        {
            Complex[] tempArray = new Complex[x.Length];
            for (int i = 0; i < x.Length; i++)
            {
                // Complex.Exp follows Euler's formula, so a purely imaginary iθ gives cos θ + i
                // sin θ: iπ gives about -1 plus a tiny imaginary rounding term.
                tempArray[i] = Complex.Exp(x[i]);
            }

            return tempArray;
        }

        /// <summary>
        /// 原地对复数数组中的每一个元素进行指数运算
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        static public void Exp(ref Complex[] x)
        {
            // In-place complex exponential.
            for (int i = 0; i < x.Length; i++)
            {
                x[i] = Complex.Exp(x[i]);
            }
        }

        /// <summary>
        /// 对矩阵中的每一个元素进行自然对数计算
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        static public double[,] Exp(this double[,] x)
        {
            // Elementwise Math.Exp of a real matrix; this is not the matrix exponential.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);
            double[,] tempArray = new double[rows, cols];

            for (int i=0;i<rows;i++)
            {
                for(int j=0;j<cols;j++)
                {
                    tempArray[i,j] = Math.Exp(x[i, j]);
                }
            }

            return tempArray;
        }

        /// <summary>
        /// 对矩阵中的每一个元素进行自然对数计算
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        static public Complex[,] Exp(this Complex[,] x)
        {
            // Elementwise Complex.Exp of a complex matrix.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);
            Complex[,] tempArray = new Complex[rows, cols];

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    tempArray[i, j] = Complex.Exp(x[i, j]);
                }
            }

            return tempArray;
        }


        /// <summary>
        /// 返回数值梯度
        /// </summary>
        /// <param name="f"></param>
        /// <returns></returns>
        static public double[] Gradient(double[] f)
        {
            int len = f.Length;
            double[] tempArray = new double[len];
            // The sample spacing is fixed at 1: d is 0, 1, ..., len - 1, so the divisors below are
            // 1 at the ends and 2 inside.
            double[] d = Generate.LinearRange(0, len - 1);

            //先计算第一点和最后一点
            if(len > 1)
            {
                // At the ends one-sided differences are used. For f = [1,4,9,16] the first value
                // is 4 - 1 = 3 and the last 16 - 9 = 7. A single sample skips both branches and
                // its gradient stays 0.
                tempArray[0] = (f[1] - f[0]) / (d[1] - d[0]);
                tempArray[len - 1] = (f[len - 1] - f[len - 2]) / (d[len - 1] - d[len - 2]);
            }

            //计算其他点中心点
            if(len > 2)
            {
                for(int i=1;i<len - 1;i++)
                {
                    // Inside, central differences span two steps: for f = [1,4,9,16], (9-1)/2 = 4
                    // and (16-4)/2 = 6, so the full result is [3,4,6,7].
                    tempArray[i] = (f[i + 1] - f[i - 1]) / (d[i + 1] - d[i - 1]);
                }
            }

            return tempArray;

        }

        /// <summary>
        /// 对数组取相反数
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        static public double[] Negate(this IEnumerable<double> x)
        {
            // The LINQ form accepts any double sequence and always materializes a new array. For a
            // double[] argument the more specific double[] overload below is chosen instead.
            return x.Select(num => -num).ToArray();
        }

        /// <summary>
        /// 对数组（行向量）取相反数
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        static public double[] Negate(this double[] x)
        {
            // Loop version of the negation for double[]; the result is a new array and x is
            // unchanged.
            int rows = x.Length;
            double[] tempArray = new double[rows];
            for(int i=0; i<rows; i++)
            {
                tempArray[i] = -x[i];
            }
            return tempArray;
        }

        /// <summary>
        /// 对数组（行向量）取相反数
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        static public Complex[] Negate(this Complex[] x)
        {
            // Negating a complex value flips both parts: 1-2i becomes -1+2i.
            int rows = x.Length;
            Complex[] tempArray = new Complex[rows];
            for (int i = 0; i < rows; i++)
            {
                tempArray[i] = -x[i];
            }
            return tempArray;
        }

        /// <summary>
        /// 对数组（行向量）取相反数
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        static public void Negate(ref double[] x)
        {
            // In-place negation of each element.
            for (int i = 0; i < x.Length; i++)
            {
                x[i] = -x[i];
            }
        }

        /// <summary>
        /// 对数组（行向量）取相反数
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        static public void Negate(ref int[] x)
        {
            // In-place int negation; -int.MinValue wraps back to int.MinValue under the default
            // unchecked arithmetic.
            for (int i = 0; i < x.Length; i++)
            {
                x[i] = -x[i];
            }
        }

        /// <summary>
        /// 对数组（行向量）取相反数
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        static public void Negate(ref Complex[] x)
        {
            // In-place complex negation.
            for (int i = 0; i < x.Length; i++)
            {
                x[i] = -x[i];
            }
        }

        /// <summary>
        /// 对矩阵取相反数
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        static public double[,] Negate(this double[,] x)
        {
            // Elementwise negation of a matrix, into a new matrix.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            double[,] tempArray = new double[rows, cols];
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    tempArray[i, j] = -x[i, j];
                }
            }
            return tempArray;
        }

        /// <summary>
        /// 对矩阵取相反数
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        static public void Negate(ref double[,] x)
        {
            // In-place matrix negation.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    x[i, j] = -x[i, j];
                }
            }
        }

        /// <summary>
        /// 计算数组自然对数
        /// </summary>
        /// <param name="x"></param>
        /// <param name="newbase">自然对数的底数，默认为自然常数e</param>
        /// <returns></returns>
        static public double[] Log(this double[] x,double newbase = Math.E)
        {
            int length = x.Length;
            double[] tempArray = new double[length];
            for(int i=0; i<length; i++)
            {
                // Math.Log(a, newBase) gives the logarithm to base newbase; with the default e
                // this is ln, and newbase 10 maps 100 to 2. Zero gives -Infinity and negative
                // values NaN.
                tempArray[i] = Math.Log(x[i], newbase);
            }
            return tempArray;
        }

        /// <summary>
        /// 原地计算数组自然对数
        /// </summary>
        /// <param name="x"></param>
        /// <param name="newbase">自然对数的底数，默认为自然常数e</param>
        /// <returns></returns>
        static public void Log(ref double[] x, double newbase = Math.E)
        {
            // In-place logarithm with the same base rules.
            for (int i = 0; i < x.Length; i++)
            {
                x[i] = Math.Log(x[i], newbase);
            }
        }

        /// <summary>
        /// 求矩阵元素的对数
        /// </summary>
        /// <param name="x"></param>
        /// <param name="newbase">自然对数的底数，默认为自然常数e</param>
        /// <returns></returns>
        static public double[,] Log(this double[,] x, double newbase = Math.E)
        {
            // Elementwise logarithm of a matrix, into a new matrix.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);
            double[,] tempArray = new double[rows, cols];
            for(int i=0;i<rows;i++)
            {
                for(int j=0; j<cols; j++)
                {
                    tempArray[i, j] = Math.Log(x[i, j], newbase);
                }
            }

            return tempArray;
        }

        /// <summary>
        /// 原地求矩阵元素的对数
        /// </summary>
        /// <param name="x"></param>
        /// <param name="newbase">自然对数的底数，默认为自然常数e</param>
        /// <returns></returns>
        static public void Log(ref double[,] x, double newbase = Math.E)
        {
            // In-place elementwise logarithm of a matrix.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    x[i, j] = Math.Log(x[i, j], newbase);
                }
            }
        }

        /// <summary>
        /// Converts an int matrix to a boolean mask of the same shape. Convert.ToBoolean maps 0 to
        /// false and any other value to true, so [[0,2],[-1,0]] gives [[false,true],[true,false]].
        /// </summary>
        static public bool[,] Logical(this int[,] x)
        {
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            bool[,] tempArray = new bool[rows, cols];

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    tempArray[i, j] = Convert.ToBoolean(x[i, j]);
                }
            }

            return tempArray;
        }

        /// <summary>
        /// Direction.Row averages along each row (one value per row, divided by the column count),
        /// and Column averages down each column (divided by the row count). For [[1,2],[3,5]], Row
        /// gives [1.5,4] and Column gives [2,3.5].
        /// </summary>
        static public double[] Mean(this int[,] x, Direction direction = Direction.Row)
        {
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            double[] result; 

            if(direction == Direction.Row)
            {
                result = new double[rows];
                for (int i = 0; i < rows; i++)
                {
                    // The row total is an int from LINQ's Sum, which throws OverflowException if
                    // the total leaves int range. The cast makes the division happen in double, so
                    // a row [1,2] gives 1.5 instead of 1.
                    result[i] = (double)(x.SubArray(i, direction).Sum()) / cols;
                }
            }
            else
            {
                result = new double[cols];
                for (int i = 0; i < cols; i++)
                {
                    // The column total is divided by the row count, again after the cast to
                    // double.
                    result[i] = (double)(x.SubArray(i, direction).Sum()) / rows;
                }
            }

            return result;
        }

        static public double[] Mean(this double[,] x, Direction direction = Direction.Row)
        {
            // The divisor is the count of elements summed per result: columns when averaging each
            // row, rows when averaging each column.
            int length = direction == Direction.Row ? x.GetLength(1) : x.GetLength(0);

            // Sum is called with the direction explicitly, since its default (Column) differs from
            // this method's default (Row); the totals are then divided as one vector.
            return Sum(x, direction).Divide((double)length);
        }


        /// <summary>
        /// 取模运算， 形式为: a-[b*floor(a/b)] 模等于被又不等于其他计算机语言里面的余数，比如mod（-7，5）=3
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public double Mod(double x, double y)
        {
            // The floored quotient already gives a remainder with the sign of y: Mod(-7, 5) has q
            // = -2 and r = 3, and Mod(7, -5) has r = -3.
            var (remainder, _) = QuotientRemainder(x, y);

            // A nonzero result that still has the opposite sign to y is moved by y.
            if (remainder != 0 && Math.Sign(remainder) != Math.Sign(y))
            {
                remainder += y;
            }
            return remainder;

        }

        /// <summary>
        /// 取模运算， 形式为: a-[b*floor(a/b)] 模等于被又不等于其他计算机语言里面的余数，比如mod（-7，5）=3
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public int Mod(int x, int y)
        {

            // For y = 0 the result is x, because the int QuotientRemainder reports remainder x,
            // and adding y = 0 below leaves it unchanged.
            var (remainder, _) = QuotientRemainder(x, y);

            // A nonzero result that still has the opposite sign to y is moved by y.
            if (remainder != 0 && Math.Sign(remainder) != Math.Sign(y))
            {
                remainder += y;
            }

            return remainder;
        }

        /// <summary>
        /// 取模运算， 形式为: a-[b*floor(a/b)] 模等于被又不等于其他计算机语言里面的余数，比如mod（-7，5）=3
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public double[] Mod(this double[] x, double y)
        {
            // Applies the scalar Mod with one shared divisor: [-7, 7] mod 5 gives [3, 2].
            return x.Select(num => Mod(num, y)).ToArray();
        }

        /// <summary>
        /// 数组与标量相乘
        /// </summary>
        /// <param name="x"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        static public double[] Multiply(this double[] x, double scalar)
        {
            // Scales every element by the scalar into a new array: [1,-2] * 3 = [3,-6].
            double[] tempArray = new double[x.Length];

            for (int i = 0; i < x.Length; i++)
            {
                tempArray[i] = x[i] * scalar;
            }

            return tempArray;
        }

        /// <summary>
        /// 原地数组与标量相乘
        /// </summary>
        /// <param name="x"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        static public void Multiply(ref double[] x, double scalar)
        {
            // In-place scalar multiplication.
            for (int i = 0; i < x.Length; i++)
            {
                x[i] *= scalar;
            }
        }

        /// <summary>
        /// 数组与标量相乘
        /// </summary>
        /// <param name="x"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        static public int[] Multiply(this int[] x, int scalar)
        {
            // Int scaling with unchecked int multiplication.
            int[] tempArray = new int[x.Length];

            for (int i = 0; i < x.Length; i++)
            {
                tempArray[i] = x[i] * scalar;
            }

            return tempArray;
        }

        /// <summary>
        /// 原地数组与标量相乘
        /// </summary>
        /// <param name="x"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        static public void Multiply(ref int[] x, int scalar)
        {
            // In-place int scaling.
            for (int i = 0; i < x.Length; i++)
            {
                x[i] *= scalar;
            }
        }

        /// <summary>
        /// 复数数组与标量相乘
        /// </summary>
        /// <param name="x"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        static public Complex[] Multiply(this Complex[] x, Complex scalar)
        {
            // Complex scaling; multiplying by i rotates each element a quarter turn: (1+0i)*i = i.
            Complex[] tempArray = new Complex[x.Length];

            for (int i = 0; i < x.Length; i++)
            {
                tempArray[i] = x[i] * scalar;
            }

            return tempArray;
        }

        /// <summary>
        /// 原地复数数组与标量相乘
        /// </summary>
        /// <param name="x"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        static public void Multiply(ref Complex[] x, Complex scalar)
        {
            // In-place complex scaling.
            for (int i = 0; i < x.Length; i++)
            {
                x[i] *= scalar;
            }
        }

        /// <summary>
        /// 两个数组对应元素相乘
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public double[] Multiply(this double[] x, double[] y)
        {
            // Elementwise (Hadamard) product of two equal-length arrays, not a dot product:
            // [1,2]·[3,4] gives [3,8].
            if (x.Length != y.Length)
            {
                throw new Exception("输入数组长度必须相等");
            }

            double[] tempArray = new double[x.Length];

            for (int i = 0; i < x.Length; i++)
            {
                tempArray[i] = x[i] * y[i];
            }

            return tempArray;
        }

        /// <summary>
        /// 两个数组对应元素相乘，第一个实数，第二个虚数
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public Complex[] Multiply(this double[] x, Complex[] y)
        {
            if (x.Length != y.Length)
            {
                throw new Exception("输入数组长度必须相等");
            }

            Complex[] tempArray = new Complex[x.Length];

            for (int i = 0; i < x.Length; i++)
            {
                // Each real factor scales both parts of the complex element: 2 * (1+3i) = 2+6i.
                tempArray[i] = x[i] * y[i];
            }

            return tempArray;
        }

        /// <summary>
        /// 两个数组对应元素相乘，第一个虚数，第二个实数
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public Complex[] Multiply(this Complex[] x, double[] y)
        {
            if (x.Length != y.Length)
            {
                throw new Exception("输入数组长度必须相等");
            }

            Complex[] tempArray = new Complex[x.Length];

            for (int i = 0; i < x.Length; i++)
            {
                // Same as the overload above with the operands swapped; the result is complex and
                // has the length of both inputs.
                tempArray[i] = x[i] * y[i];
            }

            return tempArray;
        }


        /// <summary>
        /// 原地两个数组对应元素相乘
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public void Multiply(ref double[] x, double[] y)
        {
            // In-place Hadamard product of two real vectors.
            if (x.Length != y.Length)
            {
                throw new Exception("输入数组长度必须相等");
            }

            for (int i = 0; i < x.Length; i++)
            {
                x[i] *= y[i];
            }

        }

        /// <summary>
        /// 两个数组对应元素相乘
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public int[] Multiply(this int[] x, int[] y)
        {
            // Int Hadamard product with unchecked overflow.
            if (x.Length != y.Length)
            {
                throw new Exception("输入数组长度必须相等");
            }

            int[] tempArray = new int[x.Length];

            for (int i = 0; i < x.Length; i++)
            {
                tempArray[i] = x[i] * y[i];
            }

            return tempArray;
        }

        /// <summary>
        /// 原地两个数组对应元素相乘
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public void Multiply(ref int[] x, int[] y)
        {
            // In-place int Hadamard product.
            if (x.Length != y.Length)
            {
                throw new Exception("输入数组长度必须相等");
            }

            for (int i = 0; i < x.Length; i++)
            {
                x[i] *= y[i];
            }

        }

        /// <summary>
        /// 两个数组对应元素相乘
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public Complex[] Multiply(this Complex[] x, Complex[] y)
        {
            // Complex Hadamard product: (1+i)(1-i) = 2 in each matching slot.
            if (x.Length != y.Length)
            {
                throw new Exception("输入数组长度必须相等");
            }

            Complex[] tempArray = new Complex[x.Length];
            for (int i = 0; i < x.Length; i++)
            {
                tempArray[i] = x[i] * y[i];
            }

            return tempArray;
        }

        /// <summary>
        /// 原地两个数组对应元素相乘
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public void Multiply(ref Complex[] x, Complex[] y)
        {
            // In-place complex Hadamard product.
            if (x.Length != y.Length)
            {
                throw new Exception("输入数组长度必须相等");
            }

            for (int i = 0; i < x.Length; i++)
            {
                x[i] *= y[i];
            }
        }

        /// <summary>
        /// 矩阵与标量相乘
        /// </summary>
        /// <param name="x"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        static public double[,] Multiply(this double[,] x, double scalar)
        {
            // Real matrix times scalar, into a new matrix.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            double[,] tempArray = new double[rows, cols];

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    tempArray[i, j] = x[i, j] * scalar;
                }
            }

            return tempArray;
        }

        /// <summary>
        /// 原地矩阵与标量相乘
        /// </summary>
        /// <param name="x"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        static public void Multiply(ref double[,] x, double scalar)
        {
            // In-place real matrix scaling.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    x[i, j] *= scalar;
                }
            }
        }

        /// <summary>
        /// 矩阵与标量相乘
        /// </summary>
        /// <param name="x"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        static public int[,] Multiply(this int[,] x, int scalar)
        {
            // Int matrix times int scalar, into a new matrix.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            int[,] tempArray = new int[rows, cols];

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    tempArray[i, j] = x[i, j] * scalar;
                }
            }

            return tempArray;
        }

        /// <summary>
        /// 原地矩阵与标量相乘
        /// </summary>
        /// <param name="x"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        static public void Multiply(ref int[,] x, int scalar)
        {
            // In-place int matrix scaling.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    x[i, j] *= scalar;
                }
            }
        }

        /// <summary>
        /// 复数二维矩阵与标量相乘
        /// </summary>
        /// <param name="x"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        static public Complex[,] Multiply(this Complex[,] x, Complex scalar)
        {
            // Complex matrix times complex scalar, into a new matrix.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            Complex[,] tempArray = new Complex[rows, cols];

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    tempArray[i, j] = x[i, j] * scalar;
                }
            }

            return tempArray;
        }

        /// <summary>
        /// 原地复数二维矩阵与标量相乘
        /// </summary>
        /// <param name="x"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        static public void Multiply(ref Complex[,] x, Complex scalar)
        {
            // In-place complex matrix scaling.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    x[i, j] *= scalar;
                }
            }
        }

        /// <summary>
        /// 两个矩阵对应元素相乘
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public double[,] Multiply(this double[,] x, double[,] y)
        {
            // Elementwise product of two matrices of the same shape; this is not matrix
            // multiplication.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            if (rows != y.GetLength(0))
            {
                throw new Exception("输入二维数组行数必须相等");
            }

            if (cols != y.GetLength(1))
            {
                throw new Exception("输入二维数组列数必须相等");
            }

            double[,] tempArray = new double[rows, cols];
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    tempArray[i, j] = x[i, j] * y[i, j];
                }
            }

            return tempArray;
        }

        /// <summary>
        /// 原地两个矩阵对应元素相乘
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public void Multiply(ref double[,] x, double[,] y)
        {
            // In-place elementwise matrix product.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            if (rows != y.GetLength(0))
            {
                throw new Exception("输入二维数组行数必须相等");
            }

            if (cols != y.GetLength(1))
            {
                throw new Exception("输入二维数组列数必须相等");
            }

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    x[i, j] *= y[i, j];
                }
            }

        }

        /// <summary>
        /// 两个矩阵对应元素相乘
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public Complex[,] Multiply(this Complex[,] x, Complex[,] y)
        {
            // Elementwise product of two complex matrices of the same shape.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            if (rows != y.GetLength(0))
            {
                throw new Exception("输入二维数组行数必须相等");
            }

            if (cols != y.GetLength(1))
            {
                throw new Exception("输入二维数组列数必须相等");
            }

            Complex[,] tempArray = new Complex[rows, cols];
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    tempArray[i, j] = x[i, j] * y[i, j];
                }
            }

            return tempArray;
        }

        /// <summary>
        /// 原地两个矩阵对应元素相乘
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public void Multiply(ref Complex[,] x, Complex[,] y)
        {
            // In-place elementwise complex matrix product.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            if (rows != y.GetLength(0))
            {
                throw new Exception("输入二维数组行数必须相等");
            }

            if (cols != y.GetLength(1))
            {
                throw new Exception("输入二维数组列数必须相等");
            }

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    x[i, j] *= y[i, j];
                }
            }

        }

        /// <summary>
        /// 两个矩阵对应元素相乘
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public Complex[,] Multiply(this Complex[,] x, double[] y, Direction direction = Direction.Column)
        {
            // The real vector is lifted to complex and handed to the complex broadcast overload,
            // so the direction means the same: Column (default) scales row i by y[i].
            return x.Multiply(y.RealToComplex(), direction);
        }

        /// <summary>
        /// 两个矩阵对应元素相乘
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public void Multiply(ref Complex[,] x, double[] y, Direction direction = Direction.Column)
        {
            // In-place form of the same lift: x is scaled by the complexified y along the chosen
            // direction.
            Multiply(ref x, y.RealToComplex(), direction);
        }

        /// <summary>
        /// 两个矩阵对应元素相乘
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public Complex[,] Multiply(this double[,] x, Complex[] y, Direction direction = Direction.Column)
        {
            // The real matrix is converted to complex first, so the result is a new complex matrix
            // and x is unchanged.
            return x.RealToComplex().Multiply(y, direction);
        }

        /// <summary>
        /// 矩阵与向量相乘，direction维度的对应元素相乘，rows维度相乘比如矩阵为2*3，向量为1*3；colomn维度相乘比如2*3矩阵与2*1相乘
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        static public double[,] Multiply(this double[,] x, double[] y, Direction direction = Direction.Column)
        {
            // Broadcast product with Column as the default: row i is scaled by y[i]. With Row,
            // column j is scaled by y[j]: [[1,2],[3,4]] with Row and [10,100] gives
            // [[10,200],[30,400]].
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);


            if (direction == Direction.Row && cols != y.Length || direction == Direction.Column && rows != y.Length)
            {
                throw new Exception("数组维度不匹配");
            }

            double[,] tempArray = new double[rows, cols];
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    tempArray[i, j] = (direction == Direction.Row) ? x[i, j] * y[j] : x[i, j] * y[i];
                }
            }

            return tempArray;
        }

        /// <summary>
        /// 矩阵与向量相乘，direction维度的对应元素相乘，rows维度相乘比如矩阵为2*3，向量为1*3；colomn维度相乘比如2*3矩阵与2*1相乘
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        static public void Multiply(ref double[,] x, double[] y, Direction direction = Direction.Column)
        {
            // In-place broadcast product; the length of y must match the chosen dimension.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);


            if (direction == Direction.Row && cols != y.Length || direction == Direction.Column && rows != y.Length)
            {
                throw new Exception("数组维度不匹配");
            }

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    x[i, j] *= (direction == Direction.Row) ? y[j] : y[i];
                }
            }

        }


        /// <summary>
        /// 矩阵与向量相乘，direction维度的对应元素相乘，rows维度相乘比如矩阵为2*3，向量为1*3；colomn维度相乘比如2*3矩阵与2*1相乘
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        static public int[,] Multiply(this int[,] x, int[] y, Direction direction = Direction.Column)
        {
            // Int broadcast product, with unchecked int multiplication.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);


            if (direction == Direction.Row && cols != y.Length || direction == Direction.Column && rows != y.Length)
            {
                throw new Exception("数组维度不匹配");
            }

            int[,] tempArray = new int[rows, cols];
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    tempArray[i, j] = (direction == Direction.Row) ? x[i, j] * y[j] : x[i, j] * y[i];
                }
            }

            return tempArray;
        }

        /// <summary>
        /// 矩阵与向量相乘，direction维度的对应元素相乘，rows维度相乘比如矩阵为2*3，向量为1*3；colomn维度相乘比如2*3矩阵与2*1相乘
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        static public void Multiply(ref int[,] x, int[] y, Direction direction = Direction.Column)
        {
            // In-place int broadcast product.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);


            if (direction == Direction.Row && cols != y.Length || direction == Direction.Column && rows != y.Length)
            {
                throw new Exception("数组维度不匹配");
            }

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    x[i, j] *= (direction == Direction.Row) ? y[j] : y[i];
                }
            }

        }


        /// <summary>
        /// 矩阵与向量相乘，direction维度的对应元素相乘，rows维度相乘比如矩阵为2*3，向量为1*3；colomn维度相乘比如2*3矩阵与2*1相乘
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        static public Complex[,] Multiply(this Complex[,] x, Complex[] y, Direction direction = Direction.Column)
        {
            // Complex broadcast product along the chosen dimension.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);


            if (direction == Direction.Row && cols != y.Length || direction == Direction.Column && rows != y.Length)
            {
                throw new Exception("数组维度不匹配");
            }

            Complex[,] tempArray = new Complex[rows, cols];
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    tempArray[i, j] = (direction == Direction.Row) ? x[i, j] * y[j] : x[i, j] * y[i];
                }
            }

            return tempArray;
        }

        /// <summary>
        /// 矩阵与向量相乘，direction维度的对应元素相乘，rows维度相乘比如矩阵为2*3，向量为1*3；colomn维度相乘比如2*3矩阵与2*1相乘
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        static public void Multiply(ref Complex[,] x, Complex[] y, Direction direction = Direction.Column)
        {
            // In-place complex broadcast product; as in the division counterpart, the direction is
            // tested once outside the loops.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);


            if (direction == Direction.Row && cols != y.Length || direction == Direction.Column && rows != y.Length)
            {
                throw new Exception("数组维度不匹配");
            }

            //优化分支提高计算效率
            if (direction == Direction.Row)
            {
                for (int i = 0; i < rows; i++)
                {
                    for (int j = 0; j < cols; j++)
                    {
                        x[i, j] *= y[j];
                    }
                }
            }
            else
            {
                for (int i = 0; i < rows; i++)
                {
                    for (int j = 0; j < cols; j++)
                    {
                        x[i, j] *= y[i];
                    }
                }
            }
        }

        /// <summary>
        /// 矩阵与向量相乘，direction维度的对应元素相乘，column维度相乘比如矩阵为2*3，向量为1*3；row维度相乘比如2*3矩阵与2*1相乘
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        static public double[,] Multiply(this double[] x, double[,] y, Direction direction = Direction.Column)
        {
            // The vector comes first here, but the result is the same broadcast product: with
            // Column (default), row i of y is scaled by x[i], and with Row, column j by x[j].
            if (direction == Direction.Row && y.GetLength(1) != x.Length ||
                    direction == Direction.Column && y.GetLength(0) != x.Length)
            {
                throw new Exception("数组维度不匹配");
            }

            int rows = y.GetLength(0);
            int cols = y.GetLength(1);
            double[,] tempArray = new double[rows, cols];

            //提出分支提高性能
            if (direction == Direction.Row)
            {
                for (int i = 0; i < rows; i++)
                {
                    for (int j = 0; j < cols; j++)
                    {
                        tempArray[i, j] = y[i, j] * x[j];
                    }
                }
            }
            else
            {
                for (int i = 0; i < rows; i++)
                {
                    for (int j = 0; j < cols; j++)
                    {
                        tempArray[i, j] = y[i, j] * x[i];
                    }
                }
            }

            return tempArray;
        }


        /// <summary>
        /// 计算数组的范数
        /// </summary>
        /// <param name="x"></param>
        /// <param name="p">当p=1，范数=Σ|xi|，当p=2，范数=√Σ(xi²)，当p=正无穷，范数=max|xi|，当p=负无穷，范数=min|xi|，当p为其他数时，范数=(Σ(xi^p))^(1/p) p > 0，这13种类型的向量范数中只输入整数或正负无穷</param>
        /// <returns></returns>
        static public double Norm(this double[] x, double p = 2)
        {
            // Vector p-norm for x = [3,-4]: p = 1 gives 7, p = 2 gives 5, +Infinity gives 4
            // (largest magnitude), -Infinity gives 3 (smallest magnitude), and p = 3 gives
            // (27+64)^(1/3) ≈ 4.498.
            double result;
            if (p == 1)
            {
                result = x.Absolute().Sum();
            }
            else if (p == 2)
            {
                // Squaring removes the sign, so no Absolute is needed in the p = 2 branch.
                result = Math.Sqrt(x.Power().Sum());
            }
            else if (Double.IsPositiveInfinity(p))
            {
                result = x.Absolute().Max();
            }
            else if (Double.IsNegativeInfinity(p))
            {
                result = x.Absolute().Min();
            }
            else
            {
                // 1 / p is evaluated in double because p is double, so p = 3 gives the exponent
                // 0.333... and not the integer 0.
                result = Math.Pow(x.Absolute().Power(p).Sum(), 1 / p);
            }

            return result;
        }

        /// <summary>
        /// 按行或按列计算矩阵的范数
        /// </summary>
        /// <param name="x"></param>
        /// <param name="p"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        static public double[] Norm(this double[,] x, double p = 2, Direction direction = Direction.Column)
        {
            // Non-positive p values are rejected before any work is done.
            if(p <= 0)
            {
                throw new Exception("错误范围的范数类型");
            }

            // The absolute values are taken once for the whole matrix, so every branch below works
            // on non-negative entries.
            double[,] temp = x.Absolute();
            double[] resultArray;

            // Row gives one norm per row, and Column (the default) one per column: [[3,1],[4,1]]
            // with p = 2 by column gives [5, 1.414...].
            if (direction == Direction.Row)
            {
                resultArray = new double[x.GetLength(0)];
            }
            else
            {
                resultArray = new double[x.GetLength(1)];


            }

            for (int i = 0; i < resultArray.Length; i++)
            {
                // Copies row or column i out of the absolute matrix and reduces it to one norm
                // with the same formulas as the vector overload.
                double[] t = temp.SubArray(i, direction);
                if (p == 1)
                {
                    resultArray[i] = t.Sum();
                }
                else if (p == 2)
                {
                    resultArray[i] = Math.Sqrt(t.Power(2).Sum());
                }
                else if (Double.IsPositiveInfinity(p))
                {
                    resultArray[i] = t.Max();
                }
                else if (Double.IsNegativeInfinity(p))
                {
                    resultArray[i] = t.Min();
                }
                else
                {
                    resultArray[i] = Math.Pow(t.Power(p).Sum(), 1 / p);
                }
            }

            return resultArray;
        }

        /// <summary>
        /// 向量按列与行向量相乘得到矩阵
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public double[,] OuterProduct(this double[] x, double[] y)
        {
            // z[i,j] = x[i] * y[j], built one column at a time as x scaled by y[j]: x = [1,2], y =
            // [3,4] gives [[3,4],[6,8]].
            var z = new double[x.Length, y.Length];
            for (int i = 0; i < y.Length; i++)
            {
                z.SetColumn(i, x.Multiply(y[i]));
            }

            return z;
        }

        /// <summary>
        /// 根据幅值与相角计算复数
        /// </summary>
        /// <param name="mag"></param>
        /// <param name="phase"></param>
        /// <returns></returns>
        static public Complex PolarToComplex(double mag, double phase)
        {
            // mag * (cos φ + i sin φ), with the phase in radians: mag 2 and phase π/2 give about
            // 0+2i, because cos(π/2) is a tiny nonzero in double.
            return new Complex(mag * Math.Cos(phase), mag * Math.Sin(phase));
        }

        /// <summary>
        /// 将幅值与相角的数组转换为复数数组
        /// </summary>
        /// <param name="mag"></param>
        /// <param name="phase"></param>
        /// <returns></returns>
        static public Complex[] PolarToComplex(double[] mag, double[] phase)
        {
            // Element i pairs mag[i] with phase[i], so the two arrays must have the same length.
            if(mag.Length != phase.Length)
            {
                throw new Exception("幅度数组和相位数组长度必须相等");
            }

            Complex[] result = new Complex[mag.Length];
            for(int i=0;i<result.Length;i++)
            {
                result[i] = PolarToComplex(mag[i], phase[i]);
            }

            return result;
        }

        /// <summary>
        /// 将数组中的元素累乘
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        static public Complex Product(this Complex[] x)
        {
            // The empty product is One, the same value the loop below would give with no
            // iterations.
            if (x.Length == 0)
            {
                return Complex.One;
            }

            Complex result = Complex.One;
            for (int i=0;i<x.Length;i++)
            {
                // Complex.Multiply accumulates the running product: [1+i, 1-i] gives 2.
                result = Complex.Multiply(result, x[i]);
            }

            return result;
        }


        /// <summary>
        /// 将数组中的元素累乘
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        static public double Product(this double[] x)
        {
            // The empty product is 1; [2,3,4] gives 24.
            if (x.Length == 0)
            {
                return 1;
            }

            double result = 1;
            for (int i = 0; i < x.Length; i++)
            {
                result *= x[i];
            }

            return result;
        }

        /// <summary>
        /// 将数组中的元素累乘
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        static public int Product(this int[] x)
        {
            // The empty product is 1. The running product uses unchecked int multiplication, so a
            // long product can wrap.
            if (x.Length == 0)
            {
                return 1;
            }

            int result = 1;
            for (int i = 0; i < x.Length; i++)
            {
                result *= x[i];
            }

            return result;
        }


        /// <summary>
        /// 返回数组中倒数
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        static public double[] Reciprocal(this double[] x)
        {
            int length = x.Length;
            var result = new double[length];
            for(int i=0; i<length; i++)
            {
                // A reciprocal in double: 0.0 gives +Infinity and -0.0 gives -Infinity, with no
                // exception.
                result[i] = 1/x[i];
            }

            return result;
        }

        /// <summary>
        /// 返回数组中倒数
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        static public Complex[] Reciprocal(this Complex[] x)
        {
            int length = x.Length;
            var result = new Complex[length];
            for (int i = 0; i < length; i++)
            {
                // The int 1 converts implicitly to Complex, so 1 / i gives -i.
                result[i] = 1 / x[i];
            }

            return result;
        }

        /// <summary>
        /// 原地返回数组中倒数
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        static public void Reciprocal(ref double[] x)
        {
            // In-place reciprocal of each element.
            for (int i = 0; i < x.Length; i++)
            {
                x[i] = 1 / x[i];
            }

        }

        /// <summary>
        /// 原地返回数组中倒数
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        static public void Reciprocal(ref Complex[] x)
        {
            // In-place complex reciprocal.
            for (int i = 0; i < x.Length; i++)
            {
                x[i] = 1 / x[i];
            }

        }

        /// <summary>
        /// 返回矩阵倒数基于倒数
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        static public double[,] Reciprocal(this double[,] x)
        {
            // The reciprocal is taken per element and not as a matrix inverse: [[2,4]] gives
            // [[0.5,0.25]].
            var rows = x.GetLength(0);
            var cols = x.GetLength(1);
            var result = new double[rows, cols];
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    result[i, j] = 1 / x[i, j];
                }
            }

            return result;
        }

        /// <summary>
        /// 同Mod，求除后的余数
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public double Remainder(double x, double y)
        {
            //不同正负符号，可能为负数
            return ArrayUtility.QuotientRemainder(x, y).remainder;
        }

        /// <summary>
        /// 同Mod，求除后的余数
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public int Remainder(int x, int y)
        {
            // This is floored, unlike C#'s % operator: Remainder(-7, 2) is 1 while -7 % 2 is -1,
            // because the sign follows y. A zero divisor returns x.
            return ArrayUtility.QuotientRemainder(x, y).remainder;
        }

        /// <summary>
        /// 同Mod，求除后的余数
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public double[] Remainder(this double[] x, double y)
        {
            // Elementwise with one shared divisor; the remainder half of the tuple is returned and
            // the quotients are discarded.
            return ArrayUtility.QuotientRemainder(x, y).remainder;
        }

        /// <summary>
        /// 同Mod，求除后的余数
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public double[] Remainder(double x, double[] y)
        {
            // One dividend over each divisor in y, keeping the remainders only.
            return ArrayUtility.QuotientRemainder(x, y).remainder;
        }

        /// <summary>
        /// 同Mod，求除后的余数
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public int[] Remainder(this int[] x, int y)
        {
            // Int elementwise floored remainder: [-7, 7] with 2 gives [1, 1].
            return ArrayUtility.QuotientRemainder(x, y).remainder;
        }

        /// <summary>
        /// 同Mod，求除后的余数
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public int[] Remainder(int x, int[] y)
        {
            // An int dividend over each divisor; a zero entry in y yields x at that position.
            return ArrayUtility.QuotientRemainder(x, y).remainder;
        }

        /// <summary>
        /// 数组中的元素符号化，正数取1，负数取-1，0取0
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        static public int[] Sign(this double[] x)
        {
            int length = x.Length;
            int[] temp = new int[length];

            //不依赖实际元素数量的循环，采用for循环
            for (int i = 0; i < length; i++)
            {
                // Math.Sign returns -1, 0 or 1 (so -0.0 gives 0), and it throws
                // ArithmeticException for a NaN element.
                temp[i] = Math.Sign(x[i]);
            }

            return temp;
        }

        /// <summary>
        /// 数组中的元素符号化，正数取1，负数取-1，0取0
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        static public int[,] Sign(this double[,] x)
        {
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);
            int[,] temp = new int[rows, cols];

            //不依赖实际元素数量的循环，采用for循环
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    // Elementwise sign of a matrix, returned as an int matrix of the same shape.
                    temp[i, j] = Math.Sign(x[i, j]);
                }
            }

            return temp;
        }

        /// <summary>
        /// 原地数组中的元素符号化，正数取1，负数取-1，0取0
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        static public void Sign(ref double[,] x)
        {
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            //不依赖实际元素数量的循环，采用for循环
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    // The int result is stored back as a double, so the matrix afterwards holds
                    // only -1.0, 0.0 or 1.0.
                    x[i, j] = Math.Sign(x[i, j]);
                }
            }
        }

        /// <summary>
        /// 沿着行或沿着列求矩阵的标准差
        /// </summary>
        /// <param name="x"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        static public double[] StandardDeviation(this double[,] x, Direction direction = Direction.Row)
        {
            // Row gives one value per row and Column one per column, each computed from a copied
            // row or column.
            int length = direction == Direction.Row ? x.GetLength(0) : x.GetLength(1);
            double[] resultArray = new double[length];

            for (int i = 0; i < length; i++)
            {
                // MathNet's StandardDeviation is the sample (n - 1) estimate: the row [1,2,3,4]
                // gives sqrt(5/3) ≈ 1.291, and a one-element row gives NaN.
                resultArray[i] = MathNet.Numerics.Statistics.Statistics.StandardDeviation(x.SubArray(i, direction));
            }


            return resultArray;
        }

        /// <summary>
        /// 数组向量与标量相减
        /// </summary>
        /// <param name="x"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        static public double[] Substract(this double[] x, double scalar)
        {
            // Subtracts the same scalar from every element into a new array.
            double[] tempArray = new double[x.Length];

            for (int i = 0; i < x.Length; i++)
            {
                tempArray[i] = x[i] - scalar;
            }

            return tempArray;
        }

        /// <summary>
        /// 标量减数组向量
        /// </summary>
        /// <param name="scalar"></param>
        /// <param name="x"></param>
        /// <returns></returns>
        static public double[] Substract(double scalar, double[] x)
        {
            double[] tempArray = new double[x.Length];

            for (int i = 0; i < x.Length; i++)
            {
                // The operands are reversed here: the scalar minus each element, 10 - [1,4] =
                // [9,6]. This is not an extension method, so call it as ArrayUtility.Substract(10,
                // x).
                tempArray[i] = scalar - x[i];
            }

            return tempArray;
        }

        /// <summary>
        /// 原地数组与标量相减
        /// </summary>
        /// <param name="x"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        static public void Substract(ref double[] x, double scalar)
        {
            // In-place scalar subtraction.
            for (int i = 0; i < x.Length; i++)
            {
                x[i] -= scalar;
            }
        }

        /// <summary>
        /// 数组与标量相减
        /// </summary>
        /// <param name="x"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        static public Complex[] Substract(this Complex[] x, Complex scalar)
        {
            // Complex vector minus a complex scalar.
            Complex[] tempArray = new Complex[x.Length];

            for (int i = 0; i < x.Length; i++)
            {
                tempArray[i] = x[i] - scalar;
            }

            return tempArray;
        }

        /// <summary>
        /// 原地复数数组与标量相减
        /// </summary>
        /// <param name="x"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        static public void Substract(ref Complex[] x, Complex scalar)
        {
            // In-place complex scalar subtraction.
            for (int i = 0; i < x.Length; i++)
            {
                x[i] -= scalar;
            }
        }

        /// <summary>
        /// 整数数组与整数标量相减
        /// </summary>
        /// <param name="x"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        static public int[] Substract(this int[] x, int scalar)
        {
            // Int vector minus an int scalar, with unchecked arithmetic.
            int[] tempArray = new int[x.Length];

            for (int i = 0; i < x.Length; i++)
            {
                tempArray[i] = x[i] - scalar;
            }

            return tempArray;
        }

        /// <summary>
        /// 整数数组与double类型标量相减
        /// </summary>
        /// <param name="x"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        static public double[] Substract(this int[] x, double scalar)
        {
            // Each int is promoted to double before subtracting, so [1,2] - 0.5 gives [0.5, 1.5].
            double[] tempArray = new double[x.Length];

            for (int i = 0; i < x.Length; i++)
            {
                tempArray[i] = x[i] - scalar;
            }

            return tempArray;
        }

        /// <summary>
        /// 原地整数数组与标量相减
        /// </summary>
        /// <param name="x"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        static public void Substract(ref int[] x, int scalar)
        {
            // In-place int scalar subtraction.
            for (int i = 0; i < x.Length; i++)
            {
                x[i] -= scalar;
            }
        }

        /// <summary>
        /// 两个向量对应元素相减
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public double[] Substract(this double[] x, double[] y)
        {
            // Elementwise difference of two equal-length vectors.
            if (x.Length != y.Length)
            {
                throw new Exception("输入数组长度必须相等");
            }

            double[] tempArray = new double[x.Length];

            for (int i = 0; i < x.Length; i++)
            {
                tempArray[i] = x[i] - y[i];
            }

            return tempArray;
        }

        /// <summary>
        /// 原地两个数组对应元素相减
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public void Substract(ref double[] x, double[] y)
        {
            // In-place elementwise difference; x receives x - y.
            if (x.Length != y.Length)
            {
                throw new Exception("输入数组长度必须相等");
            }

            for (int i = 0; i < x.Length; i++)
            {
                x[i] -= y[i];
            }

        }

        /// <summary>
        /// 两个整数向量对应元素相减
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public int[] Substract(this int[] x, int[] y)
        {
            // Elementwise int difference, with unchecked overflow.
            if (x.Length != y.Length)
            {
                throw new Exception("输入数组长度必须相等");
            }

            int[] tempArray = new int[x.Length];
            for (int i = 0; i < x.Length; i++)
            {
                tempArray[i] = x[i] - y[i];
            }

            return tempArray;
        }

        /// <summary>
        /// 原地两个数组对应元素相减
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public void Substract(ref int[] x, int[] y)
        {
            // In-place int elementwise difference.
            if (x.Length != y.Length)
            {
                throw new Exception("输入数组长度必须相等");
            }

            for (int i = 0; i < x.Length; i++)
            {
                x[i] -= y[i];
            }

        }

        /// <summary>
        /// 两个复向量对应元素相减
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public Complex[] Substract(this Complex[] x, Complex[] y)
        {
            // Elementwise complex difference.
            if (x.Length != y.Length)
            {
                throw new Exception("输入数组长度必须相等");
            }

            Complex[] tempArray = new Complex[x.Length];
            for (int i = 0; i < x.Length; i++)
            {
                tempArray[i] = x[i] - y[i];
            }

            return tempArray;
        }

        /// <summary>
        /// 原地两个复向量对应元素相减
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public void Substract(ref Complex[] x, Complex[] y)
        {
            // In-place complex elementwise difference.
            if (x.Length != y.Length)
            {
                throw new Exception("输入数组长度必须相等");
            }

            for (int i = 0; i < x.Length; i++)
            {
                x[i] -= y[i];
            }

        }

        /// <summary>
        /// 二维矩阵与标量相减
        /// </summary>
        /// <param name="x"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        static public double[,] Substract(this double[,] x, double scalar)
        {
            // Real matrix minus scalar, into a new matrix.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            double[,] tempArray = new double[rows, cols];

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    tempArray[i, j] = x[i, j] - scalar;
                }
            }

            return tempArray;
        }

        /// <summary>
        /// 原地两个二维矩阵与标量相减
        /// </summary>
        /// <param name="x"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        static public void Substract(ref double[,] x, double scalar)
        {
            // In-place real matrix minus scalar.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    x[i, j] -= scalar;
                }
            }

        }

        /// <summary>
        /// 二维矩阵与标量相减
        /// </summary>
        /// <param name="x"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        static public Complex[,] Substract(this Complex[,] x, Complex scalar)
        {
            // Complex matrix minus complex scalar, into a new matrix.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            Complex[,] tempArray = new Complex[rows, cols];

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    tempArray[i, j] = x[i, j] - scalar;
                }
            }

            return tempArray;
        }

        /// <summary>
        /// 原地两个二维矩阵与标量相减
        /// </summary>
        /// <param name="x"></param>
        /// <param name="scalar"></param>
        /// <returns></returns>
        static public void Substract(ref Complex[,] x, Complex scalar)
        {
            // In-place complex matrix minus scalar.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    x[i, j] -= scalar;
                }
            }

        }

        /// <summary>
        /// 两个矩阵对应元素相减
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public double[,] Substract(this double[,] x, double[,] y)
        {
            // Elementwise difference of two matrices of the same shape.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            if (rows != y.GetLength(0))
            {
                throw new Exception("输入二维数组行数必须相等");
            }

            if (cols != y.GetLength(1))
            {
                throw new Exception("输入二维数组列数必须相等");
            }

            double[,] tempArray = new double[rows, cols];
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    tempArray[i, j] = x[i, j] - y[i, j];
                }
            }

            return tempArray;
        }

        /// <summary>
        /// 原地两个矩阵对应元素相减
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public void Substract(ref double[,] x, double[,] y)
        {
            // In-place elementwise matrix difference.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            if (rows != y.GetLength(0))
            {
                throw new Exception("输入二维数组行数必须相等");
            }

            if (cols != y.GetLength(1))
            {
                throw new Exception("输入二维数组列数必须相等");
            }

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    x[i, j] -= y[i, j];
                }
            }

        }

        /// <summary>
        /// 两个复数矩阵对应元素相减
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public Complex[,] Substract(this Complex[,] x, Complex[,] y)
        {
            // Elementwise difference of two complex matrices of the same shape.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            if (rows != y.GetLength(0))
            {
                throw new Exception("输入二维数组行数必须相等");
            }

            if (cols != y.GetLength(1))
            {
                throw new Exception("输入二维数组列数必须相等");
            }

            Complex[,] tempArray = new Complex[rows, cols];
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    tempArray[i, j] = x[i, j] - y[i, j];
                }
            }

            return tempArray;
        }

        /// <summary>
        /// 原地两个复数矩阵对应元素相减
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public void Substract(ref Complex[,] x, Complex[,] y)
        {
            // In-place elementwise complex matrix difference.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            if (rows != y.GetLength(0))
            {
                throw new Exception("输入二维数组行数必须相等");
            }

            if (cols != y.GetLength(1))
            {
                throw new Exception("输入二维数组列数必须相等");
            }

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    x[i, j] -= y[i, j];
                }
            }

        }

        /// <summary>
        /// 矩阵与向量相减，direction维度的对应元素相减，rows维度相减比如矩阵为2*3，向量为1*3；colomn维度相减比如2*3矩阵与2*1相减
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        static public double[,] Substract(this double[,] x, double[] y, Direction direction = Direction.Row)
        {
            // The default direction here is Row (it is Column for Multiply and Divide): y has one
            // entry per column and is subtracted from every row, which centres columns when y
            // holds their means. [[1,4],[3,6]] minus [2,5] gives [[-1,-1],[1,1]].
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);


            if (direction == Direction.Row && cols != y.Length || direction == Direction.Column && rows != y.Length)
            {
                throw new Exception("数组维度不匹配");
            }

            double[,] tempArray = new double[rows, cols];
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    tempArray[i, j] = (direction == Direction.Row) ? x[i, j] - y[j] : x[i, j] - y[i];
                }
            }

            return tempArray;
        }

        /// <summary>
        /// 矩阵与向量相减，direction维度的对应元素相减，rows维度相减比如矩阵为2*3，向量为1*3；colomn维度相减比如2*3矩阵与2*1相减
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        static public void Substract(ref double[,] x, double[] y, Direction direction = Direction.Row)
        {
            // In-place broadcast subtraction with the same Row default.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);


            if (direction == Direction.Row && cols != y.Length || direction == Direction.Column && rows != y.Length)
            {
                throw new Exception("数组维度不匹配");
            }

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    x[i, j] -= (direction == Direction.Row) ? y[j] : y[i];
                }
            }

        }


        /// <summary>
        /// 矩阵与向量相减，direction维度的对应元素相减，rows维度相减比如矩阵为2*3，向量为1*3；colomn维度相减比如2*3矩阵与2*1相减
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        static public int[,] Substract(this int[,] x, int[] y, Direction direction = Direction.Row)
        {
            // Int broadcast subtraction with the same Row default.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);


            if (direction == Direction.Row && cols != y.Length || direction == Direction.Column && rows != y.Length)
            {
                throw new Exception("数组维度不匹配");
            }

            int[,] tempArray = new int[rows, cols];
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    tempArray[i, j] = (direction == Direction.Row) ? x[i, j] - y[j] : x[i, j] - y[i];
                }
            }

            return tempArray;
        }

        /// <summary>
        /// 矩阵与向量相减，direction维度的对应元素相减，rows维度相减比如矩阵为2*3，向量为1*3；colomn维度相减比如2*3矩阵与2*1相减
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        static public void Substract(ref int[,] x, int[] y, Direction direction = Direction.Row)
        {
            // In-place int broadcast subtraction.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);


            if (direction == Direction.Row && cols != y.Length || direction == Direction.Column && rows != y.Length)
            {
                throw new Exception("数组维度不匹配");
            }

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    x[i, j] -= (direction == Direction.Row) ? y[j] : y[i];
                }
            }

        }

        #region Sum

        /// <summary>
        /// 数组元素求和，采用sum模式
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <returns></returns>
        static public Complex Sum(this Complex[] x)
        {
            // The loop starts from Zero, so an empty array sums to 0+0i.
            Complex result = Complex.Zero;
            for (int i = 0; i < x.Length; i++)
            {
                result += x[i];
            }

            return result;
        }

        /// <summary>
        /// The total of all elements of a matrix. Calling x.Sum() with no argument binds here
        /// rather than to the per-direction overload, since C# prefers the candidate that needs no
        /// default argument.
        /// </summary>
        static public double Sum(this double[,] x)
        {
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            double result = 0;

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    result += x[i, j];
                }
            }

            return result;
        }

        /// <summary>
        /// The total of all elements of a complex matrix; the same no-argument binding rule
        /// applies.
        /// </summary>
        static public Complex Sum(this Complex[,] x)
        {
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            Complex result = Complex.Zero;

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    result += x[i, j];
                }
            }

            return result;
        }

        /// <summary>
        /// Per-direction totals, with Column as the default: [[1,2],[3,4]] gives [4,6] by column
        /// and [3,7] by row.
        /// </summary>
        static public int[] Sum(this int[,] x, Direction direction = Direction.Column)
        {
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            int[] result;

            if (direction == Direction.Row)
            {
                result = new int[rows];

                for (int i = 0; i < rows; i++)
                {
                    // The copied row goes to LINQ's int Sum, which throws OverflowException if the
                    // total leaves int range.
                    result[i] = x.SubArray(i, direction).Sum();
                }
            }
            else
            {
                result = new int[cols];
                for (int i = 0; i < cols; i++)
                {
                    result[i] = x.SubArray(i, direction).Sum();
                }
            }

            return result;
        }

        /// <summary>
        /// Per-direction real totals; a Direction must be passed to reach this overload, or x.Sum()
        /// binds to the scalar total above.
        /// </summary>
        static public double[] Sum(this double[,] x, Direction direction = Direction.Column)
        {
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            double[] result;

            if (direction == Direction.Row)
            {
                result = new double[rows];

                for (int i = 0; i < rows; i++)
                {
                    // The copied row is reduced by LINQ's double Sum.
                    result[i] = x.SubArray(i, direction).Sum();
                }
            }
            else
            {
                result = new double[cols];
                for (int i = 0; i < cols; i++)
                {
                    result[i] = x.SubArray(i, direction).Sum();
                }
            }

            return result;
        }

        /// <summary>
        /// Per-direction complex totals; as with the real version, the direction must be given
        /// explicitly.
        /// </summary>
        static public Complex[] Sum(this Complex[,] x, Direction direction = Direction.Column)
        {
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            Complex[] result;

            if (direction == Direction.Row)
            {
                result = new Complex[rows];

                for (int i = 0; i < rows; i++)
                {
                    // There is no LINQ Sum for Complex, so this calls the Complex[] Sum extension
                    // defined above.
                    result[i] = x.SubArray(i, direction).Sum();
                }
            }
            else
            {
                result = new Complex[cols];
                for (int i = 0; i < cols; i++)
                {
                    result[i] = x.SubArray(i, direction).Sum();
                }
            }

            return result;
        }

        #endregion

        #region Type Conversion

        /// <summary>
        /// 将实数数组转换为复数数组
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        static public Complex[] RealToComplex(this double[] x)
        {
            var length = x.Length;
            var temp = new Complex[length];

            //对不依赖实际元素数量的循环进行并行优化
            var options = new System.Threading.Tasks.ParallelOptions()
            {
                MaxDegreeOfParallelism = Math.Max
                (2, System.Environment.ProcessorCount / 2)
            };
            // Each iteration reads x[i] and writes only temp[i], so the iterations touch disjoint
            // elements. The options cap the parallelism at half the logical processors, with a
            // minimum of 2.
            System.Threading.Tasks.Parallel.For(0, length, options, i =>
            {
                temp[i] = new Complex(x[i], 0);
            });

            return temp;
        }

        /// <summary>
        /// 将实数数组转换为复数型数组，并rawArray不够size大小的要填充0，超过的要截断
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        static public Complex[] RealToComplexWithTruncateOrZeroPad(this double[] x, int size)
        {
            // temp starts as size zeros (default Complex is 0+0i), and only the first min(size,
            // x.Length) positions are filled: [1,2] with size 4 gives [1,2,0,0], and with size 1
            // gives [1].
            var temp = new Complex[size];

            var options = new System.Threading.Tasks.ParallelOptions()
            {
                MaxDegreeOfParallelism = Math.Max
                (2, System.Environment.ProcessorCount / 2)
            };
            int copySize = Math.Min(size, x.Length);
            System.Threading.Tasks.Parallel.For(0, copySize, options, i =>
            {
                temp[i] = new Complex(x[i], 0);
            });

            return temp;
        }

        /// <summary>
        /// 将实部数构成的矩阵转换为复数矩阵
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        static public Complex[,] RealToComplex(this double[,] x)
        {
            // Each real element becomes a complex value with a zero imaginary part; the loop runs
            // serially, unlike the vector version.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);
            var temp = new Complex[rows, cols];

            //不依赖数组中具体元素个数的循环，采用for
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    temp[i, j] = new Complex(x[i, j], 0);
                }
            }

            return temp;
        }

        /// <summary>
        /// 将复数数组转换为虚部数组
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        static public double[] ComplexToImaginary(this Complex[] x)
        {
            // Keeps only the imaginary parts, in the same order.
            var temp = new double[x.Length];

            for (int i = 0; i < x.Length; i++)
            {
                temp[i] = x[i].Imaginary;
            }

            return temp;
        }

        /// <summary>
        /// 复数实部和虚部转换为幅值和相角
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        static public (double mag, double phase) ComplexToPolar(Complex x)
        {
            // Magnitude is the modulus and Phase is Atan2(imaginary, real) in radians: 0+1i gives
            // (1, π/2) and -1+0i gives (1, π).
            return (x.Magnitude, x.Phase);
        }

        /// <summary>
        /// 复数数组转换为幅值数组和相角数组
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        static public (double[] mag, double[] phase) ComplexToPolar(this Complex[] x)
        {
            // Fills the two parallel arrays in one pass, with entry i of both coming from x[i].
            int length = x.Length;
            double[] mag = new double[length];
            double[] phase = new double[x.Length];

            //不依赖于具体元素个数的循环，采用for循环
            for (int i = 0; i < length; i++)
            {
                mag[i] = x[i].Magnitude;
                phase[i] = x[i].Phase;
            }

            return (mag, phase);
        }

        /// <summary>
        /// 复数矩阵转换为幅值矩阵和相角矩阵
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        static public (double[,] mag, double[,] phase) ComplexToPolar(Complex[,] x)
        {
            // Matrix version: the magnitude and phase matrices have the shape of x.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);
            double[,] mag = new double[rows, cols];
            double[,] phase = new double[rows, cols];

            //不依赖于具体元素个数的循环，采用for循环
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    mag[i, j] = x[i, j].Magnitude;
                    phase[i, j] = x[i, j].Phase;
                }
            }

            return (mag, phase);
        }

        /// <summary>
        /// 复数数组转换为实部数组
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        static public double[] ComplexToReal(this Complex[] x)
        {
            // Keeps only the real parts; the imaginary parts are discarded.
            var temp = new double[x.Length];

            for (int i = 0; i < x.Length; i++)
            {
                temp[i] = x[i].Real;
            }

            return temp;
        }

        /// <summary>
        /// 复数矩阵转换为实数矩阵
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        static public double[,] ComplexToReal(this Complex[,] x)
        {
            // Elementwise real part of a complex matrix.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);
            var temp = new double[rows, cols];

            //不依赖于具体元素个数的循环，采用for循环
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    temp[i, j] = x[i, j].Real;
                }
            }

            return temp;
        }

        #endregion

        #region Build

        /// <summary>
        /// 根据输入数组创建矩阵，可指定行优先或列优先堆叠数组
        /// </summary>
        /// <param name="x"></param>
        /// <param name="rowWise"></param>
        /// <returns></returns>
        static public T[,] BuildArray<T>(this T[] x, Direction direction = Direction.Row)
        {
            // An empty vector gives a 0x0 matrix rather than 1x0 or 0x1. Otherwise Row (the
            // default) makes a 1xN row and Column an Nx1 column.
            if (x.Length == 0)
            {
                return new T[0, 0];
            }
            else
            {
                T[,] temp;

                if (direction == Direction.Row)
                {
                    temp = new T[1, x.Length];
                    temp.SetRow(0, x);
                }
                else
                {
                    temp = new T[x.Length, 1];
                    temp.SetColumn(0, x);
                }

                return temp;
            }
        }

        /// <summary>
        /// 合并两个数组
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="src1"></param>
        /// <param name="src2"></param>
        /// <returns></returns>
        static public T[] BuildArray<T>(this T[] src1, T[] src2)
        {
            // Concatenation: src2 follows src1, so [1,2] and [3] give [1,2,3]. Either input may be
            // empty.
            T[] tempArray = new T[src1.Length + src2.Length];

            Array.Copy(src1, 0, tempArray, 0, src1.Length);
            Array.Copy(src2, 0, tempArray, src1.Length, src2.Length);

            return tempArray;
        }

        /// <summary>
        /// 创建一个由两个长度相等的数组堆叠而成的二维数组，默认列优先
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public T[,] BuildArray<T>(this T[] src1, T[] src2, Direction direction)
        {
            // If one vector is empty, the other becomes a single row or column. Otherwise both
            // must have the same length and become rows 0 and 1 (Row) or columns 0 and 1 (Column).
            // The direction argument is required: without it the call binds to the concatenating
            // overload above.
            if (src1.Length == 0)
            {
                return BuildArray(src2, direction);
            }
            else if (src2.Length == 0)
            {
                return BuildArray(src1, direction);
            }
            else if (src1.Length != src2.Length)
            {
                throw new Exception("数组长度必须相等");
            }
            else
            {
                T[,] tempArray;

                if (direction == Direction.Row)
                {
                    tempArray = new T[2, src1.Length];
                }
                else
                {
                    tempArray = new T[src1.Length, 2];
                }

                // Writes src1 into row or column 0 of the two-row (or two-column) result, and the
                // next call writes src2 into index 1.
                ReplaceSubArray(src1, ref tempArray, 0, direction);
                ReplaceSubArray(src2, ref tempArray, 1, direction);

                return tempArray;
            }
        }

        /// <summary>
        /// 将一维数组和二维数组合并
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="src1"></param>
        /// <param name="src2"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        static public T[,] BuildArray<T>(this T[] src1, T[,] src2, Direction direction = Direction.Column)
        {
            // Prepends a vector to a matrix: it becomes a 1xN row (Row) or Nx1 column (Column, the
            // default) and is then joined in front of src2 by the matrix-matrix overload.
            if (src1.Length == 0)
            {
                // An empty vector returns src2 itself, so later writes to the result also change
                // src2.
                return src2;
            }
            else if (src2.Length == 0)
            {
                return BuildArray(src1, direction);
            }
            else
            {
                T[,] tempArray;
                if (direction == Direction.Row)
                {
                    tempArray = new T[1, src1.Length];
                }
                else
                {
                    tempArray = new T[src1.Length, 1];
                }

                ReplaceSubArray(src1, ref tempArray, 0, direction);

                return BuildArray(tempArray, src2, direction);
            }

        }

        /// <summary>
        /// 将一维数组和二维数组合并
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="src1"></param>
        /// <param name="src2"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        static public T[,] BuildArray<T>(this T[,] src1, T[] src2, Direction direction = Direction.Column)
        {
            // Appends a vector after a matrix: it becomes a single row or column and is joined
            // behind src1. An empty vector returns src1 itself; Buffer grows its frame matrix this
            // way one column at a time.
            if (src2.Length == 0)
            {
                return src1;
            }
            else if (src1.Length == 0)
            {
                return BuildArray(src2, direction);
            }

            else
            {
                T[,] tempArray;
                if (direction == Direction.Row)
                {
                    tempArray = new T[1, src2.Length];
                }
                else
                {
                    tempArray = new T[src2.Length, 1];
                }

                ReplaceSubArray(src2, ref tempArray, 0, direction);
                return BuildArray(src1, tempArray, direction);
            }
        }

        /// <summary>
        /// 将二维矩阵和二维矩阵合并
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="src1"></param>
        /// <param name="src2"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        static public T[,] BuildArray<T>(this T[,] src1, T[,] src2, Direction direction = Direction.Column)
        {
            // Row stacks src2 below src1 and Column (the default) places it to the right. The
            // shared dimension is the smaller of the two, and ReplaceSubArray drops whatever of
            // the larger input falls outside: a 2x3 joined by Column with a 3x1 gives a 2x4 whose
            // last column holds the first two rows of the 3x1.
            if (src1.Length == 0)
            {
                // If either matrix is empty, the other is returned as the same instance, not a
                // copy.
                return src2;
            }
            else if (src2.Length == 0)
            {
                return src1;
            }
            else
            {
                //行优先
                T[,] tempArray;
                if (direction == Direction.Row)
                {
                    tempArray = new T[src1.GetLength(0) + src2.GetLength(0), Math.Min(src1.GetLength(1), src2.GetLength(1))];
                    ReplaceSubArray(src1, ref tempArray, 0, 0);
                    ReplaceSubArray(src2, ref tempArray, src1.GetLength(0), 0);
                }
                //列优先
                else
                {
                    tempArray = new T[Math.Min(src1.GetLength(0), src2.GetLength(0)), src1.GetLength(1) + src2.GetLength(1)];
                    ReplaceSubArray(src1, ref tempArray, 0, 0);
                    ReplaceSubArray(src2, ref tempArray, 0, src1.GetLength(1));
                }

                return tempArray;
            }
        }

        /// <summary>
        /// Each source vector becomes one row, and all rows are cut to the shortest source: [1,2,3]
        /// and [4,5] give [[1,2],[4,5]]. With exactly two vector arguments C# binds to the
        /// concatenating overload instead, because it prefers a candidate applicable without params
        /// expansion.
        /// </summary>
        static public T[,] BuildArray<T>(params T[][] sourceArrays)
        {
            int length = sourceArrays[0].Length;
            for (int i = 1; i < sourceArrays.Length; i++)
            {
                // CompareTo(length) < 0 only means the array is shorter than the current minimum.
                if (sourceArrays[i].Length.CompareTo(length) < 0)
                {
                    length = sourceArrays[i].Length;
                }
            }
            var temp = new T[sourceArrays.Length, length];

            //不依赖实际元素数量的循环，采用for循环
            for (int i = 0; i < sourceArrays.Length; i++)
            {
                for (int j = 0; j < length; j++)
                {
                    temp[i, j] = sourceArrays[i][j];
                }
            }

            return temp;
        }
        //Matlab兼容方法
        static public double[] CumTrapz(double[] x)
        {
            // A cumulative trapezoid with unit spacing: each mid is the average of two neighbours.
            // x must hold at least one element, since mids has length x.Length - 1.
            var mids = new double[x.Length - 1];
            for (int i = 0; i < mids.Length; i++)
            {
                mids[i] = (x[i] + x[i + 1]) / 2;
            }
            var result = new double[x.Length];
            // result[0] stays 0 and the running sums of the mids fill the rest: x = [1,3,5] gives
            // mids [2,4] and result [0,2,6].
            Array.Copy(mids.CumSum(), 0, result, 1, mids.Length);
            return result;
        }

        static public double[] CumTrapz(double[] x, double[] y)
        {
            if (x.Length != y.Length)
            {
                throw new Exception("数组长度必须相等'");
            }

            // Half the step between neighbouring x samples, so each mid below is one trapezoid
            // area (y[i] + y[i+1]) * (x[i+1] - x[i]) / 2.
            var delta = Diff(x).Divide(2);

            var mids = new double[y.Length - 1];

            //不依赖实际元素数量，采用for循环
            for (int i = 0; i < mids.Length; i++)
            {
                // For x = [0,1,3] and y = [1,1,2], the areas are (1+1)*0.5 = 1 and (1+2)*1 = 3.
                mids[i] = (y[i] + y[i + 1]) * delta[i];
            }

            // A leading 0 is placed in front of the running areas, so the example gives [0,1,4],
            // one value per sample of x.
            return new double[1].BuildArray(mids.CumSum());
        }

        #endregion

        #region Replicate

        /// <summary>
        /// 根据指定数量生成重复标量或矩阵
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="rows"></param>
        /// <param name="columns"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        static public T[,] Repeat<T>(int rows, int columns, T value)
        {
            // A rows x columns matrix filled with the same value: Repeat(2, 3, 0.5) gives two rows
            // of three 0.5s.
            T[,] tempArray = new T[rows, columns];

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < columns; j++)
                {
                    tempArray[i, j] = value;
                }
            }
            return tempArray;
        }

        /// <summary>
        /// Repeats each element n times before moving to the next: [1,2] with n = 3 gives
        /// [1,1,1,2,2,2]. n = 1 returns a copy, not x itself.
        /// </summary>
        static public T[] RepeatElement<T>(T[] x, int n = 1)
        {
            if (n == 1)
            {
                return x.ToArray();
            }
            List<T> result = new List<T>();

            foreach (var item in x)
            {
                // Generate.Repeat builds an array of n copies of the item, which is appended to
                // the growing list.
                var temp = Generate.Repeat(n, item);
                result.AddRange(temp);
            }

            return result.ToArray();
        }

        /// <summary>
        /// 将元素按照对应位置指定的数字进行重复
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="src"></param>
        /// <param name="n"></param>
        /// <returns></returns>
        static public T[] RepeatElement<T>(T[] src, int[] n) where T : struct, IEquatable<T>, IFormattable
        {
            // A per-element repeat count, paired by position: src [7,8] with n [2,1] gives
            // [7,7,8].
            if (src.Length != n.Length)
            {
                throw new Exception("数组大小必须相等");
            }

            List<T> result = new List<T>();

            for (int i = 0; i < n.Length; i++)
            {
                var temp = Generate.Repeat(n[i], src[i]);
                result.AddRange(temp);
            }

            return result.ToArray();
        }

        /// <summary>
        /// 将数组中的元素按相同顺序逐个复制，默认堆叠数量为2
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <returns></returns>
        static public T[] Replicate<T>(T[] src, int count)
        {
            // Tiles the whole array count times, where RepeatElement repeats each element in
            // place: [1,2] with count 2 gives [1,2,1,2]. This is not an extension method.
            int length = src.Length;
            var temp = new T[length * count];

            for (int i = 0; i < count; i++)
            {
                Array.Copy(src, 0, temp, length * i, length);
            }

            return temp;
        }

        /// <summary>
        /// 将原始数组按行或者列堆叠指定次数
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="src"></param>
        /// <param name="count"></param>
        /// <param name="rowWise"></param>
        /// <returns></returns>
        static public T[,] Replicate<T>(this T[] src, int count, Direction direction)
        {
            // Row gives count identical rows (count x N), and Column gives count identical columns
            // (N x count).
            T[,] temp;

            if (direction == Direction.Row)
            {
                temp = new T[count, src.Length];
            }
            else
            {
                temp = new T[src.Length, count];

            }

            for (int i = 0; i < count; i++)
            {
                // Each pass writes the same src into row or column i of the result.
                ReplaceSubArray(src, ref temp, i, direction);
            }

            return temp;
        }

        /// <summary>
        /// 根据源二维数组重复扩展
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="src"></param>
        /// <param name="rowFactor"></param>
        /// <param name="colFactor"></param>
        /// <returns></returns>
        static public T[,] Replicate<T>(this T[,] src, int rowFactor = 1, int colFactor = 1)
        {
            // Tiles src rowFactor times downward and colFactor times across: a 1x2 [a,b] with
            // (2,2) gives [[a,b,a,b],[a,b,a,b]]. With both factors 1 it yields a fresh copy, which
            // is how CircularShift and Permute use it.
            int rows = src.GetLength(0);
            int cols = src.GetLength(1);

            T[,] temp = new T[rows * rowFactor, cols * colFactor];

            if (rows == 1 && cols == 1)
            {
                Array.Copy(src, temp, src.Length);
                return temp;
            }
            else
            {
                for (int i = 0; i < rowFactor; i++)
                {
                    for (int j = 0; j < colFactor; j++)
                    {
                        // Each tile's top-left corner sits at a multiple of the source size:
                        // (i*rows, j*cols).
                        ReplaceSubArray(src, ref temp, i * rows, j * cols);
                    }
                }

                return temp;
            }
        }

        /// <summary>
        /// 将交错数组的值复制，功能同Matlab中的动态数组，一维单精度浮点数交错数组
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        static public T[][] Replicate<T>(T[][] src)
        {
            // Copies the outer array and every inner array (ToArray), so later edits of the
            // result's inner elements do not reach src.
            int length = src.Length;
            var tempArray = new T[length][];

            for (int i = 0; i < length; i++)
            {
                tempArray[i] = src[i].ToArray();
            }

            return tempArray;
        }

        /// <summary>
        /// 计算数组的循环移位
        /// </summary>
        /// <param name="x"></param>
        /// <param name="count">移动的数量，向右移动为正，向左移动为负</param>
        /// <returns></returns>
        static public T[] CircularShift<T>(this T[] x,int count)
        {
            // The result is a new rotated array; a positive count moves elements to the right. An
            // empty array makes the modulo below divide by zero and throw DivideByZeroException.
            int length = x.Length;
            T[] result = new T[length];

            //防止超出数组总数
            int c = Math.Abs(count) % x.Length;

            if(count >= 0)
            {
                // Right shift: the last c elements wrap to the front and the rest follow.
                // [1,2,3,4,5] shifted by 2 gives [4,5,1,2,3]; a count of 7 acts like 2 because of
                // the modulo.
                Array.Copy(x, length - c, result, 0, c);
                Array.Copy(x, 0, result, c, length - c);
            }
            else
            {
                // Left shift: the first c elements go to the back: [1,2,3,4,5] shifted by -2 gives
                // [3,4,5,1,2].
                Array.Copy(x, 0, result, length - c, c);
                Array.Copy(x, c, result, 0, length - c);
            }

            return result;
        }

        /// <summary>
        /// 原地计算数组的循环移位
        /// </summary>
        static public void CircularShift<T>(ref T[] x, int count)
        {
            //防止超出数组总数
            int n = Math.Abs(count) % x.Length;
            // Rotates in place by three reversals. For count 2 on [1,2,3,4,5], n becomes 5 - 2 =
            // 3: reversing [0..2] gives [3,2,1,4,5], reversing [3..4] gives [3,2,1,5,4], and
            // reversing the whole array gives [4,5,1,2,3].
            int len = x.Length;

            if (count >= 0)
            {
                // A right shift by c equals a left shift by len - c, so both branches run the same
                // three reversals with a different split point. When c is 0, n becomes len, the
                // second reversal is empty and the two whole reversals cancel out.
                n = len - n;
                Reverse(ref x, 0, n - 1);
                Reverse(ref x, n, len - 1);
                Reverse(ref x, 0, len - 1);
            }
            else
            {
                // For a left shift the split is at n itself: -2 on [1,2,3,4,5] reverses [0..1],
                // then [2..4], then the whole array, which gives [3,4,5,1,2].
                Reverse(ref x, 0, n - 1);
                Reverse(ref x, n, len - 1);
                Reverse(ref x, 0, len - 1);
            }
        }

        /// <summary>
        /// 计算二维矩阵的行或列循环移位
        /// </summary>
        /// <param name="x"></param>
        /// <param name="count">移动的数量，向右移动为正，向左移动为负</param>
        /// <returns></returns>
        static public T[,] CircularShift<T>(this T[,] x, int count, Direction direction = Direction.Row) where T : struct, IEquatable<T>, IFormattable
        {
            // Works on a copy. Direction.Row shifts each column's entries down by count (whole
            // rows move), and Column shifts within each row (whole columns move).
            // [[1,2],[3,4],[5,6]] by 1 with Row gives [[5,6],[1,2],[3,4]].
            var result = Replicate(x, 1, 1);

            if (direction == Direction.Row)
            {
                for (int i = 0; i < result.GetLength(1); i++)
                {
                    // Each column is copied out, rotated as a vector and written back at the same
                    // index.
                    ReplaceSubArray(result.SubArray(i, Direction.Column).CircularShift(count), ref result, i, Direction.Column);
                }
            }
            else
            {
                for (int i = 0; i < result.GetLength(0); i++)
                {
                    ReplaceSubArray(result.SubArray(i, Direction.Row).CircularShift(count), ref result, i, Direction.Row);
                }
            }

            return result;
        }

        /// <summary>
        /// 原地计算二维矩阵的行或列循环移位
        /// </summary>
        /// <param name="x"></param>
        /// <param name="count">移动的数量，向右移动为正，向左移动为负</param>
        /// <returns></returns>
        static public void CircularShift<T>(ref T[,] x, int count, Direction direction = Direction.Row) where T : struct, IEquatable<T>, IFormattable
        {
            // In-place version of the matrix shift: each column (Row) or row (Column) is rotated
            // and written back into x.
            if (direction == Direction.Row)
            {
                for (int i = 0; i < x.GetLength(1); i++)
                {
                    ReplaceSubArray(x.SubArray(i, Direction.Column).CircularShift(count), ref x, i, Direction.Column);
                }
            }
            else
            {
                for (int i = 0; i < x.GetLength(0); i++)
                {
                    ReplaceSubArray(x.SubArray(i, Direction.Row).CircularShift(count), ref x, i, Direction.Row);
                }
            }
        }

        /// <summary>
        /// 包裹数组，可设定缓冲点数
        /// </summary>
        /// <param name="x"></param>
        /// <param name="length"></param>
        static public double[] DataWrap(double[] x, int length)
        {
            // Frames x into non-overlapping columns of length `length` (the last one zero-padded)
            // and sums across the columns, which folds x onto `length` points: x = [1,2,3,4,5]
            // with length 2 gives columns [1,2], [3,4], [5,0] and result [9,6]. An empty x throws
            // from Buffer's overlap check.
            var temp = Buffer(x, length);

            var result = new double[length];

            int rows = temp.GetLength(0);
            int cols = temp.GetLength(1);

            //不依赖于中间具体元素数量的循环使用for
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    // result[i] collects x[i] + x[i + length] + x[i + 2*length] + ...
                    result[i] += temp[i, j];
                }
            }

            return result;
        }

        /// <summary>
        /// 包裹数组，可设定缓冲点数
        /// </summary>
        /// <param name="x"></param>
        /// <param name="length"></param>
        static public Complex[] DataWrap(Complex[] x, int length)
        {
            // The complex version folds the same way: every sample whose index has the same
            // remainder modulo length is added into one slot.
            var temp = Buffer(x, length);

            var result = new Complex[length];

            int rows = temp.GetLength(0);
            int cols = temp.GetLength(1);

            //不依赖于中间具体元素数量的循环使用for
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    result[i] += temp[i, j];
                }
            }

            return result;
        }

        #endregion

        #region Reshape

        /// <summary>
        /// 维度方向翻转数组，比如对于矩阵按照列方向反转，对于向量，按照长度反转
        /// </summary>
        /// <param name="x"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        static public T[,] Flip<T>(this T[,] x, Direction direction = Direction.Column)
        {
            // Direction.Row reverses the order of the rows (upside down), and Column (the default)
            // reverses the columns (left to right): [[1,2],[3,4]] by column gives [[2,1],[4,3]].
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            T[,] temp = new T[rows,cols];

            //不依赖于实际元素数量的循环使用for
            for(int i=0;i<rows;i++)
            {
                for(int j=0;j<cols;j++)
                {
                    if(direction == Direction.Row)
                    {
                        temp[i, j] = x[rows - i - 1, j];
                    }
                    else
                    {
                        temp[i, j] = x[i, cols - j - 1];
                    }
                   
                }
            }

            return temp;
        }

        /// <summary>
        /// 原地翻转数组
        /// </summary>
        /// <param name="x"></param>
        /// <param name="direction"></param>
        static public void Flip<T>(ref T[,] x, Direction direction = Direction.Column)
        {
            // In-place flip that gives the same result as the copying version: Row reverses every
            // column vector, which moves rows, and Column reverses every row vector.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            //按列取出，反转，然后替换回数组
            if (direction == Direction.Row)
            {
                for (int i = 0; i < cols; i++)
                {
                    var temp = x.SubArray(i, Direction.Column);
                    Array.Reverse(temp);
                    ReplaceSubArray(temp, ref x, i, Direction.Column);
                }
            }
            else
            {
                for (int i = 0; i < rows; i++)
                {
                    var temp = x.SubArray(i, Direction.Row);
                    Array.Reverse(temp);
                    ReplaceSubArray(temp, ref x, i, Direction.Row);
                }
            }

        }

        /// <summary>
        /// 实施多个数组按元素间隔交织，默认取最小元素数量， 功能同Matlab的[a(1),b(1),a(2),b(2),...]
        /// </summary>
        /// <param name="sourceArrays"></param>
        /// <returns></returns>
        static public T[] Interleave<T>(params T[][] sourceArrays)
        {
            // All arrays are cut to the shortest length L.
            int length = sourceArrays[0].Length;
            for (int i = 1; i < sourceArrays.Length; i++)
            {
                if (sourceArrays[i].Length.CompareTo(length) < 0)
                {
                    length = sourceArrays[i].Length;
                }
            }

            var tempArray = new T[length * sourceArrays.Length];

            //不依赖实际元素数量的循环，采用for循环
            for (int i = 0; i < tempArray.Length; i++)
            {
                // Output element i comes from array i % k at position i / k, where k is the number
                // of arrays: a = [1,2,3] and b = [10,20] give L = 2 and [1,10,2,20].
                tempArray[i] = sourceArrays[i % sourceArrays.Length][i / sourceArrays.Length];
            }

            return tempArray;
        }

        /// <summary>
        /// 对数组进行不重复全排列组合
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        static public T[,] Permute<T>(this T[] x)
        {
            // Returns every ordering of x's positions, one per row, n! rows in reverse
            // lexicographic order of positions: [1,2,3] gives
            // [[3,2,1],[3,1,2],[2,3,1],[2,1,3],[1,3,2],[1,2,3]]. Positions are permuted, not
            // distinct values, so repeated values in x give repeated rows.
            int length = x.Length;
            if (length == 0)
            {
                return new T[0, 0];
            }
            else if (length == 1)
            {
                return new T[1, 1] { { x[0] } };
            }

            //先创建一个1行1列的0矩阵
            int[,] result = new int[1, 1];

            // Round i extends the permutations of 0..i-2 (rowCount rows, i-1 columns) to all
            // permutations of 0..i-1 by choosing which index leads each block of rowCount rows.
            for (int i = 2; i <= length; i++)
            {
                //复制上一轮的排列索引矩阵
                var temp = Replicate(result, 1, 1);
                // rowCount is (i-1)!, the number of permutations from the previous round.
                int rowCount = temp.GetLength(0);
                //创建i*rowCount行i列的索引矩阵
                result = new int[i * rowCount, i];

                //第一列元素赋值，每一行取最后一个索引
                for (int j = 0; j < rowCount; j++)
                {
                    // The first block is led by the largest index i-1, followed by the previous
                    // permutations unchanged, since they already use exactly 0..i-2.
                    result[j, 0] = i - 1;
                }

                //将暂存数组复制到第2列
                ReplaceSubArray(temp, ref result, 0, 1);

                // The remaining blocks are led by j-1 = i-2 down to 0; in round 3 the leaders run
                // 2, 1, 0.
                for (int j = i-1; j >= 1; j--)
                {
                    // temp2 lists 0..i-1 without j-1, i.e. the values left for the other columns:
                    // in round 3 with j = 2 it is [0,2].
                    int[] temp2 = MathNet.Numerics.Generate.LinearRangeInt32(0,1,j-2).BuildArray(MathNet.Numerics.Generate.LinearRangeInt32(j, 1, i - 1));

                    //(i-j)*rowCount矩阵行列赋值
                    for (int k = (i - j) * rowCount + 1; k <= (i - j + 1) * rowCount; k++)
                    {
                        // Rows (i-j)*rowCount through (i-j+1)*rowCount - 1 get j-1 as their
                        // leading index.
                        result[k-1, 0] = j-1;
                    }

                    // temp2.SubArray(temp) maps each previous permutation of 0..i-2 onto the
                    // leftover values: [[1,0],[0,1]] becomes [[2,0],[0,2]] for temp2 = [0,2].
                    ReplaceSubArray(temp2.SubArray(temp), ref result, (i - j) * rowCount, 1);
                }
            }

            // Finally the index matrix is turned into values: each index k is replaced by x[k].
            return x.SubArray(result);
        }

        /// <summary>
        /// 变换数组格式为矩阵，指定行产生的分组
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="src"></param>
        /// <param name="rows"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        static public T[,] Reshape<T>(T[] src, int rows, Direction direction = Direction.Column)
        {
            // Default Column fills down the columns first (MATLAB order): [1..6] with rows 2 gives
            // [[1,3,5],[2,4,6]]. Row fills across the rows: [[1,2,3],[4,5,6]]. An empty source or
            // rows = 0 gives a 0x0 matrix.
            if (src.Length == 0 || rows == 0)
            {
                return new T[0, 0];
            }
            if (rows < 0)
            {
                throw new Exception("行数不能为负数");
            }

            // The element count must divide evenly into the requested rows; 7 elements into 2 rows
            // throws.
            if (src.Length % rows != 0)
            {
                throw new Exception("行数不能被元素总数整除!");
            }

            // The column count is derived from rows, so only one dimension is passed.
            int cols = src.Length / rows;
            var tempArray = new T[rows, cols];

            if (direction == Direction.Row)
            {
                for (int i = 0; i < rows; i++)
                {
                    for (int j = 0; j < cols; j++)
                    {
                        tempArray[i, j] = src[i * cols + j];
                    }
                }
            }

            else
            {
                for (int i = 0; i < rows; i++)
                {
                    for (int j = 0; j < cols; j++)
                    {
                        tempArray[i, j] = src[i + j * rows];
                    }
                }
            }

            return tempArray;
        }

        /// <summary>
        /// 经矩阵转换成行优先或者列优先的数组再转换成矩阵，指定行产生的分组
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="rows"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        static public T[,] Reshape<T>(this T[,] x, int rows, Direction direction = Direction.Column)
        {
            // Reshapes a matrix by flattening it in the chosen order and refilling in the same
            // order, so a 2x3 [[1,3,5],[2,4,6]] reshaped to 3 rows by column gives
            // [[1,4],[2,5],[3,6]].
            if (x.Length == 0 || rows == 0)
            {
                return new T[0, 0];
            }
            if (rows < 0)
            {
                throw new Exception("行数不能为负数");
            }

            if (x.Length % rows != 0)
            {
                throw new Exception("列数不能被元素总数整除!");
            }

            // If the row count already matches, x itself is returned, not a copy.
            if (rows == x.GetLength(0))
            {
                return x;
            }

            return Reshape(Reshape(x,direction), rows, direction);
        }


        /// <summary>
        /// 变换矩阵为行优先或者列优先数组
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="rowwise"></param>
        /// <returns></returns>
        static public T[] Reshape<T>(T[,] x, Direction direction = Direction.Column)
        {
            // Flattens a matrix: Column (default) stacks the columns, giving [1,2,3,4] for
            // [[1,3],[2,4]], and Row stacks the rows.
            if (x.Length == 0)
            {
                return new T[0];
            }

            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            T[] tempArray = new T[x.Length];

            if (direction == Direction.Column)
            {
                for (int i = 0; i < cols; i++)
                {
                    for (int j = 0; j < rows; j++)
                    {
                        // Column-major position: element [j, i] lands at j + rows*i.
                        tempArray[j + rows * i] = x[j, i];
                    }
                }
            }
            else
            {
                for (int i = 0; i < rows; i++)
                {
                    for (int j = 0; j < cols; j++)
                    {
                        // Row-major position: element [i, j] lands at j + cols*i.
                        tempArray[j + cols * i] = x[i, j];
                    }
                }
            }

            return tempArray;
        }

        #endregion

        #region Sort
        /// <summary>
        /// 对整数数组排序
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="asc">true升序false降序</param>
        /// <returns></returns>
        static public (int[] ordered ,int[] indices) Sort(this int[] x,SortDirection sortDirection = SortDirection.Ascend)
        {
            // Each value is keyed by its original index, so the order applied can be returned
            // along with the values.
            var temp = new Dictionary<int, int>();
            for (int i = 0; i < x.Length; i++)
            {
                temp.Add(i, x[i]);
            }

            if (sortDirection == SortDirection.Ascend)
            {
                // OrderBy is stable, so equal values keep their original relative order;
                // ToDictionary rebuilds the map in the sorted order.
                temp = temp.OrderBy(o => o.Value).ToDictionary(p => p.Key, o => o.Value);
            }
            else
            {
                temp = temp.OrderByDescending(o => o.Value).ToDictionary(p => p.Key, o => o.Value);
            }

            // indices[k] is the original position of ordered[k], so x[indices[k]] equals
            // ordered[k]: [3,1,2] ascending gives [1,2,3] with indices [1,2,0].
            int[] indices = temp.Select(num => num.Key).ToArray();

            return (temp.Select(num => num.Value).ToArray(), indices);
        }

        /// <summary>
        /// 对double数组排序
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="asc">true升序false降序</param>
        /// <returns></returns>
        static public (double[] ordered, int[] indices) Sort(double[] x, SortDirection sortDirection = SortDirection.Ascend)
        {
            // Same key-by-position scheme as the int overload. NaN counts as smaller than any
            // number in the comparison OrderBy uses, so NaN values come first when sorting
            // ascending.
            var temp = new Dictionary<int, double>();
            for (int i = 0; i < x.Length; i++)
            {
                temp.Add(i, x[i]);
            }

            if (sortDirection == SortDirection.Ascend)
            {
                temp = temp.OrderBy(o => o.Value).ToDictionary(p => p.Key, o => o.Value);
            }
            else
            {
                temp = temp.OrderByDescending(o => o.Value).ToDictionary(p => p.Key, o => o.Value);
            }

            int[] indices = temp.Select(num => num.Key).ToArray();

            return (temp.Select(num => num.Value).ToArray(), indices);
        }

        /// <summary>
        /// 按照复数比较类型对复数数组排序
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="asc">true升序false降序</param>
        /// <returns></returns>
        static public (Complex[] ordered, int[] indices) Sort(Complex[] x, SortDirection sortDirection = SortDirection.Ascend, ComparisonMethod method = ComparisonMethod.Abs)
        {
            // Complex values have no natural order, so a real key is chosen: Abs sorts by
            // magnitude, Real by the real part, and any other method by the imaginary part.
            var temp = new Dictionary<int, Complex>();
            for (int i = 0; i < x.Length; i++)
            {
                temp.Add(i, x[i]);
            }

            if (sortDirection == SortDirection.Ascend)
            {
                if (method == ComparisonMethod.Abs)
                {
                    // Sorting by magnitude: 3+4i (5) comes after -2 (2) when ascending, however
                    // the signs are.
                    temp = temp.OrderBy(o => o.Value.Magnitude).ToDictionary(p => p.Key, o => o.Value);
                }
                else if (method == ComparisonMethod.Real)
                {
                    temp = temp.OrderBy(o => o.Value.Real).ToDictionary(p => p.Key, o => o.Value);
                }
                else
                {
                    temp = temp.OrderBy(o => o.Value.Imaginary).ToDictionary(p => p.Key, o => o.Value);
                }
            }
            else
            {
                if (method == ComparisonMethod.Abs)
                {
                    temp = temp.OrderByDescending(o => o.Value.Magnitude).ToDictionary(p => p.Key, o => o.Value);
                }
                else if (method == ComparisonMethod.Real)
                {
                    temp = temp.OrderByDescending(o => o.Value.Real).ToDictionary(p => p.Key, o => o.Value);
                }
                else
                {
                    temp = temp.OrderByDescending(o => o.Value.Imaginary).ToDictionary(p => p.Key, o => o.Value);
                }
            }

            int[] indices = temp.Select(num => num.Key).ToArray();

            return (temp.Select(num => num.Value).ToArray(), indices);
        }

        /// <summary>
        /// 按列对整数矩阵排序
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="rowWise"></param>
        /// <param name="asc"></param>
        /// <returns></returns>
        static public int[,] Sort(int[,] x, Direction direction = Direction.Column, SortDirection sortDirection = SortDirection.Ascend)
        {
            // Each row (Row) or column (Column, the default) is sorted on its own, and the index
            // output is dropped, so rows are not kept together; SortRows keeps them together.
            var rows = x.GetLength(0);
            var cols = x.GetLength(1);
            var temp = new int[rows, cols];

            if (direction == Direction.Row)
            {
                for (int i = 0; i < rows; i++)
                {
                    // The int[] Sort is reused on a copied row, and only the ordered values are
                    // kept.
                    var tempArray = Sort(x.SubArray(i, direction), sortDirection).ordered;
                    temp.SetRow(i, tempArray);
                }
            }
            else
            {
                for (int i = 0; i < cols; i++)
                {
                    var tempArray = Sort(x.SubArray(i, direction), sortDirection).ordered;
                    temp.SetColumn(i, tempArray);
                }
            }

            return temp;
        }

        /// <summary>
        /// 按列对double矩阵排序
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="rowWise"></param>
        /// <param name="asc"></param>
        /// <returns></returns>
        static public double[,] Sort(double[,] x, Direction direction = Direction.Column, SortDirection sortDirection = SortDirection.Ascend)
        {
            // The real matrix version sorts each row or column independently in the same way.
            var rows = x.GetLength(0);
            var cols = x.GetLength(1);
            var temp = new double[rows, cols];

            if (direction == Direction.Row)
            {
                for (int i = 0; i < rows; i++)
                {
                    var tempArray = Sort(x.SubArray(i, direction), sortDirection).ordered;
                    temp.SetRow(i, tempArray);
                }
            }
            else
            {
                for (int i = 0; i < cols; i++)
                {
                    var tempArray = Sort(x.SubArray(i, direction), sortDirection).ordered;
                    temp.SetColumn(i, tempArray);
                }
            }

            return temp;
        }

        /// <summary>
        /// 对矩阵列进行排序
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="asc"></param>
        /// <returns></returns>
        static public double[,] SortCols(double[,] x, SortDirection sortDirection = SortDirection.Ascend)
        {
            // Reorders whole columns lexicographically by their entries from the top row down.
            // Sorting by the last row first and then by each earlier row works because OrderBy is
            // stable: the first row ends up the primary key, and later rows break its ties.
            var newMatrix = CreateMatrix.DenseOfArray(x);
            var cols = newMatrix.EnumerateColumns();

            //先按最后一行排序,然后将排序后的矩阵列作为新的矩阵,再以这个矩阵倒数第二行排序,依次向前
            for (int i = x.GetLength(0) - 1; i >= 0; i--)
            {
                if (sortDirection == SortDirection.Ascend)
                {
                    // DenseOfColumns enumerates the ordering at once, so the lambda uses the
                    // current i before the loop moves on. Columns (2,1), (1,3), (2,0), read top to
                    // bottom, sort by row 1 to (2,0), (2,1), (1,3), then stably by row 0 to (1,3),
                    // (2,0), (2,1).
                    newMatrix = Matrix<double>.Build.DenseOfColumns(cols.OrderBy(col => col[i]));
                }
                else
                {
                    newMatrix = Matrix<double>.Build.DenseOfColumns(cols.OrderByDescending(col => col[i]));
                }
                // Each round reads the columns of the newly sorted matrix, so the next pass starts
                // from the current order.
                cols = newMatrix.EnumerateColumns();
            }

            return newMatrix.ToArray();
        }

        /// <summary>
        /// 对矩阵行进行排序
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="asc"></param>
        /// <returns></returns>
        static public double[,] SortRows(double[,] x, SortDirection sortDirection = SortDirection.Ascend)
        {
            // Row counterpart of SortCols: rows are sorted by the last column first and then by
            // each earlier column, so column 0 ends up the primary key.
            var n = x.GetLength(1);
            var newMatrix = CreateMatrix.DenseOfArray(x);
            var rows = newMatrix.EnumerateRows();

            //先对最后一列排序,然后将排序后的矩阵行作为新的矩阵,再以这个矩阵倒数第二列排序,依次向前
            for (int i = n - 1; i >= 0; i--)
            {
                if (sortDirection == SortDirection.Ascend)
                {
                    // Rows [2,1], [1,3], [2,0] ascending: by column 1 they become [2,0], [2,1],
                    // [1,3], then stably by column 0 [1,3], [2,0], [2,1].
                    newMatrix = Matrix<double>.Build.DenseOfRows(rows.OrderBy(row => row[i]));
                }
                else
                {
                    newMatrix = Matrix<double>.Build.DenseOfRows(rows.OrderByDescending(row => row[i]));
                }
                rows = newMatrix.EnumerateRows();
            }

            return newMatrix.ToArray();
        }
        #endregion

        /// <summary>
        /// 将一维数组从某个索引处分割成左右两部分
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="src"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        static public (T[] left, T[] right) SplitArray<T>(T[] src, int index)
        {
            // index 0 gives an empty left and src itself as right; an index at or past the end
            // gives src itself as left. Otherwise both halves are fresh copies: [1,2,3,4] at 1
            // gives [1] and [2,3,4].
            T[] left, right;

            if (index == 0)
            {
                left = new T[0];
                right = src;
            }
            else if (index >= src.Length)
            {
                left = src;
                right = new T[0];
            }
            else
            {
                left = new T[index];
                right = new T[src.Length - index];
                Array.Copy(src, 0, left, 0, index);
                Array.Copy(src, index, right, 0, src.Length - index);
            }

            return (left, right);
        }

        /// <summary>
        /// 将数组按行或列从某个索引处分割成上下或左右两部分
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="src"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        static public (T[,] first, T[,] second) SplitArray<T>(T[,] src, int index, Direction direction)
        {
            // Row splits off the first index rows and Column the first index columns; an index
            // beyond that dimension throws.
            T[,] left, right;

            int rows = src.GetLength(0);
            int cols = src.GetLength(1);

            if (direction == Direction.Row && index > rows || direction == Direction.Column && index > cols)
            {
                throw new Exception("索引超出范围");
            }
            // index 0 returns a 0x0 first part and src itself as the second, so the result aliases
            // the input.
            if (index == 0)
            {
                left = new T[0, 0];
                right = src;
            }
            else if (direction == Direction.Row && index == rows || direction == Direction.Column && index == cols)
            {
                left = src;
                right = new T[0, 0];
            }
            else
            {
                if (direction == Direction.Row)
                {
                    // Three arguments bind to the (index, count, direction) SubArray, which copies
                    // a contiguous block of rows or columns.
                    left = src.SubArray(0, index, direction);
                    right = src.SubArray(index, rows - index, direction);
                }
                else
                {
                    left = src.SubArray(0, index, direction);
                    right = src.SubArray(index, cols - index, direction);
                }
            }

            return (left, right);
        }

        /// <summary>
        /// 将矩阵按照行按照列转置
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="rawVector"></param>
        /// <returns></returns>
        static public T[,] Transpose<T>(this T[,] x) 
        {
            //不依赖元素数量的循环采用for循环
            int rows = x.GetLength(0);
            // Element [j, i] moves to [i, j], so a rows x cols matrix becomes cols x rows.
            int cols = x.GetLength(1);
            var temp = new T[cols,rows];
            for (int i = 0; i < cols;i++)
            {
                for(int j = 0; j < rows; j++)
                {
                    temp[i, j] = x[j, i];
                }
            }

            return temp;

        }

        #region Unique

        /// <summary>
        /// 求数组中的唯一元素,0,升序，1，降序
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="order"></param>
        /// <returns></returns>
        static public T[] Unique<T>(this T[] x, SetOrder setOrder = SetOrder.Ascend)
        {
            // Distinct keeps the first occurrences. Ascend sorts with the default comparer,
            // Descend sorts and then reverses, and any other SetOrder leaves first-occurrence
            // order: [3,1,3,2] gives [1,2,3], or [3,2,1] for Descend.
            if (x.Length == 0)
            {
                return new T[0];
            }

            var result = x.Distinct().ToArray();

            if (setOrder == SetOrder.Ascend)
            {
                Array.Sort(result);
            }
            else if (setOrder == SetOrder.Descend)
            {
                Array.Sort(result);
                Array.Reverse(result);
            }

            return result;
        }

        /// <summary>
        /// 获取二维数组中的唯一行或列
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="direction"></param>
        /// <param name="unconsecutiveOnly"></param>
        /// <returns></returns>
        static public double[,] Unique(double[,] x, Direction direction = Direction.Row, SetOrder setOrder = SetOrder.Ascend)
        {
            // A matrix with no rows or no columns gives 0x0 at once.
            if (x.GetLength(0) == 0 || x.GetLength(1) == 0)
            {
                return new double[0, 0];
            }

            double[,] result;

            if (direction == Direction.Row)
            {
                // Distinct compares whole rows through the MathNet vectors' equality, then the
                // surviving rows are rebuilt into a matrix.
                result = Matrix<double>.Build.DenseOfRows(CreateMatrix.DenseOfArray(x).EnumerateRows().Distinct()).ToArray();

                if (setOrder == SetOrder.Ascend)
                {
                    // The unique rows are then put in lexicographic order by SortRows.
                    return SortRows(result, SortDirection.Ascend);
                }
                else if (setOrder == SetOrder.Descend)
                {
                    return SortRows(result, SortDirection.Descend);
                }
                else
                {
                    return result;
                }
            }
            else
            {
                // The column branch works the same way: duplicate columns are removed and the rest
                // are ordered by SortCols.
                var temp = Matrix<double>.Build.DenseOfColumns(CreateMatrix.DenseOfArray(x).EnumerateColumns().Distinct()).ToArray();

                if (setOrder == SetOrder.Ascend)
                {
                    return SortCols(temp, SortDirection.Ascend);
                }
                else if (setOrder == SetOrder.Descend)
                {
                    return SortCols(temp, SortDirection.Descend);
                }
                else
                {
                    return temp;
                }
            }
        }

        #endregion

        /// <summary>
        /// 裁剪数组，小于下边界的被取为下边界，大于上边界的被取为上边界
        /// </summary>
        /// <param name="x"></param>
        /// <param name="lowerLimit"></param>
        /// <param name="upperLimit"></param>
        /// <returns></returns>
        static public double[] Clip(this double[] x, double lowerLimit, double upperLimit)
        {
            // Works on a copy, so x keeps its values.
            var result = x.ToArray();

            for (int i = 0; i < x.Length; i++)
            {
                // The upper limit is applied first and the lower one second, so when lowerLimit >
                // upperLimit every element ends at lowerLimit. [-2, 0.5, 3] clipped to [0,1] gives
                // [0, 0.5, 1].
                result[i] = Math.Min(result[i], upperLimit);
                result[i] = Math.Max(lowerLimit, result[i]);
            }

            return result;
        }

        /// <summary>
        /// 裁剪浮点数
        /// </summary>
        /// <param name="x"></param>
        /// <param name="lowerLimit"></param>
        /// <param name="upperLimit"></param>
        /// <returns></returns>
        static public (double x, bool valueChanged) Clip(double x, double lowerLimit, double upperLimit ,bool includeLowerLimit = true ,bool inculdeUpperLimit = false)
        {
            // The value is clamped into [lowerLimit, upperLimit] whatever the inclusion flags say;
            // those flags only affect the second element of the result.
            var result = Math.Max(lowerLimit, Math.Min(x, upperLimit));

            // The returned flag is this in-range test on the original x, true when x lay inside
            // the limits. With the defaults (lower inclusive, upper exclusive), Clip(5,0,10) gives
            // (5,true), Clip(12,0,10) gives (10,false) and Clip(10,0,10) gives (10,false).
            bool withinLimits = includeLowerLimit ? x >= lowerLimit : x > lowerLimit;
            withinLimits &= inculdeUpperLimit ? x <= upperLimit : x < upperLimit;

            return (result, withinLimits);

        }

        /// <summary>
        /// 裁剪整数
        /// </summary>
        /// <param name="x"></param>
        /// <param name="lowerLimit"></param>
        /// <param name="upperLimit"></param>
        /// <returns></returns>
        static public (int x, bool valueChanged) Clip(int x, int lowerLimit, int upperLimit, bool includeLowerLimit = true, bool inculdeUpperLimit = false)
        {
            // The int version follows the same rules: the value is clamped, and the flag tells
            // whether x lay inside the limits under the inclusion settings.
            var result = Math.Max(lowerLimit, Math.Min(x, upperLimit));

            bool withinLimits = includeLowerLimit ? x >= lowerLimit : x > lowerLimit;
            withinLimits &= inculdeUpperLimit ? x <= upperLimit : x < upperLimit;

            return (result, withinLimits);

        }

        /// <summary>
        /// 从数组中查找所有匹配某个条件的索引
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="array"></param>
        /// <param name="match"></param>
        /// <returns></returns>
        static public int[] FindAllIndex<T>(this T[] array, Predicate<T> match)
        {
            // Matching positions come in ascending order: [5,-1,7] with o > 0 gives [0,2].
            if (array.Length == 0)
            {
                return new int[0];
            }

            List<int> index = new List<int>();
            for (int i = 0; i < array.Length; i++)
            {
                if (match(array[i]))
                {
                    index.Add(i);
                }
            }

            return index.ToArray();
        }

        /// <summary>
        /// 从数组中查找所有匹配某个条件的索引
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="array"></param>
        /// <param name="match"></param>
        /// <returns></returns>
        static public (int[] rows, int[] cols) FindAllIndex<T>(this T[,] array, Predicate<T> match)
        {
            // Scans column by column (column-major), so matches come in the same order as
            // FindLinearIndex, and rows[k] with cols[k] locate the k-th match.
            var rows = array.GetLength(0);
            var cols = array.GetLength(1);

            List<int> rowIndex = new List<int>();
            List<int> colIndex = new List<int>();
            for (int i = 0; i < cols; i++)
            {
                for (int j = 0; j < rows; j++)
                {
                    if (match(array[j, i]))
                    {
                        rowIndex.Add(j);
                        colIndex.Add(i);
                    }
                }
            }

            return (rowIndex.ToArray(), colIndex.ToArray());
        }

        /// <summary>
        /// 数组中满足某条件的元素计数
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="match"></param>
        /// <returns></returns>
        static public int FindCount<T>(this T[] x, Predicate<T> match)
        {
            // Counts the elements for which match returns true; an empty array gives 0.
            int count = 0;
            for (int i = 0; i < x.Length; i++)
            {
                if (match(x[i]))
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// 矩阵中满足某条件的元素计数
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="match"></param>
        /// <returns></returns>
        static public int FindCount<T>(this T[,] x, Predicate<T> match)
        {
            // Counts matches over every element of the matrix.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            int count = 0;
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    if (match(x[i, j]))
                    {
                        count++;
                    }
                }
            }

            return count;
        }

        /// <summary>
        /// 矩阵中特定列满足某条件的元素计数
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="match"></param>
        /// <returns></returns>
        static public int FindCount<T>(this T[,] x, int columnIndex, Predicate<T> match)
        {
            // Tests only column columnIndex, once per row; the index must lie inside x.
            int count = 0;
            for (int i = 0; i < x.GetLength(0); i++)
            {
                if (match(x[i, columnIndex]))
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// 寻找满足某条件的线性化数组
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="match"></param>
        /// <returns></returns>
        static public int[] FindLinearIndex<T>(this T[,] x, Predicate<T> match)
        {
            // Linear indices are column-major: in a 2x3 matrix, element [1,2] has index 1 + 2*2 =
            // 5.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            List<int> result = new List<int>();

            for (int i = 0; i < cols; i++)
            {
                for (int j = 0; j < rows; j++)
                {
                    if (match(x[j, i]))
                    {
                        result.Add(j + i * rows);
                    }
                }
            }

            return result.ToArray();
        }

        /// <summary>
        /// 判断a中元素是否有在b中的，如果在返回索引，否则返回-1
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        static public (bool[] isMember, int[] idxOfValue) IsMember<T>(T[] a, T[] b)
        {
            // Each element starts as not found, with index -1.
            bool[] isMember = new bool[a.Length];
            int[] idxOfValue = MathNet.Numerics.Generate.Repeat(a.Length, -1);

            //不依赖于实际元素数量的循环可采用for
            for (int i = 0; i < a.Length; i++)
            {
                // A boolean mask over b is built for each a[i], so the cost is a.Length * b.Length
                // Equals calls.
                bool[] tempIn = b.Select(num => num.Equals(a[i])).ToArray();
                if (tempIn.Any(num => num))
                {
                    isMember[i] = true;
                    // The first matching position is recorded, so duplicates in b report their
                    // first index: a = [2,9] and b = [5,2,2] give isMember [true,false] and
                    // idxOfValue [1,-1].
                    idxOfValue[i] = Array.FindIndex(tempIn, num => num);
                }
            }

            return (isMember, idxOfValue);
        }

        #region Max

        /// <summary>
        /// 查找数组最大值以及最大值的索引
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <returns></returns>
        static public Extremum<T> Max<T>(this T[] x) where T : struct, IComparable<T>
        {
            // An empty array has no maximum and throws.
            if (x.Length == 0)
            {
                throw new Exception("不能为空数组");
            }

            int index = 0;
            T result = x[0];

            for (int i = 1; i < x.Length; i++)
            {
                // Strict > keeps the first occurrence on ties: [3,7,7] gives 7 at index 1.
                if (x[i].CompareTo(result) > 0)
                {
                    result = x[i];
                    index = i;
                }
            }

            return (result, index);
        }

        /// <summary>
        /// 查找矩阵中最大值和最大值的索引
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="columnWise"></param>
        /// <returns></returns>
        static public (T value, int rowIndex, int colIndex) Max<T>(T[,] x) where T : struct, IComparable<T>
        {
            // Scans row by row with strict >, so ties keep the earliest row and then the earliest
            // column.
            if (x.Length == 0)
            {
                throw new Exception("不能为空数组");
            }

            T tempMax = x[0, 0];
            var rows = x.GetLength(0);
            var cols = x.GetLength(1);
            int tempRow = 0;
            int tempCol = 0;

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    if (x[i, j].CompareTo(tempMax) > 0)
                    {
                        tempMax = x[i, j];
                        tempRow = i;
                        tempCol = j;
                    }
                }
            }

            return (tempMax, tempRow, tempCol);
        }

        /// <summary>
        /// 求两个数组中每个位置的最大值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public T[] Max<T>(T[] x, T[] y) where T : struct, IComparable<T>
        {
            // Elementwise maximum of two equal-length arrays; on ties y[i] is taken, which holds
            // the same value.
            if (x.Length != y.Length)
            {
                throw new Exception("input array size must be equal");
            }

            T[] result = new T[x.Length];

            for (int i = 0; i < result.Length; i++)
            {
                if (x[i].CompareTo(y[i]) > 0)
                {
                    result[i] = x[i];
                }
                else
                {
                    result[i] = y[i];
                }
            }

            return result;
        }

        /// <summary>
        /// 求二维矩阵每一行或者每一列的最大值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        static public (T[] maxArray, int[] indices) Max<T>(T[,] x, Direction direction = Direction.Column) where T : struct, IComparable<T>
        {
            // An empty matrix gives two empty arrays. Row gives one maximum per row and Column
            // (the default) one per column; each index is a position within that row or column.
            if (x.Length == 0)
            {
                return (new T[0], new int[0]);
            }
            else
            {
                T[] maxArray;
                int[] indices;

                if (direction == Direction.Row)
                {
                    int rows = x.GetLength(0);
                    maxArray = new T[rows];
                    indices = new int[rows];
                    for (int i = 0; i < rows; i++)
                    {
                        (maxArray[i], indices[i]) = Max(x.SubArray(i, direction));
                    }
                }
                else
                {
                    int cols = x.GetLength(1);
                    maxArray = new T[cols];
                    indices = new int[cols];
                    for (int i = 0; i < cols; i++)
                    {
                        (maxArray[i], indices[i]) = Max(x.SubArray(i, direction));
                    }
                }

                return (maxArray, indices);
            }
        }

        /// <summary>
        /// 从数组中同时求出最小值和最大值以及出现的索引
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <returns></returns>
        static public (T maxValue, int maxIndex, T minValue, int minIndex) MaxAndMin<T>(this T[] x) where T : struct, IComparable<T>
        {
            // One pass finds both extremes, starting from x[0]. Both comparisons are strict, so
            // ties keep the first occurrence: [2,5,1,5,1] gives max 5 at 1 and min 1 at 2.
            if (x.Length == 0)
            {
                throw new Exception("不能为空数组");
            }

            int indexMax = 0;
            T tempMax = x[0];
            int indexMin = 0;
            T tempMin = x[0];

            for (int i = 1; i < x.Length; i++)
            {
                if (x[i].CompareTo(tempMax) > 0)
                {
                    tempMax = x[i];
                    indexMax = i;
                }
                if (x[i].CompareTo(tempMin) < 0)
                {
                    tempMin = x[i];
                    indexMin = i;
                }
            }

            return (tempMax, indexMax, tempMin, indexMin);
        }

        /// <summary>
        /// 同时求数组中指定区间的最大值和最小值及其索引
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="startIndex">起始索引</param>
        /// <param name="endIndex">结束索引，不包括该索引值</param>
        /// <returns></returns>
        static public (T maxValue, int maxIndex, T minValue, int minIndex) MaxAndMin<T>(T[] x, int startIndex, int endIndex) where T : IComparable<T>
        {
            // endIndex is exclusive. The scan starts at x[startIndex] and checks the endIndex -
            // startIndex - 1 elements after it: x = [4,9,1,7] with start 1 and end 4 gives max 9
            // at 1 and min 1 at 2.
            if (startIndex < 0 || endIndex > x.Length)
            {
                throw new Exception("索引超出范围");
            }

            //先以起始元素作为初始最大最小值
            int minIndex = startIndex;
            int maxIndex = startIndex;
            T minValue = x[startIndex];
            T maxValue = x[startIndex];

            //因为求区间内最小最大值，上面设置了左边界值，所以从剩余元素数开始
            for (int i = 0; i < (endIndex - startIndex - 1); i++)
            {
                // Index startIndex + 1 + i walks from the element after the start up to endIndex -
                // 1.
                if (x[startIndex + 1 + i].CompareTo(maxValue) > 0)
                {
                    maxIndex = startIndex + 1 + i;
                    maxValue = x[maxIndex];
                }
                if (x[startIndex + 1 + i].CompareTo(minValue) < 0)
                {
                    minIndex = startIndex + 1 + i;
                    minValue = x[minIndex];
                }
            }

            return (maxValue, maxIndex, minValue, minIndex);
        }

        /// <summary>
        /// Two separate row-major passes find the maximum and then the minimum. Each index array
        /// holds [row, col], and [0,0] means the first element was the extreme. An empty matrix
        /// throws when x[0,0] is read.
        /// </summary>
        static public (T maxValue, int[] maxIndices, T minValue, int[] minIndices) MaxAndMin<T>(T[,] x) where T : IComparable<T>
        {
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            //先以第一个元素作为初始最大最小值
            int[] maxIndices = new int[2];
            int[] minIndices = new int[2];
            T maxValue = x[0, 0];
            T minValue = x[0, 0];

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    T currentValue = x[i, j];
                    if (currentValue.CompareTo(maxValue) > 0)
                    {
                        maxValue = currentValue;
                        maxIndices[0] = i;
                        maxIndices[1] = j;
                    }
                }
            }

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    T currentValue = x[i, j];
                    if (currentValue.CompareTo(minValue) < 0)
                    {
                        minValue = currentValue;
                        minIndices[0] = i;
                        minIndices[1] = j;
                    }
                }
            }

            return (maxValue, maxIndices, minValue, minIndices);
        }

        #endregion

        #region Min

        /// <summary>
        /// 查找数组最小值以及最小值的索引
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <returns></returns>
        static public Extremum<T> Min<T>(this T[] x) where T : struct, IComparable<T>
        {
            // An empty array has no minimum and throws.
            if (x.Length == 0)
            {
                throw new Exception("不能为空数组");
            }

            int index = 0;
            T result = x[0];

            for (int i = 1; i < x.Length; i++)
            {
                // Strict < keeps the first occurrence on ties: [4,1,1] gives 1 at index 1.
                if (x[i].CompareTo(result) < 0)
                {
                    result = x[i];
                    index = i;
                }
            }

            return (result, index);
        }


        /// <summary>
        /// 查找矩阵中最小值和最小值的索引
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="columnWise"></param>
        /// <returns></returns>
        static public (T minValue, int rowIndex, int colIndex) Min<T>(T[,] x) where T : struct, IComparable<T>
        {
            // A row-major scan for the smallest element, where ties keep the earliest position.
            if (x.Length == 0)
            {
                throw new Exception("不能为空数组");
            }

            T tempMin = x[0, 0];
            var rows = x.GetLength(0);
            var cols = x.GetLength(1);
            int tempRow = 0;
            int tempCol = 0;

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    if (x[i, j].CompareTo(tempMin) < 0)
                    {
                        tempMin = x[i, j];
                        tempRow = i;
                        tempCol = j;
                    }
                }
            }

            return (tempMin, tempRow, tempCol);
        }

        /// <summary>
        /// 求两个数组中每个位置的最小值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public T[] Min<T>(T[] x, T[] y) where T : struct, IComparable<T>
        {
            // Elementwise minimum of two equal-length arrays; on ties y[i] is taken, which holds
            // the same value.
            if (x.Length != y.Length)
            {
                throw new Exception("input array size must be equal");
            }

            T[] result = new T[x.Length];

            for (int i = 0; i < result.Length; i++)
            {
                if (x[i].CompareTo(y[i]) < 0)
                {
                    result[i] = x[i];
                }
                else
                {
                    result[i] = y[i];
                }
            }

            return result;
        }

        /// <summary>
        /// 求二维矩阵每一行或者每一列的最小值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        static public (T[] minArray, int[] indices) Min<T>(T[,] x, Direction direction = Direction.Column) where T : struct, IComparable<T>
        {
            // Row gives one minimum per row and Column (the default) one per column, with each
            // index given within its row or column.
            T[] minArray;
            int[] indices;

            if (direction == Direction.Row)
            {
                int rows = x.GetLength(0);
                minArray = new T[rows];
                indices = new int[rows];

                for (int i = 0; i < rows; i++)
                {
                    (minArray[i], indices[i]) = Min(x.SubArray(i, direction));
                }
            }
            else
            {
                int cols = x.GetLength(1);
                minArray = new T[cols];
                indices = new int[cols];

                for (int i = 0; i < cols; i++)
                {
                    (minArray[i], indices[i]) = Min(x.SubArray(i, direction));
                }
            }

            return (minArray, indices);
        }

        /// <summary>
        /// 删除数组首尾的0，全0数组保留一个0
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        static public double[] RemoveZeros(this double[] x)
        {
            //全0的数据集，保留一个0元素
            if (MathNet.Numerics.Statistics.Statistics.MaximumAbsolute(x) == 0)
            {
                // An all-zero input collapses to a single 0 ([0,0,0] gives [0]). Only the local
                // parameter is reassigned, so the caller's array is not changed.
                x = new double[1] { 0 };
            }
            else
            {
                //删除最后的0
                int pos = Array.FindLastIndex(x, num => num != 0);
                if (pos != -1)
                {
                    // Trailing zeros are cut first: [0,0,3,0,5,0] becomes [0,0,3,0,5].
                    x = x.SubArray(0, pos + 1);
                }

                //删除开头的0
                pos = Array.FindIndex(x, num => num != 0);
                if (pos > 0)
                {
                    // Then the leading zeros are cut, which gives [3,0,5]; interior zeros stay.
                    x = x.SubArray(pos, x.Length - pos);
                }
            }

            return x;
        }
        #endregion

        /// <summary>
        /// 局部搜索匹配分布
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="value"></param>
        /// <param name="searchSide"></param>
        /// <returns></returns>
        static public int SearchSorted(double[] x, double value, SearchSide searchSide = SearchSide.Left)
        {
            // x must be non-decreasing. Diff exposes any descending step, and one is enough to
            // throw.
            if (Diff(x).Any(num => { return num < 0; }))
            {
                throw new Exception("输入数组必须非单调递减");
            }

            int index;

            if (searchSide == SearchSide.Left)
            {
                // Left side returns the first index whose value is >= value, the insertion point
                // before any equal elements: in [1,2,2,3], value 2 gives 1 on the left and 3 on
                // the right.
                index = Array.FindIndex(x, num => { return num >= value; });
            }
            else
            {
                // Right side: the first index whose value is > value, after the equal ones.
                index = Array.FindIndex(x, num => { return num > value; });
            }

            // A value larger than every element gets the position after the end (x.Length), so
            // [1,2,2,3] with 5 gives 4. The search is a linear scan, not a binary one.
            if (index == -1)
            {
                index = x.Length;
            }
            return index;
        }

        /// <summary>
        /// 批量局部搜索匹配分布
        /// </summary>
        /// <param name="x">被匹配数据集</param>
        /// <param name="values">待匹配数据集</param>
        /// <param name="searchSide"></param>
        /// <returns></returns>
        static public int[] SearchSorted(double[] x, double[] value, SearchSide searchSide = SearchSide.Left)
        {
            // The order check is done once here and again inside each scalar call.
            if (Diff(x).Any(num => { return num < 0; }))
            {
                throw new Exception("输入数组必须非单调递减");
            }

            int rows = value.Length;
            int[] result = new int[rows];

            //不依赖于实际元素数量的循环使用for
            for (int i = 0; i < rows; i++)
            {
                // Each query value is placed on its own, so the result has one insertion index per
                // query, in query order.
                result[i] = SearchSorted(x, value[i], searchSide);
            }

            return result;

        }

        /// <summary>
        /// 取数组中的子数组
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        static public T[] Center<T>(T[] x, int size)
        {
            // A non-positive size gives an empty array.
            if (size <= 0)
            {
                return new T[0];
            }

            // If x is no longer than size, x itself is returned, not a copy.
            if (x.Length <= size)
            {
                return x;
            }

            // When the excess is odd, the extra element is dropped from the front: length 6 with
            // size 3 gives start ceil(1.5) = 2, keeping x[2..4].
            int start = (int)Math.Ceiling((double)(x.Length - size) / 2);
            int stop = start + size;
            var tempArray = new T[stop - start];
            Array.Copy(x, start, tempArray, 0, tempArray.Length);

            return tempArray;
        }

        /// <summary>
        /// 矩阵按行或列插入指定矩阵
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="src"></param>
        /// <param name="insertArray"></param>
        /// <param name="index"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        static public T[,] InsertArraySubset<T>(T[,] src, T[,] insertArray, int index, Direction direction)
        {
            // Row inserts insertArray's rows before row index of src, and Column inserts its
            // columns before column index; an index equal to the dimension appends. The other
            // dimension is cut to the smaller of the two.
            int rows = src.GetLength(0);
            int cols = src.GetLength(1);

            if (direction == Direction.Row && index > rows || direction == Direction.Column && index > cols)
            {
                throw new Exception("索引超出范围");
            }
            else
            {
                T[,] result;

                if (direction == Direction.Row)
                {
                    // For a 3x2 src and a 1x2 insert at index 1, the result rows are src row 0,
                    // the inserted row, src row 1 and src row 2.
                    result = new T[rows + insertArray.GetLength(0), Math.Min(cols, insertArray.GetLength(1))];

                    for (int i = 0; i < result.GetLength(1); i++)
                    {
                        for (int j = 0; j < index; j++)
                        {
                            result[j, i] = src[j, i];
                        }
                        for (int j = index; j < index + insertArray.GetLength(0); j++)
                        {
                            result[j, i] = insertArray[j - index, i];
                        }
                        for (int j = index + insertArray.GetLength(0); j < result.GetLength(0); j++)
                        {
                            // Rows after the inserted block come from src, shifted back by the
                            // number of inserted rows.
                            result[j, i] = src[j - insertArray.GetLength(0), i];
                        }

                    }
                }
                else
                {
                    // The column branch mirrors this: src columns before index, then the inserted
                    // columns, then the remaining src columns.
                    result = new T[Math.Min(rows, insertArray.GetLength(0)), cols + insertArray.GetLength(1)];

                    for (int i = 0; i < result.GetLength(0); i++)
                    {
                        for (int j = 0; j < index; j++)
                        {
                            result[i, j] = src[i, j];
                        }
                        for (int j = index; j < index + insertArray.GetLength(1); j++)
                        {
                            result[i, j] = insertArray[i, j - index];
                        }
                        for (int j = index + insertArray.GetLength(1); j < result.GetLength(1); j++)
                        {
                            result[i, j] = src[i, j - insertArray.GetLength(1)];
                        }
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// 删除某一索引出的数组
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="index"></param>
        static public void RemoveAt<T>(ref T[] x, int index)
        {
            // An out-of-range index leaves x unchanged without any exception.
            if (index < 0 || index >= x.Length)
            {
                return;
            }
            else
            {
                var temp = x.ToList();
                temp.RemoveAt(index);
                // x is replaced by a new, shorter array, so other references to the old array
                // still see every element.
                x = temp.ToArray();
            }
        }

        /// <summary>
        /// 根据索引值返回删除对应单行或者单列之后的矩阵
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="index"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        static public void RemoveAt<T>(ref T[,] x, int index, Direction direction = Direction.Column)
        {
            // Removes one row or column (Column by default) by selecting the ones to keep; an
            // out-of-range index leaves x unchanged.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);
            int[] temp;

            if (direction == Direction.Column)
            {
                if (index < 0 || index >= cols)
                {
                    return;
                }
                else
                {
                    // The indices to keep are 0..index-1 followed by index+1..cols-1: removing
                    // column 1 of 4 keeps [0,2,3].
                    temp = MathNet.Numerics.Generate.LinearRangeInt32(0, 1, index - 1).BuildArray(MathNet.Numerics.Generate.LinearRangeInt32(index + 1, 1, cols - 1));
                }
            }
            else
            {
                if (index < 0 || index >= rows)
                {
                    return;
                }
                else
                {
                    temp = MathNet.Numerics.Generate.LinearRangeInt32(0, 1, index - 1).BuildArray(MathNet.Numerics.Generate.LinearRangeInt32(index + 1, 1, rows - 1));
                }
            }

            // x is replaced by a new, smaller matrix, not changed in place.
            x = x.SubArray(temp, direction);
        }

        /// <summary>
        /// 单行或单列替换矩阵中的子矩阵
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="index"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        static public void ReplaceSubArray<T>(this T[] src, ref T[,] dst, int index, Direction direction)
        {
            // The vector's length must equal the row or column it replaces. dst is never
            // reassigned here, so the ref only marks that its contents are written.
            int rows = dst.GetLength(0);
            int cols = dst.GetLength(1);

            if (direction == Direction.Row && src.Length != cols)
            {
                throw new Exception("行替换，替换数组长度必须等于目标数组的列数");
            }
            if (direction == Direction.Column && src.Length != rows)
            {
                throw new Exception("列替换，替换数组长度必须等于目标数组的行数");
            }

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
        /// 替换子矩阵，从指定索引开始到结束动态界定，如果索引超出替换后的目标矩阵范围则会抛出异常
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="rowIndex"></param>
        /// <param name="columnIndex"></param>
        /// <returns></returns>
        static public void ReplaceSubArray<T>(T[,] x, ref T[,] y, int rowIndex, int columnIndex)
        {
            // Copies x into y with x's top-left corner at (rowIndex, columnIndex). Parts of x that
            // fall outside y are skipped, because the loops stop at y's size, and BuildArray
            // relies on this when it trims the shared dimension. A 2x2 copied into a 3x3 at (2,2)
            // writes only x[0,0] into y[2,2].
            int xRows = x.GetLength(0);
            int xCols = x.GetLength(1);

            int yRows = y.GetLength(0);
            int yCols = y.GetLength(1);

            // An index equal to y's size passes this check and simply copies nothing.
            if (rowIndex > yRows || columnIndex > yCols)
            {
                throw new Exception("索引超出范围!");
            }
            else
            {
                for (int i = rowIndex; i < Math.Min(rowIndex + xRows, yRows); i++)
                {
                    for (int j = columnIndex; j < Math.Min(columnIndex + xCols, yCols); j++)
                    {
                        y[i, j] = x[i - rowIndex, j - columnIndex];
                    }
                }
            }
        }

        /// <summary>
        /// 替换矩阵中的行或列
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="src"></param>
        /// <param name="dst"></param>
        /// <param name="indices"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        static public void ReplaceSubArray<T>(T[,] src, ref T[,] dst, int[] indices, Direction direction)
        {
            // Row or column i of src replaces row or column indices[i] of dst; an empty indices
            // array does nothing and skips the size checks.
            if (indices.Length == 0)
            {
                return;
            }
            else
            {
                if (direction == Direction.Row)
                {
                    if (src.GetLength(1) != dst.GetLength(1))
                    {
                        throw new Exception("行替换，替换数组列数必须等于目标数组列数");
                    }

                    if (src.GetLength(0) != indices.Length)
                    {
                        throw new Exception("行替换，替换数组行数必须等于索引数组长度");
                    }
                }
                else
                {
                    if (src.GetLength(0) != dst.GetLength(0))
                    {
                        throw new Exception("列替换，替换数组行数必须等于目标数组行数");
                    }

                    if (src.GetLength(1) != indices.Length)
                    {
                        throw new Exception("列替换，替换数组列数必须等于索引数组长度");
                    }
                }

                for (int i = 0; i < indices.Length; i++)
                {
                    // Each source row or column is copied out and written with the single-vector
                    // overload, which checks its length again.
                    ReplaceSubArray(src.SubArray(i, direction), ref dst, indices[i], direction);
                }
            }
        }
      
        /// <summary>
        /// 替换二维数组的列向量，平级替换
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="columnIndex"></param>
        /// <param name="subColumn"></param>
        static public void SetColumn<T>(this T[,] x,int columnIndex, T[] subColumn)
        {
            // Overwrites a whole column in place; the vector must have exactly as many elements as
            // x has rows.
            int rowLength = x.GetLength(0);
            if (rowLength != subColumn.Length)
            {
                throw new Exception("数组长度不相等");
            }
            for (int i = 0; i < rowLength; i++)
            {
                x[i, columnIndex] = subColumn[i];
            }
        }

        /// <summary>
        /// 替换某一行，平级替换不改变维度
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="rowIndex"></param>
        /// <param name="subRow"></param>
        static public void SetRow<T>(this T[,] x, int rowIndex, T[] subRow)
        {
            // Overwrites a whole row in place; the vector must have exactly as many elements as x
            // has columns.
            int columnLength = x.GetLength(1);
            if (columnLength != subRow.Length)
            {
                throw new Exception("数组长度不相等");
            }
            for (int i = 0; i < columnLength; i++)
            {
                x[rowIndex, i] = subRow[i];
            }
        }

        #region SubArray

        static public bool[] SubArray(this bool[] x, int index, int count)
        {
            // A non-positive count gives an empty array.
            if (count <= 0)
            {
                return new bool[0];
            }

            if(index + count > x.Length)
            {
                // A count that runs past the end is clamped: the elements from index to the last
                // are returned, so [a,b,c] with index 1 and count 5 gives [b,c].
                return x.SubArray(index, 1, x.Length-1);
            }
            var tempArray = new bool[count];
            Array.Copy(x, index, tempArray, 0, count);

            return tempArray;
        }

        /// <summary>
        /// Generic contiguous slice with the same rules: an empty result for count &lt;= 0 and
        /// clamping at the end, otherwise a copy of count elements starting at index.
        /// </summary>
        static public T[] SubArray<T>(this T[] x, int index, int count)
        {
            if (count <= 0)
            {
                return new T[0];
            }

            if (index + count > x.Length)
            {
                // Clamping goes through the (start, step, stop) overload, whose stop is inclusive,
                // so index to x.Length-1 is the whole tail.
                return x.SubArray(index, 1, x.Length-1);
            }
            var tempArray = new T[count];
            Array.Copy(x, index, tempArray, 0, count);

            return tempArray;
        }

        /// <summary>
        /// Indices may come in any order and may repeat: result[k] = x[indices[k]], so [a,b,c] with
        /// [2,0,2] gives [c,a,c].
        /// </summary>
        static public T[] SubArray<T>(this T[] x, int[] indices)
        {
            if (indices.Length == 0)
            {
                return new T[0];
            }
            else if (indices.Max() >= x.Length)
            {
                throw new Exception("索引超出范围");
            }
            else
            {
                var temp = new T[indices.Length];

                for (int i = 0; i < temp.Length; i++)
                {
                    temp[i] = x[indices[i]];
                }

                return temp;
            }
        }

        /// <summary>
        /// The result has the shape of indices, with each index replaced by x at that position;
        /// Permute uses this to turn index permutations into values.
        /// </summary>
        static public T[,] SubArray<T>(this T[] x, int[,] indices)
        {
            // One pass over the index matrix gives both bounds, which are checked before any
            // element is read.
            var (maxIndex, maxIndices, minIndex, minIndices) = MaxAndMin(indices);
            if(minIndex < 0)
            {
                throw new Exception("数组索引不能为负数");
            }
            if(maxIndex >= x.Length)
            {
                throw new Exception("数组索引超出范围");
            }

            int rows = indices.GetLength(0);
            int cols = indices.GetLength(1);
            var temp = new T[rows,cols];

            for(int i=0;i<rows;i++)
            {
                for(int j=0;j<cols;j++)
                {
                    temp[i, j] = x[indices[i, j]];
                }
            }

            return temp;
        }

        /// <summary>
        /// 截取数组中满足某个条件的元素为子数组
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="match"></param>
        /// <returns></returns>
        static public T[] SubArray<T>(this T[] x, Predicate<T> match)
        {
            // Keeps the elements for which match is true, in their original order.
            if (x.Length == 0)
            {
                return new T[0];
            }

            List<T> result = new List<T>();
            for (int i = 0; i < x.Length; i++)
            {
                if (match(x[i]))
                {
                    result.Add(x[i]);
                }
            }

            return result.ToArray();
        }

        static public T[] SubArray<T>(this T[] x, int start, int step, int stop)
        {
            // LinearRangeInt32's stop is inclusive, so (0, 2, 4) selects positions 0, 2 and 4.
            int[] indices = MathNet.Numerics.Generate.LinearRangeInt32(start, step, stop);
            return x.SubArray(indices);
        }

        /// <summary>
        /// 取矩阵中的行或列生成列向量
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="RowIndex"></param>
        /// <returns></returns>
        static public T[] SubArray<T>(this T[,] x, int index, Direction direction = Direction.Column)
        {
            // Returns a copy of row index (Row) or column index (Column, the default), so writing
            // to the result leaves x unchanged.
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            if (direction == Direction.Row && index + 1 > rows || direction == Direction.Column && index + 1 > cols)
            {
                throw new Exception("索引超出范围");
            }


            var tempArray = new T[direction == Direction.Row ? cols : rows];
            if (direction == Direction.Row)
            {
                for (int i = 0; i < cols; i++)
                {
                    tempArray[i] = x[index, i];
                }
            }
            else
            {
                for (int i = 0; i < rows; i++)
                {
                    tempArray[i] = x[i, index];
                }
            }

            return tempArray;
        }

        /// <summary>
        /// 取矩阵中的多个行或列，按照顺序合并成矩阵或矩阵定义
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="indices"></param>
        /// <param name="rowWise"></param>
        /// <returns></returns>
        static public T[,] SubArray<T>(this T[,] x, int[] indices, Direction direction = Direction.Column)
        {
            // Rows or columns are taken in the order given, so [2,0] reorders them and [1,1]
            // duplicates one; an empty list gives 0x0.
            if (indices.Length == 0)
            {
                return new T[0, 0];
            }

            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            if (direction == Direction.Row && indices.Last() >= rows || direction == Direction.Column && indices.Last() >= cols)
            {
                throw new Exception("索引超出范围");
            }

            T[,] tempArray;

            if (direction == Direction.Row)
            {
                tempArray = new T[indices.Length, cols];

                for (int i = 0; i < indices.Length; i++)
                {
                    for (int j = 0; j < cols; j++)
                    {
                        tempArray[i, j] = x[indices[i], j];
                    }
                }
            }
            else
            {
                tempArray = new T[rows, indices.Length];

                for (int i = 0; i < rows; i++)
                {
                    for (int j = 0; j < indices.Length; j++)
                    {
                        tempArray[i, j] = x[i, indices[j]];
                    }
                }
            }


            return tempArray;
        }

        /// <summary>
        /// 根据给定的索引范围返回矩阵的行或列面积成的子矩阵
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="start"></param>
        /// <param name="step"></param>
        /// <param name="end"></param>
        /// <param name="rowWise"></param>
        /// <returns></returns>
        static public T[,] SubArray<T>(this T[,] x, int start, int step, int stop, Direction direction = Direction.Column)
        {
            // A stepped selection of rows or columns, where stop is inclusive: (0, 2, 4) picks 0,
            // 2 and 4.
            int[] indices = MathNet.Numerics.Generate.LinearRangeInt32(start, step, stop);
            return x.SubArray(indices, direction);
        }

        /// <summary>
        /// Takes count consecutive rows (Row) or columns (Column, the default) starting at index:
        /// from a 4x5 matrix, index 1 and count 2 by column give the 4x2 of columns 1 and 2.
        /// </summary>
        static public T[,] SubArray<T>(this T[,] x, int index, int count, Direction direction = Direction.Column)
        {
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            if (direction == Direction.Row && index + count > rows || direction == Direction.Column && index + count > cols)
            {
                throw new Exception("索引超出范围");
            }

            T[,] tempArray;

            if (direction == Direction.Row)
            {
                tempArray = new T[count, cols];

                for (int i = index; i < index + count; i++)
                {
                    for (int j = 0; j < cols; j++)
                    {
                        tempArray[i - index, j] = x[i, j];
                    }
                }
            }
            else
            {
                tempArray = new T[rows, count];

                for (int i = 0; i < rows; i++)
                {
                    for (int j = index; j < index + count; j++)
                    {
                        tempArray[i, j - index] = x[i, j];
                    }
                }
            }

            return tempArray;
        }

        /// <summary>
        /// 根据给定的多个索引返回矩阵的子矩阵
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="indices"></param>
        /// <returns></returns>
        static public T[,] SubArray<T>(this T[,] x, int[] rowIndices, int[] colIndices)
        {
            // A Cartesian selection: result[i,j] = x[rowIndices[i], colIndices[j]]. Empty index
            // arrays make LINQ's Max throw InvalidOperationException.
            int rowLength = rowIndices.Length;
            int colLength = colIndices.Length;

            if (rowIndices.Max() > x.GetLength(0) - 1)
            {
                throw new Exception("行索引超出范围");
            }

            if (colIndices.Max() > x.GetLength(1) - 1)
            {
                throw new Exception("列索引超出范围");
            }

            T[,] tempArray = new T[rowLength, colLength];

            for (int i = 0; i < rowLength; i++)
            {
                for (int j = 0; j < colLength; j++)
                {
                    tempArray[i, j] = x[rowIndices[i], colIndices[j]];
                }
            }

            return tempArray;
        }

        /// <summary>
        /// 获取特定维度上的子矩阵
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="startRowIndex"></param>
        /// <param name="rowLength"></param>
        /// <param name="startColIndex"></param>
        /// <param name="colLength"></param>
        /// <returns></returns>
        static public T[,] SubArray<T>(this T[,] x, int startRowIndex, int rowCount, int startColIndex, int colCount)
        {
            // A rectangular block: the rows are sliced first, then the columns of that
            // intermediate, so each step makes a copy.
            if (startRowIndex + rowCount > x.GetLength(0))
            {
                throw new Exception("行索引超出范围");
            }

            if (startColIndex + colCount > x.GetLength(1))
            {
                throw new Exception("列索引超出范围");
            }

            return x.SubArray(startRowIndex, rowCount, Direction.Row).SubArray(startColIndex, colCount, Direction.Column);
        }

        //替换数组的逻辑操作(数组个数小于等于维数，值取0或1)
        static public T[] SubArray<T>(this T[] x, bool[] idxKeep)
        {
            // An empty mask returns an empty array whatever x is; otherwise the lengths must
            // match, and [a,b,c] with [true,false,true] gives [a,c].
            if (idxKeep.Length == 0)
            {
                return new T[0];
            }
            if (x.Length != idxKeep.Length)
            {
                throw new Exception("源数组和索引数组长度必须相等");
            }

            List<T> result = new List<T>();

            for (int i = 0; i < idxKeep.Length; i++)
            {
                if (idxKeep[i])
                {
                    result.Add(x[i]);
                }
            }

            return result.ToArray();
        }

        /// <summary>
        /// The mask must match x's shape. Kept elements come out flattened, column-major by default
        /// and row-major with Row: [[1,2],[3,4]] with an all-true mask gives [1,3,2,4] or
        /// [1,2,3,4].
        /// </summary>
        static public T[] SubArray<T>(this T[,] x, bool[,] idxKeep, Direction direction = Direction.Column)
        {
            int rows = x.GetLength(0);
            int cols = x.GetLength(1);

            if (rows != idxKeep.GetLength(0) || cols != idxKeep.GetLength(1))
            {
                throw new Exception("源数组和索引数组维度必须相等");
            }

            List<T> result = new List<T>();

            if (direction == Direction.Row)
            {
                for (int i = 0; i < rows; i++)
                {
                    for (int j = 0; j < cols; j++)
                    {
                        if (idxKeep[i, j])
                        {
                            result.Add(x[i, j]);
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < cols; i++)
                {
                    for (int j = 0; j < rows; j++)
                    {
                        if (idxKeep[j, i])
                        {
                            result.Add(x[j, i]);
                        }
                    }
                }
            }

            return result.ToArray();
        }

        #endregion
    }
}
