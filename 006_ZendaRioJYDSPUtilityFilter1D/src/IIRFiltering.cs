/*
 * Filters one-dimensional data with IIR and FIR coefficients in three forms: a direct-form
 * difference equation for single arrays and for column-wise multichannel data, a transposed form
 * that takes and returns the delay-line state so a signal can be filtered in consecutive blocks,
 * and cascaded second-order sections. Steady-state initial states come from IIRFilter_IC and
 * SOSFilter_zi. ZeroPhaseFilter extends the signal through CheckPad and runs a forward pass from
 * that state scaled by the first sample. It then filters the reversed output again and trims the
 * extension. SmoothingFilter only builds moving-average or exponential coefficients and hands them
 * to the direct-form filter.
 */
using System;
using System.Linq;
using System.ComponentModel.Design;
using System.Windows.Forms;
using MathNet.Numerics;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Complex;
using MathNet.Numerics.LinearAlgebra.Factorization;

namespace ZendaRio.JY.DSP.Utility.Filter1D
{
    /// <summary>
    /// 包含了IIR线性滤波相关的基础方法
    /// </summary>
    public static class IIRFiltering
    {
        #region 项目常用的方法

        /// <summary>
        /// 使用滤波器系数，对单个数组进行一维滤波
        /// </summary>
        /// <param name="b">滤波器的分子系数（全零点IIR滤波器）</param>
        /// <param name="a">滤波器的分母系数（FIR滤波器的分母等于1）</param>
        /// <param name="x">待处理的数组</param>
        /// <returns>滤波后的数组，长度与x一致</returns>
        public static double[] IIRFilter(double[] b, double[] a, double[] x)
        {
            // Plain difference equation y[n] = (Σ b[j]·x[n-j] − Σ a[j]·y[n-j]) / a[0] with j ≥ 1 in
            // the second sum; samples before x[0] and y[0] count as zero.
            double[] result = new double[x.Length];
            // Each output is computed from inputs and from earlier outputs already stored in
            // result. For example, b={1,1}, a={1,-0.5}, x={1,0,0} gives y={1, 1.5, 0.75}.
            for (int i = 0; i < x.Length; i++)
            {
                double sum = 0;
                int irow;
                //x[n]的前x.Length个系数
                for (int j = 0; j < b.Length; j++)//j表示列方向的指标
                {
                    irow = i - j;
                    // Once i − j is negative every larger j is too, so breaking here skips all the
                    // remaining taps, not just this one.
                    if (irow < 0) break;
                    sum += b[j] * x[irow];
                }
                //y[n]的前y.Length-1个系数
                if (a != null && a.Length > 0)
                {
                    //列循环，从1开始（0处的初值不需要计算）
                    for (int j = 1; j < a.Length; j++)
                    {
                        irow = i - j;
                        if (irow < 0) break;
                        sum -= a[j] * result[irow];
                    }
                    // Dividing after both sums lets a[0] scale the whole equation, so the
                    // coefficients need not be normalised beforehand. A null or empty a skips this
                    // step and the feedback, leaving a plain FIR filter with b unscaled.
                    sum /= a[0];
                }
                result[i] = sum;
            }
            return result;
        }
        /// <summary>
        /// 对数组的每一列进行滤波处理，实现对10通道信号的滤波
        /// </summary>
        /// <param name="b">滤波器的分子系数（全零点IIR滤波器）</param>
        /// <param name="a">滤波器的分母系数（FIR滤波器的分母等于1）</param>
        /// <param name="x">待处理的数组</param>
        /// <returns>滤波后的数组，长度与x一致</returns>
        public static double[,] IIRFilter(double[] b, double[] a, double[,] x)
        {
            // Rows are samples and columns are channels. Each column is filtered on its own from
            // zero history with the same equation as the one-dimensional overload, and the result
            // keeps x's shape.
            double[,] result = new double[x.GetLength(0), x.GetLength(1)];
            for (int i = 0; i < x.GetLength(1); i++)
            {
                int irow;
                for (int k = 0; k < x.GetLength(0); k++)
                {
                    //x[n]的前x.Length个系数
                    double sum = 0;
                    for (int j = 0; j < b.Length; j++)//j表示列方向的指标
                    {
                        irow = k - j;
                        if (irow < 0) break;
                        sum += b[j] * x[irow,i];
                    }
                    //y[n]的前y.Length-1个系数
                    if (a != null && a.Length > 0)
                    {
                        //列循环，从1开始（0处的初值不需要计算）
                        for (int j = 1; j < a.Length; j++)
                        {
                            irow = k - j;
                            if (irow < 0) break;
                            // Feedback reads earlier outputs of the same column only, so channels
                            // never mix.
                            sum -= a[j] * result[irow,i];
                        }
                        sum /= a[0];
                    }
                    result[k, i] = sum;
                }
            }
            return result;
        }
        /// <summary>
        /// 使用滤波器系数，对数组进行数字滤波，可输入初始状态，带返回状态系数，可批量滤波
        /// </summary>
        /// <param name="b">滤波器的分子系数（全零点IIR滤波器）,长度ldb</param>
        /// <param name="a">滤波器的分母系数（FIR滤波器的分母等于1）,长度lda</param>
        /// <param name="x">待滤波的数据，通道数n</param>
        /// <param name="z">滤波器的初始条件，可为n*MaxLen的矩阵或channelNum大小的向量，MaxLen = max（ldb，lda）-1</param>
        /// <returns>(滤波后的数组，长度与x一致 ,滤波器的状态，用于返回给下一段的滤波程序)</returns>
        /// <remarks>滤波器的初始条件有n个，用于统一滤波算法</remarks>
        public static (double[], double[]) IIRFilter(double[] b, double[] a, double[] x, double[] z = null)
        {
            // maxLen sets the state size: a caller's z must hold maxLen − 1 values, for example 2
            // for a second-order section with three b and three a coefficients.
            int maxLen = Math.Max(b.Length, a.Length);

            if (z != null)
            {
                if (z.Length != maxLen - 1)
                {
                    throw new Exception("初始条件数组必须等于b和a长度的最大值-1");
                }
            }
            // The shorter of a and b is padded with zeros so both have maxLen entries. When they
            // are the same length, the else branch appends nothing.
            if (a.Length < maxLen)
            {
                a = a.Concat(new double[maxLen - a.Length]).ToArray();
            }
            else
            {
                b = b.Concat(new double[maxLen - b.Length]).ToArray();
            }
            //如果a[0] ！= 1，则分子和分母系数应该要除以a[0]
            if (a[0] != 1)
            {
                // b is divided before a because the lambda reads a[0] through the variable a.
                // Rescaling a first would make b's divisor 1.
                b = b.Select(num => num / a[0]).ToArray();
                a = a.Select(num => num / a[0]).ToArray();
            }
            double[] _z;
            if (z == null)
            {
                // Without z the filter starts from rest. Both branches give the working state
                // maxLen slots, one more than the maxLen − 1 values returned at the end.
                _z = new double[b.Length];//初始化滤波器状态
            }
            else
            {
                _z = new double[z.Length + 1];//多加了一个元素
                Array.Copy(z, _z, z.Length);
            }

            double[] y = new double[x.Length];
            // Transposed direct form II: each output is b[0]·x plus the first state value. Then
            // every state value shifts down one slot, adding this sample's b[i]·x and subtracting
            // a[i]·y. With b={1,1}, a={1,-0.5}, x={1,0,0} the state goes 1.5, 0.75, 0.375 and y is
            // {1, 1.5, 0.75}, matching the direct-form result.
            for (int m = 0; m < y.Length; m++)
            {
                y[m] = b[0] * x[m] + _z[0];
                for (int i = 1; i < maxLen - 1; i++)
                {
                    _z[i - 1] = b[i] * x[m] + _z[i] - a[i] * y[m];
                }
                //最后一个条件需要单独来一段
                _z[maxLen - 2] = b[maxLen - 1] * x[m] - a[maxLen - 1] * y[m];
            }
            // The returned state is what the next call needs as z to continue the same signal
            // across the block boundary.
            return (y, _z.Take(_z.Length - 1).ToArray());
        }
        /// <summary>
        /// 产生IIR滤波所需的初始状态条件，滤波器初始处于稳定状态
        /// </summary>
        /// <param name="b">滤波器分子系数(M+1)</param>
        /// <param name="a">滤波器分母系数(N+1),不为空</param>
        /// <param name="ypast">过去的滤波值输出，初始为空</param>
        /// <param name="xpast">过去的滤波输入，初始为空</param>
        /// <returns>(y,z)</returns>
        public static double[] IIRFilter_IC(double[] b, double[] a, double[] ypast, double[] xpast = null)
        {
            // Without past inputs only the output history contributes; the single zero is padded
            // out below.
            if (xpast == null)
            {
                xpast = new double[1] ;
            }
            int la = a.Length;
            int lb = b.Length;
            // n is the filter order. A filter with a single coefficient has no state, so an empty
            // array is returned.
            int n = Math.Max(la, lb) - 1;
            if (n < 1)
            {
                return new double[] { };//空数组
            }
            //初始条件里面分为两个部分：过去的滤波输入和输出，分别计算
            //延长数组的长度到lb-1
            if (xpast.Length < lb - 1)
            {
                // Histories shorter than needed are zero-filled at the end. Index 0 acts as the
                // most recent sample, as the traces below show.
                xpast = xpast.Concat(new double[lb -1 - xpast.Length]).ToArray();
            }
            //延长数组的长度到la-1
            if (ypast.Length < la - 1)
            {
                ypast = ypast.Concat(new double[la -1 - ypast.Length]).ToArray();
            }

            double[] resulta = new double[n];
            double[] resultb = new double[n];
            if (la - 1 > 0)
            {
                // The output part convolves the reversed −a[1..]/a[0] with ypast through the
                // direct-form overload (a = {1}) and reverses the result. For a = {1, a1, a2} and
                // ypast = {y1, y2} this gives {−a1·y1 − a2·y2, −a2·y1}, so state k sums
                // −a[j]·ypast[j−k−1] over j > k.
                Array.Copy(
                       IIRFilter(a.Take(la).Skip(1).Select(num => -num / a[0]).Reverse().ToArray(),//如果a[0] ！= 1，则分子和分母系数应该要除以a[0]
        new double[1] { 1 },
        ypast.Take(la - 1).ToArray()).Reverse().ToArray(),
        0,
                  resulta,
        0,
        la - 1
                        );
            }
            // The past-input part works the same way using the reversed, a[0]-scaled b[1..] over
            // xpast; the two parts are added to give the state.
            if (lb - 1 > 0)
            {
                // For b = {b0, b1, b2} and xpast = {x1, x2} this part is {(b1·x1 + b2·x2)/a[0],
                // b2·x1/a[0]}; b[0] never enters the state.
                Array.Copy(
                IIRFilter(b.Take(lb).Skip(1).Select(num => num / a[0] ).Reverse().ToArray(),//如果a[0] ！= 1，则分子和分母系数应该要除以a[0]
                new double[1] { 1 },
                xpast.Take(lb - 1).ToArray()
                ).Reverse().ToArray(),
                0,
                resultb,
                0,
                lb-1
                );
            }
            // A part shorter than n leaves trailing zeros in its buffer, so the element-wise sum
            // always covers all n slots.
            resulta = resulta.Zip(resultb,(a1,b1)=> { return a1 + b1; }).ToArray();
            return resulta;
        }
        /// <summary>
        /// 产生IIR滤波所需的初始状态条件，滤波器初始处于稳定状态
        /// </summary>
        /// <param name="b">滤波器分子系数(M+1)</param>
        /// <param name="a">滤波器分母系数(N+1),不为空</param>
        /// <returns>z</returns>
        public static double[] IIRFilter_IC(double[] b, double[] a)
        {
            #region 算法原理
            //根据信号系统的知识，可以求出输出与输入之间的递推关系，初始条件之间存在递炸关系
            //之间的关系为
            //Azf = zi，其中矩阵A是由分母系数构成的。
            //zf是滤波器的初始条件，zi是滤波器未初始化的条件
            #endregion   
            //如果第一个系数为0
            if (a.Length > 1 && a[0] == 0)
            {
                // Only one leading zero of a is dropped, and b is not shifted with it; the next
                // a[0] becomes the divisor.
                a = a.Skip(1).ToArray();
            }
            
            // As in the filter overloads, b is divided before a so both use the original a[0].
            if (a[0] != 1)
            {
                b = b.Select(num => num / a[0]).ToArray();
                a = a.Select(num => num / a[0]).ToArray();
            }
            int len = Math.Max(b.Length, a.Length);
            //初始化系数
            if (a.Length < len)
            {
                a = a.Concat(new double[len - a.Length]).ToArray();
            }
            else
            {
                b = b.Concat(new double[len - b.Length]).ToArray();
            }
            // The state z solves (I − Cᵀ)·z = b[1..] − a[1..]·b[0], where C is the matrix
            // MatrixUtility.Companion builds from the normalised a. Both sides have len − 1 rows.
            Matrix<double> matrixA = Matrix<double>.Build.DenseDiagonal(len - 1, len - 1, 1) - MatrixUtility.Companion(a).Transpose();
            double[] vecZi = new double[b.Length - 1];
            for (int i = 0; i < vecZi.Length; i++)
            {
                // For b = {0.5}, a = {1, −0.5}, b is padded to {0.5, 0} and the right-hand side is
                // {0 − (−0.5)·0.5} = {0.25}. Fed a constant 1, that filter settles at y = 1 with
                // state 0.5.
                vecZi[i] = b[i + 1] - a[i + 1] * b[0];
            }
            //通过QR分解求解矩阵方程
            var zf = matrixA.QR(QRMethod.Thin).Solve(Vector<double>.Build.DenseOfArray(vecZi));
            // The QR solution has len − 1 entries, one per state value. ZeroPhaseFilter and
            // SOSFilter_zi scale it by the actual input level.
            return zf.ToArray();
        }
        #endregion

        #region 多通道处理程序
        /// <summary>
        /// 使用滤波器系数，对数组进行数字滤波，可输入初始状态，带返回状态系数，可批量滤波
        /// </summary>
        /// <param name="b">滤波器的分子系数（全零点IIR滤波器）,长度ldb</param>
        /// <param name="a">滤波器的分母系数（FIR滤波器的分母等于1）,长度lda</param>
        /// <param name="x">待滤波的数据，通道数n</param>
        /// <param name="zi">滤波器的初始条件，可为n*MaxLen的矩阵或channelNum大小的向量，MaxLen = max（ldb，lda）-1</param>
        /// <param name="resetFilter"></param>
        /// <returns>（滤波后的数组，长度与x一致 ,滤波器的状态，用于返回给下一段的滤波程序）</returns>
        /// <remarks>滤波器的初始条件有n个，用于统一滤波算法</remarks>
        public static (double[], double[]) IIRFilter(double[] b, double[] a, double[] x, double[] zi = null, bool resetFilter = false)
        {
            int maxLen = Math.Max(b.Length, a.Length);
            if (a.Length < maxLen)
            {
                a = ArrayUtility.BuildArray<double>(a, new double[maxLen - a.Length]);
            }
            else
            {
                b = ArrayUtility.BuildArray<double>(b, new double[maxLen - b.Length]);
            }
            //如果a[0] ！= 1，则分子和分母系数应该要除以a[0]
            if (a[0] != 1)
            {
                b = ArrayUtility.Divide(b, a[0]);
                a = ArrayUtility.Divide(a, a[0]);
            }
            double[] _zi;
            // resetFilter discards any given zi and starts from rest, so the same call pattern
            // serves both the first block and later ones.
            if ((zi == null || zi.Length == 0) | resetFilter)
            {
                _zi = new double[b.Length];//初始化滤波器状态
            }
            else
            {
                
                // A supplied state must have exactly maxLen − 1 values; this is checked only when
                // the state is actually used.
                if (zi.Length != maxLen - 1)
                {
                    throw new Exception("初始条件数组必须等于系数长度的最大值-1");
                }
                _zi = new double[zi.Length + 1];//多加了一个元素
                Array.Copy(zi, _zi, zi.Length);
            }

            double[] y = new double[x.Length];
            
            // This is the same transposed-form recursion as the overload without resetFilter; only
            // the padding and division go through ArrayUtility.
            for (int m = 0; m < y.Length; m++)
            {
                y[m] = b[0] * x[m] + _zi[0];
                for (int i = 1; i < maxLen - 1; i++)
                {
                    _zi[i - 1] = b[i] * x[m] + _zi[i] - a[i] * y[m];
                }
                //最后一个条件需要单独来一段
                _zi[maxLen - 2] = b[maxLen - 1] * x[m] - a[maxLen - 1] * y[m];
            }
            // Dropping the extra slot leaves maxLen − 1 values to pass back as zi for the next
            // block.
            return (y, ArrayUtility.SubArray(_zi, 0, _zi.Length - 1));
        }
        /// <summary>
        /// 使用滤波器系数，对数组进行数字滤波，可输入初始状态，更新输入的初始状态，可批量滤波
        /// </summary>
        /// <param name="b">滤波器的分子系数（全零点IIR滤波器）,长度ldb</param>
        /// <param name="a">滤波器的分母系数（FIR滤波器的分母等于1）,长度lda</param>
        /// <param name="x">待滤波的数据，通道数n</param>
        /// <param name="z">（传入和返回）滤波器的初始条件，可为n*MaxLen的矩阵或channelNum大小的向量，MaxLen = max（ldb，lda）-1</param>
        /// <param name="resetFilter"></param>
        /// <returns>滤波后的数组，长度与x一致</returns>
        public static double[] IIRFilter(double[] b, double[] a, double[] x, ref double[] z, bool resetFilter = false)
        {
            int maxLen = Math.Max(b.Length, a.Length);
            if (a.Length < maxLen)
            {
                a = ArrayUtility.BuildArray<double>(a, new double[maxLen - a.Length]);
            }
            else
            {
                b = ArrayUtility.BuildArray<double>(b, new double[maxLen - b.Length]);
            }
            //如果a[0] ！= 1，则分子和分母系数应该要除以a[0]
            if (a[0] != 1)
            {
                b = ArrayUtility.Divide(b, a[0]);
                a = ArrayUtility.Divide(a, a[0]);
            }
            // Here the caller's array is the working state. On reset, or when none is given, a
            // zeroed array of maxLen − 1 values is created and handed back through ref; otherwise
            // the given array is updated in place.
            if ((z == null || z.Length == 0) | resetFilter)
            {
                z = new double[b.Length - 1]; //初始化滤波器状态
            }
            else if (z.Length != maxLen - 1)
            {
                throw new Exception("初始条件数组必须等于系数长度的最大值-1");
            }
            double[] y = new double[x.Length];
            for (int m = 0; m < y.Length; m++)
            {
                // With exactly maxLen − 1 slots no spare element is needed, because z[0] is read
                // for y before the shift overwrites it.
                y[m] = b[0] * x[m] + z[0];
                for (int i = 1; i < maxLen - 1; i++)
                {
                    z[i - 1] = b[i] * x[m] + z[i] - a[i] * y[m];
                }
                //最后一个条件需要单独来一段
                z[maxLen - 2] = b[maxLen - 1] * x[m] - a[maxLen - 1] * y[m];
            }
            // After the loop z holds the state after x's last sample, ready for the next call.
            return y;
        }
        /// <summary>
        /// 对多通道数据进行IIR滤波处理
        /// </summary>
        /// <param name="b">滤波器的分子系数（全零点IIR滤波器）,长度ldb</param>
        /// <param name="a">滤波器的分母系数（FIR滤波器的分母等于1）,长度lda</param>
        /// <param name="x">待滤波的数据，通道数n</param>
        /// <param name="z">多通道数据，通道数与x的通道数对应</param>
        /// <param name="resetFilter"></param>
        /// <returns></returns>
        public static double[,] IIRFilter(double[] b, double[] a, double[,] x, ref double[,] z, bool resetFilter = false)
        {
            int maxLen = Math.Max(b.Length, a.Length);
            // Columns are channels, and z has one row per state value and one column per channel.
            int n = x.GetLength(1);
            if (a.Length < maxLen)
            {
                a = ArrayUtility.BuildArray<double>(a, new double[maxLen - a.Length]);
            }
            else
            {
                b = ArrayUtility.BuildArray<double>(b, new double[maxLen - b.Length]);
            }
            //如果a[0] ！= 1，则分子和分母系数应该要除以a[0]
            if (a[0] != 1)
            {
                b = ArrayUtility.Divide(b,a[0]);
                a = ArrayUtility.Divide(a,a[0]);
            }
            // A new state is zeroed with maxLen − 1 rows and n columns. A given state must match
            // both dimensions, or an exception is thrown before any filtering.
            if ((z == null || z.Length == 0) | resetFilter) 
            {
                z = new double[b.Length-1,n];
            }
            else
            {
                if (z.GetLength(0) != maxLen - 1)
                {
                    throw new Exception("初始条件数组的行数必须等于系数长度的最大值-1");
                }
                else if (z.GetLength(1) != n)
                {
                    throw new Exception("初始条件数组的列数必须等于通道数");
                }
                
            }
            double[,] y = new double[x.GetLength(0),n];
            // Channels run one after another, each with its own state column, so this is the
            // one-channel recursion applied per column.
            for(int j = 0; j < n; j++)
            {
                for (int m = 0; m < y.GetLength(0); m++)
                {
                    y[m, j] = b[0] * x[m,j] + z[0,j];
                    for (int i = 1; i < maxLen - 1; i++)
                    {
                        z[i - 1,j] = b[i] * x[m,j] + z[i,j] - a[i] * y[m,j];
                    }
                    //最后一个条件需要单独来一段
                    z[maxLen - 2,j] = b[maxLen - 1] * x[m,j] - a[maxLen - 1] * y[m,j];
                }
            }
            return y;
        }
        #endregion

        #region 全零点滤波
        /// <summary>
        /// 对波形进行滤波
        /// </summary>
        /// <param name="x">输入的数组</param>
        /// <param name="sampleRate">采样率</param>
        /// <param name="type">平滑模型算法，移动平均或指数平滑</param>
        /// <param name="halfWidth">当采用移动平均算法时，单边的宽度</param>
        /// <param name="shape">平滑算法，包含长方形和倒三角两种</param>
        /// <param name="timeConstant">指数平滑时的时间常数</param>
        /// <returns></returns>
        public static double[] SmoothingFilter(double[] x, double sampleRate, 
            SmoothingType type = SmoothingType.MovingAverage, 
            int halfWidth = 1, 
            FilterShape shape = FilterShape.Rectangular,
            double timeConstant = 0.1)
        {
            double[] b, a;
            a = new double[] { 1 };
            // Exponential smoothing ignores shape and halfWidth and gives y[n] = (1 − k)·x[n] +
            // k·y[n−1] with k = e^(−1/(sampleRate·timeConstant)). For 1000 Hz and 0.1 s, k ≈ 0.990
            // and b ≈ 0.00995.
            if (type == SmoothingType.Exponential)
            {
                //详细信息以LabVIEW中的数学表达式为准
                double temp = 1 - Math.Exp(-1.0 / (sampleRate * timeConstant));
                double temp1 = 1;
                double temp2 = -Math.Exp(-1 / (sampleRate * timeConstant));
                a = new double[] { temp1, temp2 };
                b = new double[] { temp };
            }
            else if(shape == FilterShape.Rectangular)
            {
                //计算滤波参数
                int len = 1 + 2 * halfWidth;
                // The rectangular moving average has 2·halfWidth + 1 equal taps summing to 1; for
                // example, halfWidth 1 gives {1/3, 1/3, 1/3}.
                b = MathNet.Numerics.Generate.Repeat(len, 1.0 / len);
            }
            else
            {
                // Triangular taps rise as (i+1)/(halfWidth+1)², peak at 1/(halfWidth+1) and then
                // mirror. halfWidth 2 gives {1,2,3,2,1}/9, which sums to 1, so a constant passes
                // unchanged.
                double[] temp = new double[halfWidth];
                //计算常数项
                double temp1 = 1.0 / Math.Pow(halfWidth + 1, 2);
                for (int i = 0; i < halfWidth; i++)
                {
                    temp[i] = (i + 1) * temp1;
                }
                b = temp.Concat(new double[] { temp1 * (halfWidth + 1) }).Concat(temp.Reverse()).ToArray();
            }
            // The taps are applied causally from zero history. A moving average of either shape
            // therefore lags by halfWidth samples, and its first outputs ramp up from zero.
            return IIRFilter(b, a, x);
        }
        #endregion

        #region 使用SOS格式的系数进行滤波
        /// <summary>
        /// 使用SOS格式的系数进行滤波
        /// </summary>
        /// <param name="sos"></param>
        /// <param name="x"></param>
        /// <returns></returns>
        public static double[] SOSFilter(double[,] sos, double[] x)
        {
            // Each row of sos is one section: b0, b1, b2, then a0, a1, a2, with CheckSOS requiring
            // a0 = 1.
            int nrow = CheckSOS(sos);
            double[] b = new double[3];
            double[] a = new double[sos.GetLength(1) - 3];
            // result starts as a copy of x; with no rows that copy is returned.
            double[] result = x.ToArray();
            // Sections run in row order, each filtering the previous section's output from zero
            // state. The b and a buffers are refilled for every row.
            for (int i = 0; i < nrow; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    b[j] = sos[i, j];
                }
                for (int j = 3; j < a.Length + 3; j++)
                {
                    a[j - 3] = sos[i, j];
                }
                result = IIRFilter(b, a, result);
            }
            return result;
        }
        /// <summary>
        /// 对多通道滤波
        /// </summary>
        /// <param name="sos"></param>
        /// <param name="x"></param>
        /// <returns></returns>
        public static double[,] SOSFilter(double[,] sos, double[,] x)
        {
            int nrow = CheckSOS(sos);
            double[] b = new double[3];
            double[] a = new double[sos.GetLength(1) - 3];
            // This is the same cascade for multichannel data: each section filters every column
            // through the two-dimensional direct-form overload.
            double[,] result = ArrayUtility.Replicate(x);
            for (int i = 0; i < nrow; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    b[j] = sos[i, j];
                }
                for (int j = 3; j < a.Length + 3; j++)
                {
                    a[j - 3] = sos[i, j];
                }
                result = IIRFilter(b, a, result);
            }
            return result;
        }
        /// <summary>
        /// 对多通道信号进行滤波，输入和输出初始化条件
        /// </summary>
        /// <param name="sos"></param>
        /// <param name="x"></param>
        /// <param name="zi"></param>
        /// <returns></returns>
        public static (double[],double[,]) SOSFilter(double[,] sos, double[] x, double[,] zi)
        {
            int nrow = CheckSOS(sos);
            // zi holds one row of two state values per section, the shape SOSFilter_zi produces.
            if(zi.GetLength(0)!=nrow|| zi.GetLength(1) != 2)
            {
                throw new Exception("初始条件数组大小不正确");
            }
            double[] _zi = new double[2];
            double[,] zo = new double[nrow,2];
            double[] b = new double[3];
            double[] a = new double[sos.GetLength(1) - 3];
            for (int i = 0; i < nrow; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    b[j] = sos[i, j];
                }
                for (int j = 3; j < a.Length + 3; j++)
                {
                    a[j - 3] = sos[i, j];
                }
                // Each section starts from its own row of zi and stores its final state in the
                // same row of zo. Its output becomes x for the next section.
                for(int j = 0; j < _zi.Length; j++)
                {
                    _zi[j] = zi[i, j];
                }
                (x,_zi) = IIRFilter(b, a, x, _zi);
                for (int j = 0; j < _zi.Length; j++)
                {
                    zo[i,j] = _zi[j];
                }
            }
            // Passing zo back as zi for the next block continues every section's state across the
            // boundary.
            return (x, zo);
        }
        /// <summary>
        /// 产生SOS格式的滤波器参数，用于产生初始条件
        /// </summary>
        /// <param name="sos"></param>
        /// <returns></returns>
        public static double[,] SOSFilter_zi(double[,] sos)
        {
            int len = CheckSOS(sos);
            double[,] zi = new double[len, 2];
            // scale is the zero-frequency gain of the sections before the current one, since in
            // steady state each section's input is the original input times that gain.
            double scale = 1;
            //初始化参数
            double[] b = new double[3];
            double[] a = new double[sos.GetLength(1) - 3];
            for (int i = 0; i < len; i++)
            {
                //设置个分部参数
                for (int j = 0; j < 3; j++)
                {
                    b[j] = sos[i, j];
                }
                for (int j = 3; j < a.Length + 3; j++)
                {
                    a[j - 3] = sos[i, j];
                }
                double[] resx = IIRFilter_IC(b,a);
                for(int j = 0; j < resx.Length; j++)
                {
                    zi[i, j] = scale * resx[j];
                }
                // sum(b)/sum(a) is a section's gain at zero frequency; if the first section's gain
                // is 2, the second section's state is doubled.
                scale = scale * b.Sum() / a.Sum();
            }

            return zi;
        }
        internal static int CheckSOS(double[,] sos)
        {
            // Exactly six columns are required: three numerator then three denominator
            // coefficients per section.
            if (sos.GetLength(1) != 6)
            {
                throw new Exception("sos数组的列数必须是6");
            }
            for (int i = 0; i < sos.GetLength(0); i++)
            {
                // Each row's a0 must be exactly 1. The returned row count is the number of
                // sections, and an sos with zero rows passes.
                if (sos[i, 3] != 1)
                {
                    throw new Exception("sos数组的第3列必须全部是1");
                }
            }
            return sos.GetLength(0);
        }
        #endregion

        #region 零相位滤波

        /// <summary>
        /// 零相位滤波
        /// </summary>
        /// <param name="b">滤波器的分子系数（全零点IIR滤波器）,长度ldb</param>
        /// <param name="a">滤波器的分母系数（FIR滤波器的分母等于1）,长度lda</param>
        /// <param name="x">待滤波的数据，通道数n</param>
        /// <param name="padType">延拓方式</param>
        /// <param name="padLength">延拓长度</param>
        /// <returns></returns>
        public static double[] ZeroPhaseFilter(double[] b, double[] a, double[] x,PadType padType = PadType.Odd, int padLength = 0)
        {
            int ntaps = Math.Max(b.Length, a.Length);
            // The padding must be shorter than x.Length − 1, so even the default padLength 0
            // rejects a signal with one sample or none.
            if (padLength >= x.Length - 1)
            {
                throw new Exception("延拓元素个数必须小于信号长度-1");
            }
            (int,double[]) paddedx = CheckPad(padType, padLength, x, ntaps);

            int nPadded = paddedx.Item1;
            x = paddedx.Item2;
            //产生初始化条件
            double[] zi = IIRFilter_IC(b,a);
            //将初始条件向量乘以起始值
            double startVal = x[0];
            // Scaling the steady-state vector by x[0] starts the forward pass as if the input had
            // always equalled x[0], which limits the start-up transient at the left edge.
            double[] tempX = IIRFilter(b,a,x,ArrayUtility.Multiply(zi,startVal)).Item1;
            //将数组翻转，进行滤波运算
            double endVal = tempX.Last();
            // The output is reversed and filtered again, starting from the state scaled by the
            // last forward output, which is the first sample of the reversed data. Reversing back
            // cancels the phase, so the overall response is the filter's magnitude squared with no
            // delay.
            tempX = IIRFilter(b,a,tempX.Reverse().ToArray(), ArrayUtility.Multiply(zi,endVal)).Item1;
            tempX = tempX.Reverse().ToArray();

            if (nPadded > 0)
            {
                // Trimming nPadded samples from each end matches an extension of nPadded on each
                // side and restores x's original length.
                tempX = tempX.Take(tempX.Length - nPadded).Skip(nPadded).ToArray();
            }
            return tempX;
        }
        /// <summary>
        /// 零相位滤波
        /// </summary>
        /// <param name="sos">sos型滤波器系数,n(sec)*6的二维矩阵,列数必须等于6，必须等于双向滤波器的阶数</param>
        /// <param name="x">需要滤波的数组</param>
        /// <param name="padType">延拓方式</param>
        /// <param name="padLength">延拓长度</param>
        /// <returns></returns>
        public static double[] ZeroPhaseFilter(double[,] sos, double[] x ,PadType padType = PadType.None, int padLength = 0)
        {
            //先检查数组是否满足要求
            int nrow = CheckSOS(sos);
            //二阶滤波系数能确定的最大螺旋大小
            int ntaps = 2 * nrow + 1;
            //排除延拓带来的影响
            ntaps -= Math.Min(ArrayUtility.FindCount(sos, 2, i => { return i == 0; }), ArrayUtility.FindCount(sos, 5, i => { return i == 0; }));

            (int, double[]) paddedx = CheckPad(padType, padLength, x, ntaps);

            // ntaps is 2·nrow + 1 less the smaller of the zero counts ArrayUtility.FindCount
            // reports for columns 2 and 5. It only affects the default padding length of 3·ntaps,
            // and padding here defaults to None.
            int nPadded = paddedx.Item1;
            x = paddedx.Item2;
            //产生初始化条件，先求初始条件
            double[,] _zi = SOSFilter_zi(sos);
            double[,] zi = new double[_zi.GetLength(0), _zi.GetLength(1)];
            //将初始条件向量乘以起始值
            for (int i = 0; i < _zi.GetLength(0); i++)
            {
                for (int j = 0; j < _zi.GetLength(1); j++)
                {
                    zi[i, j] = _zi[i, j] * x[0];
                }
            }
            // This is the forward pass through the whole cascade; only the output is kept, and its
            // final states are discarded.
            double[] tempX = SOSFilter(sos, x, zi).Item1;
            //尾部顺序
            double endVal = tempX.Last();
            for (int i = 0; i < _zi.GetLength(0); i++)
            {
                for (int j = 0; j < _zi.GetLength(1); j++)
                {
                    zi[i, j] = _zi[i, j] * endVal;
                }
            }
            // The backward pass reuses the unit-input states rescaled by the last forward output,
            // and the result is then reversed back to forward time.
            tempX = SOSFilter(sos, tempX.Reverse().ToArray(), zi).Item1;

            //将数组翻转，进行滤波运算
            tempX = tempX.Reverse().ToArray();

            if (nPadded > 0)
            {
                tempX = tempX.Take(tempX.Length - nPadded).Skip(nPadded).ToArray();
            }
            return tempX;
        }

        internal static (int, double[]) CheckPad(PadType padType, int padLength, double[] x, int ntaps)
        {
            if (padType == PadType.None)
            {
                // Without padding the count is 0, so the caller skips the trim.
                return (0, x);
            }
            //确定延拓长度
            int nPadded;
            if (padLength == 0)
            {
                // padLength 0 selects the default of three times ntaps, for example 9 samples for
                // a three-tap filter.
                nPadded = ntaps * 3;
            }
            else
            {
                nPadded = padLength;
            }
            double[] xpad;
            //不为0的延拓需要延拓，为0的方式
            if (padType != PadType.None && nPadded > 0)
            {
                // Even, Odd and any other type each select a MathUtlity extension by nPadded
                // samples. A negative padLength leaves x unextended, and because the count is not
                // positive the caller skips the trim.
                if (padType == PadType.Even)
                {
                    xpad = MathUtlity.EvenExtension(x, nPadded);
                }
                else if (padType == PadType.Odd)
                {
                    xpad = MathUtlity.OddExtension(x, nPadded);
                }
                else//常值延拓
                {
                    xpad = MathUtlity.ConstExtension(x, nPadded);
                }
            }
            else
            {
                xpad = x;
            }

            // The count is returned alongside the array because the caller must remove exactly
            // that many samples from each end after filtering.
            return (nPadded, xpad);
        }
        #endregion


    }
}
