/*
 * Provides generic vector and matrix helpers built on Math.NET Numerics: index-based extraction,
 * cumulative sums, reshaping, rotation and flips, splitting a signal into overlapping columns, and
 * building structured matrices such as diagonal, Toeplitz, Hankel, banded sparse, companion and
 * magic squares. It also holds numeric solvers: a tridiagonal linear solve, bisection for chosen
 * eigenvalues of a symmetric tridiagonal matrix, and a preconditioned conjugate gradient whose
 * preconditioner is built from repeated forward and reverse Cumsum passes. Spdiags routes into
 * MakeSparsePresorted or MakeSparseGeneral, both of which end in Sparse, and Magic builds on
 * OddOrderMagicSquare and Replicate. The class keeps no state, but TridiSolve and TridiagEigen
 * write into the b arrays they are given.
 */
using MathNet.Numerics;
using MathNet.Numerics.LinearAlgebra.Double;
using MathNet.Numerics.LinearAlgebra;
using System;
using System.Collections.Generic;
using System.Linq;


namespace ZendaRio.JY.DSP.Utility.Filter1D
{
    internal static class MatrixUtility
    {
        /// <summary>
        /// Returns a new vector without the element at index. An index at or past the end returns
        /// the same vector instance unchanged, and a negative index reaches List.RemoveAt, which
        /// throws.
        /// </summary>
        internal static Vector<T> RemoveAt<T>(Vector<T> x, int index) where T:struct,IEquatable<T>, IFormattable
        {
            if (index >= x.Count)
            {
                return x;
            }

            var xList = x.ToList();
            xList.RemoveAt(index);
            return CreateVector.DenseOfEnumerable(xList);
            
        }


        internal static (T max, int index) Max<T>(Vector<T> x) where T : struct, IEquatable<T>, IFormattable => (x.Maximum(), x.MaximumIndex());
        internal static (T min, int index) Min<T>(Vector<T> x) where T : struct, IEquatable<T>, IFormattable => (x.Minimum(), x.MinimumIndex());

        /// <summary>
        /// Gathers x at the listed positions in list order, so indices may repeat or be unsorted.
        /// For example, x = [5, 6, 7] with indices [2, 0, 2] gives [7, 5, 7]. An empty list yields
        /// a zero-length vector.
        /// </summary>
        internal static Vector<T> GetSubtVector<T>(Vector<T> x, int[] indices) where T : struct, IEquatable<T>, IFormattable
        {
            if(indices.Length==0)
            {
                return CreateVector.Dense<T>(0);
            }
            var res = CreateVector.Dense<T>(indices.Length);
            for(int index=0;index < indices.Length;index++)
            {
                res[index] = x[indices[index]];
                    }
            return res;
        }

        /// <summary>
        /// Keeps x[k] wherever idxKeep[k] is true, reading only the first idxKeep.Length positions
        /// of x. With x = [5, 6, 7] and mask [true, false, true] the result is [5, 7].
        /// </summary>
        internal static Vector<T> GetSubtVector<T>(Vector<T> x, bool[] idxKeep) where T : struct, IEquatable<T>, IFormattable
        {
            if(idxKeep.Length==0)
            {
                return CreateVector.Dense<T>(0);
            }
            var res = new List<T>();
            for(int index=0;index<idxKeep.Length;index++)
            {
                if(idxKeep[index])
                {
                    res.Add(x[index]);
                }
            }
            return CreateVector.DenseOfEnumerable(res);
        }

        /// <summary>
        /// Running sum. With reverse the sums accumulate from the end, so [1, 2, 3] gives [1, 3, 6]
        /// forward and [6, 5, 3] reversed. Reversing works by flipping the input, summing forward
        /// and flipping the result back; x is only reassigned locally, so the caller's vector is
        /// left unmodified.
        /// </summary>
        internal static Vector<T> Cumsum<T>(Vector<T> x, bool reverse = false) where T : struct, IEquatable<T>, IFormattable
        {
            Vector<T> res=CreateVector.Dense<T>(x.Count);
            // Generic T has no + operator, so the operands are held as dynamic and the addition is
            // bound at run time to the actual element type, such as double or Complex.
            dynamic delta;
            dynamic resBefore;
            if (reverse)
            {
                x = CreateVector.DenseOfEnumerable(x.Reverse());
            }

            // Seeding from x[0] means the input needs at least one element.
            res[0] = x[0];
            for (int index = 1; index < res.Count; index++)
            {
                delta = x[index];
                resBefore = res[index - 1];
                res[index] = (T)(resBefore + delta);
            }
            
            if (reverse)
            {
                res = CreateVector.DenseOfEnumerable(res.Reverse());
            }
            return res;
        }

        /// <summary>
        /// 三对角线性方程组的高效求解
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <param name="c"></param>
        /// <param name="d"></param>
        /// <returns></returns>
        internal static Vector<double> TridiSolve(double[] a, double[] b, double[] c, Vector<double> d)
        {
            // Thomas algorithm for an n = d.Count tridiagonal system. a holds the sub-diagonal
            // (a[i] couples row i+1 to unknown i), b holds the diagonal and c holds the
            // super-diagonal. There is no pivoting, so each updated b[i] must be nonzero. The
            // elimination overwrites b in place, so callers that reuse b must pass a copy; d is
            // copied first and left intact. Example: a = [1], b = [2, 2], c = [1], d = [3, 3]
            // gives mu = 0.5, b[1] = 1.5, res[1] = 1.5 and then 1, and res[0] = (3 - 1) / 2 = 1.
            double mu;
            var res = CreateVector.DenseOfVector(d);
            //前向消去
            for (int i = 0;i< d.Count-1;i++)
            {
                // mu scales row i so that subtracting it clears the sub-diagonal entry of row i+1.
                // The same multiple is applied to the right-hand side.
                mu = a[i] / b[i];
                b[i+1] = b[i+1] - mu* c[i];
                res[i+1] = res[i+1] - mu * res[i];
            }
            //回代
            res[d.Count - 1] = res[d.Count - 1] / b[d.Count - 1];
            // Back-substitution runs upward from the second-to-last row, and each row uses the
            // unknown already solved below it.
            for(int i=d.Count-1-1;i>=0;i--)
            {
                res[i] = (res[i] - c[i] * res[i + 1]) / b[i];
            }
            return res;
        }
        /// <summary>
        /// 计算对称 n×n 三对角线矩阵的特征值，该矩阵具有非零对角线和第一个副对角线。
        /// </summary>
        /// <param name="c">矩阵 T 的对角线元素。此向量的长度最好是 n。如果它更大，只考虑前 n 个元素</param>
        /// <param name="b">T 的第一个副对角线的元素，最好是长度为 n，第一个元素忽略</param>
        /// <param name="m1">所需的特征值范围中的最小特征值</param>
        /// <param name="m2">所需的特征值范围中的最大特征值</param>
        /// <returns></returns>
        internal static double[] TridiagEigen(double[] c, double[] b, int m1, int m2)
        {
            // 有效且可靠的计算方法，但速度不算快。
            double macheps = 2.2204e-16;  // 机器精度（MATLAB中的 eps）
            double abstol = 0;  // 绝对容差（abstol）

            int n = c.Length;
            // b[0] lies outside the matrix. Zeroing it lets the Gerschgorin sums and the pivot
            // recurrence treat row 0 as having no left neighbour. This writes into the caller's
            // array.
            b[0] = 0;

            // Squares of the off-diagonal couplings, used by the Sturm recurrence as b[i]^2 / p.
            double[] sq = b.Select(num => num * num).ToArray(); // 对角线元素的平方

            // Gerschgorin 界
            double gl = Math.Min(c[n - 1] - Math.Abs(b[n - 1]),
                               Enumerable.Min(c.Take(n - 1).
                               Zip(b.Take(n - 1)
                               .Zip(b.Skip(1), (a1, b1) => Math.Abs(a1) + Math.Abs(b1)),
                               (a1, b1) => a1 - b1)));

            // Gerschgorin bounds: row i's disc is centred at c[i] with radius |b[i]| + |b[i+1]|,
            // and the last row has only |b[n-1]|. So every eigenvalue lies in [gl, gu]. For c =
            // [2, 2] and b = [0, 1] this gives gl = 1 and gu = 3, which here are exactly the
            // eigenvalues.
            double gu = Math.Max(c[n - 1] + Math.Abs(b[n - 1]),
                               Enumerable.Max(c.Take(n - 1)
                               .Zip(b.Take(n - 1)
                               .Zip(b.Skip(1), (a1, b1) => Math.Abs(a1) + Math.Abs(b1)),
                               (a1, b1) => a1 + b1)));

            // Because abstol starts at 0, the tolerance becomes machine epsilon times the larger
            // magnitude of the two bounds.
            double tnorm = macheps * Math.Max(gu, -gl);

            // 特征值的容差
            if (abstol <= 0) abstol = tnorm;
            tnorm = 0.5 * abstol + 7 * tnorm;

            // 二分法
            double xu = gu;
            // These arrays hold a bracket for each eigenvalue, indexed by the eigenvalue's number
            // in ascending order minus one. Only slots m1-1 through m2-1 are seeded and read.
            double[] xupper = new double[n];
            double[] xlower = new double[n];

            for (int i = m1 - 1; i < m2; i++)
            {
                xupper[i] = gu;
                xlower[i] = gl;
            }

            double kifrst = 0;
            // Eigenvalues are refined from the largest requested (m2) down to m1. Bisection steps
            // for one eigenvalue also tighten the brackets of others through the count neig.
            for (int k = m2; k >= m1; k--)
            {
                double xl = gl;
                // Any lower bound found for a smaller-numbered eigenvalue is also a lower bound
                // for eigenvalue k, so the largest such bound among m1..k is used.
                for (int i = k; i >= m1; i--)
                {
                    if (xl < xlower[i - 1])
                        xl = xlower[i - 1];
                }

                // xu carries over from the previous, larger eigenvalue and is still a valid upper
                // bound here. It is tightened when this eigenvalue's own bracket is smaller.
                if (xu > xupper[k - 1])
                    xu = xupper[k - 1];

                double x1;
                while (true)
                {
                    x1 = 0.5 * (xl + xu);
                    // Bisection stops once the bracket is narrower than 2 eps relative to its ends
                    // plus the absolute tolerance. The midpoint x1 is then the estimate.
                    if (xu - xl <= 2.0 * macheps * (Math.Abs(xl) + Math.Abs(xu)) + abstol)
                        break;

                    kifrst++;
                    int neig = 0;
                    // Sturm count: p runs through the pivots of an LDL^T factorisation of T -
                    // x1*I, and the number of negative pivots equals the number of eigenvalues
                    // below x1. For c = [2, 2], b = [0, 1] at x1 = 2, the first pivot is 0. The
                    // second pivot therefore uses the zero-pivot branch and is hugely negative,
                    // giving neig = 1.
                    double p = 1;

                    // 内部计算
                    for (int i = 1; i <= n; i++)
                    {
                        // A zero pivot would make sq/p divide by zero. It is treated as a tiny
                        // pivot by using |b|/eps instead.
                        if (p != 0)
                        {
                            p = c[i - 1] - x1 - sq[i - 1] / p;
                        }
                        else
                        {
                            p = c[i - 1] - x1 - Math.Abs(b[i - 1]) / macheps;
                        }

                        neig += Convert.ToInt32(p < 0);
                    }

                    // Fewer than k eigenvalues lie below x1, so eigenvalue k is above x1 and the
                    // lower end rises.
                    if (neig < k)
                    {
                        if (neig < m1)
                        {
                            xl = x1;
                            xlower[m1 - 1] = x1;
                        }
                        else
                        {
                            xl = x1;
                            // x1 is also a lower bound for eigenvalue neig+1 (slot neig) and an
                            // upper bound for eigenvalue neig (slot neig-1). These later rounds
                            // start from the tighter brackets.
                            xlower[neig] = x1;
                            if (xupper[neig - 1] > x1)
                                xupper[neig - 1] = x1;
                        }
                    }
                    else
                    {
                        xu = x1;
                    }
                }

                // The converged midpoint is stored in xupper, which doubles as the result array.
                xupper[k - 1] = 0.5 * (xu + xl);
            }

            // Returns eigenvalues m1 through m2 (1-based, ascending), which is m2 - m1 + 1 values.
            return xupper.Take(m2).Skip(m1 - 1).ToArray();
        }

        /// <summary>
        /// 迁移自MATLAB程序 pcg.m
        /// </summary>
        /// <param name="A"></param>
        /// <param name="b"></param>
        /// <param name="tol"></param>
        /// <param name="maxit"></param>
        /// <param name="filterOrder"></param>
        /// <param name="x0"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        internal static (Vector<System.Numerics.Complex> x, int flag, double relres, int iter, double[] resvec) PCG(Matrix<System.Numerics.Complex> A, Vector<System.Numerics.Complex> b, double tol, int maxit, int filterOrder, double[] x0)
        {

            // Solves A x = b for a complex square system from the initial guess x0. It returns the
            // solution, a status flag, the relative residual, the reported iteration and the
            // residual-norm history. The flags set below mean: 0 converged, 1 iteration limit
            // reached, 2 preconditioned vector with an infinite entry, 3 stagnation or too many
            // extra residual checks, and 4 a zero or infinite scalar in the recurrence.
            if (A.RowCount != A.ColumnCount)
                throw new Exception("系数矩阵必须是方阵");
            if (b.Count != A.ColumnCount)
                throw new Exception("列向量长度必须等于方阵的维度");

            int n = A.ColumnCount;
            double n2b = b.Norm(2);
            // x0 is real and is converted through ArrayUtility.ToComplex. Its length must equal n
            // for A * x.
            Vector<System.Numerics.Complex> x = CreateVector.DenseOfArray(ArrayUtility.ToComplex(x0));

            int iter = 0;
            int flag = 1;
            // xmin starts as the same object as x. x += below creates a new vector each step, so
            // xmin keeps the initial guess until x.CopyTo(xmin) overwrites it with a better
            // iterate.
            var xmin = x;
            int imin = 0;
            // Convergence is judged on the absolute residual norm against tol times ||b||.
            double tolb = tol * n2b;

            Vector<System.Numerics.Complex> r = b - A * x;
            double normr = r.Norm(2);
            double normract = normr;
            double relres;

            // If the initial guess already meets the tolerance, it is returned with iter 0 and no
            // iteration runs.
            if (normr <= tolb)
            {
                flag = 0;
                relres = normr / n2b;
                return (x, flag, relres, iter, new double[1]);
            }

            // One slot per iteration plus one for the initial residual; the array is trimmed
            // before returning.
            double[] _resvec = new double[maxit + 1];
            _resvec[0] = normr;
            double normrmin = normr;

            System.Numerics.Complex rho1 = 1;
            int stag = 0;
            int moreSteps = 0;
            // Nreset is the number of extra true-residual checks allowed once the recurrence
            // residual looks converged or the iterate stagnates. Integer division makes it 0 for n
            // below 50. For n = 1000 and maxit = 100 it is min(20, 5, 900) = 5, so the loop stops
            // with flag 3 after six checks that fail the tolerance.
            int Nreset = Math.Min(Math.Min(n / 50, 5), n - maxit);

            int stagTol = 3;
            int i;
            Vector<System.Numerics.Complex> y = null;
            System.Numerics.Complex rho2;

            for (i = 1; i <= maxit; i++)
            {
                // Preconditioner: a forward Cumsum multiplies by the all-ones lower-triangular
                // matrix L, and a reverse Cumsum multiplies by its transpose. Each pair therefore
                // applies L^T L, which is symmetric positive definite, and two pairs give (L^T
                // L)^2 r.
                var z = Cumsum(Cumsum(r, false),reverse: true);
                z = Cumsum(Cumsum(z, false), reverse: true);
                // filterOrder 2 adds a third pair, giving (L^T L)^3 r; any other value keeps two
                // pairs.
                if (filterOrder==2)
                {
                    z = Cumsum(Cumsum(z, false), reverse: true);
                }

                if (z.Any(num => double.IsInfinity(num.Magnitude)))
                {
                    flag = 2;
                    break;
                }

                Vector<System.Numerics.Complex> zClone = CreateVector.DenseOfVector(z);
                rho2 = rho1;
                // rho1 = r^H z. The previous value is kept in rho2 to form beta.
                rho1 = r.ConjugateDotProduct(zClone);

                if (rho1 == 0 || double.IsInfinity(rho1.Magnitude))
                {
                    flag = 4;
                    break;
                }

                System.Numerics.Complex beta;

                // The first search direction is the preconditioned residual itself. Later
                // directions add beta times the previous direction.
                if (i == 1)
                {
                    y = CreateVector.DenseOfVector(zClone);
                }
                else
                {
                    beta = rho1 / rho2;
                    if (beta == 0 || double.IsInfinity(beta.Magnitude))
                    {
                        flag = 4;
                        break;
                    }
                    y = zClone + beta * y;
                }

                // q = A y is used both for the step size and to update r without forming a full
                // residual.
                Vector<System.Numerics.Complex> q = A * y;
                System.Numerics.Complex pq = y.ConjugateDotProduct(q);

                if (pq == 0 || double.IsInfinity(pq.Magnitude))
                {
                    flag = 4;
                    break;
                }

                System.Numerics.Complex alpha = rho1 / pq;

                if (double.IsInfinity(alpha.Magnitude))
                {
                    flag = 4;
                    break;
                }

                // stag counts consecutive steps whose update alpha*y is below machine epsilon
                // relative to ||x||. Three in a row (stagTol) end the loop with flag 3.
                if (y.Norm(2) * alpha.Magnitude < 2.2204e-16 * x.Norm(2))
                {
                    stag++;
                }
                else
                {
                    stag = 0;
                }

                x += alpha * y;
                // r is updated by recurrence, which can drift from b - A x over many steps; the
                // true residual is recomputed below for that reason.
                r -= alpha * q;
                normr = r.Norm(2);
                normract = normr;
                _resvec[i] = normr;

                // The true residual is recomputed when the recurrence residual meets the tolerance
                // or the iterate stagnates. After the first such check (moreSteps nonzero), it is
                // recomputed on every step.
                if (normr <= tolb || stag >= stagTol || moreSteps != 0)
                {
                    r = b - A * x;
                    normract = r.Norm(2);
                    _resvec[i] = normract;

                    if (normract <= tolb)
                    {
                        flag = 0;
                        iter = i;
                        break;
                    }

                    // Stagnation found on the first check is forgiven once, so the iteration can
                    // continue from the true residual.
                    if (stag >= stagTol && moreSteps == 0)
                    {
                        stag = 0;
                    }

                    moreSteps += 1;

                    if (moreSteps >= Nreset + 1)
                    {
                        flag = 3;
                        iter = i;
                        break;
                    }
                }

                // Tracks the iterate with the smallest residual seen, using the true residual when
                // it was recomputed this step.
                if (normract < normrmin)
                {
                    normrmin = normract;
                    x.CopyTo(xmin);
                    imin = i;
                }

                if (stag >= stagTol)
                {
                    flag = 3;
                    break;
                }
            }

            // On failure the best iterate seen is returned when its true residual is no larger
            // than the last one, with iter set to its iteration.
            if (flag == 0)
            {
                relres = normract / n2b;
            }
            else
            {
                Vector<System.Numerics.Complex> r_comp = b - A * xmin;
                if (r_comp.Norm(2) <= normract)
                {
                    xmin.CopyTo(x);
                    iter = imin;
                    relres = r_comp.Norm(2) / n2b;
                }
                else
                {
                    iter = i;
                    relres = normract / n2b;
                }
            }

            // Flags 2 and 4 break before slot i is written, so only i entries are kept. Otherwise
            // the entry for i is included.
            if (flag <= 1 || flag == 3)
            {//对resvec进行截取
                _resvec = _resvec.Take( i + 1).ToArray();
            }
            else
            {
                _resvec = _resvec.Take(i).ToArray();
            }

            return (x, flag, relres, iter, _resvec);
        }

        internal static Matrix<T> Center<T>(Matrix<T> x,int rows,int cols) where T : struct, IEquatable<T>, IFormattable
        {
            // Non-positive sizes give an empty 0x0 matrix.
            if(rows<=0||cols<=0)
            {
                return CreateMatrix.Dense<T>(0, 0);
            }
            int totalRows = x.RowCount;
            int totalCols = x.ColumnCount;

            // Start offsets round up, so odd slack puts the extra row or column before the window.
            // For example, 5 rows cut to 2 start at ceil(1.5) = 2 and keep rows 2 and 3. rows and
            // cols must not exceed the matrix size.
            int startRow = (int)Math.Ceiling((totalRows - rows) / 2.0);
            int startCol = (int)Math.Ceiling((totalCols - cols) / 2.0);
            return x.SubMatrix(startRow,rows,startCol,cols);
        }

        /// <summary>
        /// Kronecker product: block (r, c) of the result has y's size and equals x[r, c] times y.
        /// So a 2x2 x and a 3x1 y give a 6x2 result.
        /// </summary>
        internal static Matrix<T> Kronecker<T>(Matrix<T> x, Matrix<T> y) where T : struct, IEquatable<T>, IFormattable
        {
            int rowA = x.RowCount;
            int colA = x.ColumnCount;
            int rowB = y.RowCount;
            int colB = y.ColumnCount;

            Matrix<T> res = CreateMatrix.Dense<T>(rowA * rowB, colA * colB);
            for (int r = 0; r < rowA; r++)
            {
                for (int c = 0; c < colA; c++)
                {
                    res.SetSubMatrix(r * rowB,c*colB,y.Multiply(x[r, c]));
                }
            }
            return res;
        }

        /// <summary>
        /// Copies the listed rows or columns, in list order, into a new matrix that keeps the full
        /// other dimension. The range check reads only indices.Last(), so an empty index array
        /// throws there.
        /// </summary>
        internal static Matrix<T> GetSubMatrix<T>(Matrix<T> src, int[] indices,Direction direction) where T : struct, IEquatable<T>, IFormattable
        {
            int totalRow = src.RowCount;
            int totalCol = src.ColumnCount;
            if((direction==Direction.Row&&(indices.Last()>=totalRow))||(direction==Direction.Column && (indices.Last() >= totalCol)))
            {
                throw new Exception("索引超出范围");
            }

            Matrix<T> res;
            if(direction==Direction.Row)
            {
                res = CreateMatrix.Dense<T>(indices.Length, totalCol);
                for(int i=0;i<indices.Length;i++)
                {
                    res.SetRow(i, src.Row(indices[i]));
                }
            }
            else
            {
                res = CreateMatrix.Dense<T>(totalRow, indices.Length);
                for(int i=0;i<indices.Length;i++)
                {
                    res.SetColumn(i, src.Column(indices[i]));
                }
            }
            return res;
        }

        /// <summary>
        /// Reshape向量，重塑为矩阵
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="src">原始数据</param>
        /// <param name="rows">矩阵的行数</param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        internal static Matrix<T> Reshape<T>(Vector<T> src,int rows, Direction direction=Direction.Column) where T : struct, IEquatable<T>, IFormattable
        {
            // Column order fills down each column (src[i + j*rows]), and row order fills across
            // each row (src[i*cols + j]). For src = [1..6] and rows = 2, column order gives
            // [[1,3,5],[2,4,6]] and row order gives [[1,2,3],[4,5,6]]. The element count must
            // divide evenly by rows.
            if (src.Count % rows != 0)
            {
                throw new Exception("行数不能被元素总数整除!");
            }
            int cols = src.Count / rows;
            var res = CreateMatrix.Dense<T>(rows, cols);
            if(direction==Direction.Row)
            { 
                for (int i = 0; i < rows; i++)
                {
                    for (int j = 0; j < cols; j++)
                    {
                       res[i,j]=src[i*cols+j];

                    }
                }
            }
            else
            {
                for (int i = 0; i < rows; i++)
                {
                    for (int j = 0; j < cols; j++)
                    {
                        res[i, j] = src[i + j * rows];

                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Flattens a matrix: Column stacks the columns one after another, and Row stacks the rows.
        /// It inverts the vector-to-matrix Reshape for the same direction.
        /// </summary>
        internal static Vector<T> Reshape<T>(Matrix<T> src, Direction direction = Direction.Column) where T : struct, IEquatable<T>, IFormattable
        {
            int row = src.RowCount;
            int col = src.ColumnCount;
            var res = CreateVector.Dense<T>(row * col);
            if (direction==Direction.Column)
            {
                for (int i = 0; i < col; i++)
                {
                    for (int j = 0; j < row; j++)
                    {
                        res[j + row * i] = src[j, i];

                    }
                }
            }
            else
            {
                for (int i = 0; i < col; i++)
                {
                    for (int j = 0; j < row; j++)
                    {
                        res[i + col * j] = src[j, i];

                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Reshapes by flattening and refilling in the same order, so the element sequence in that
        /// order is kept. In column order, [[1,3,5],[2,4,6]] with rows = 3 becomes
        /// [[1,4],[2,5],[3,6]].
        /// </summary>
        internal static Matrix<T> Reshape<T>(Matrix<T> src,int rows, Direction direction = Direction.Column) where T : struct, IEquatable<T>, IFormattable
        {
            if((src.RowCount*src.ColumnCount)%rows!=0)
            {
                throw new Exception("列数不能被元素总数整除!");
            }
            return Reshape<T>(Reshape<T>(src,direction),rows,direction);
                }

        /// <summary>
        /// 矩阵旋转90度
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x">输入矩阵</param>
        /// <param name="direction">方向 |0为顺时针|1为逆时针</param>
        /// <returns></returns>
        internal static Matrix<T> Rotate<T>(Matrix<T> x, RotateDirection direction = RotateDirection.Clockwise) where T : struct, IEquatable<T>, IFormattable
        {
            // The result swaps dimensions. Clockwise, row y of x becomes column RowCount-1-y;
            // counter-clockwise, row i becomes column i read bottom-up. For [[1,2],[3,4]],
            // clockwise gives [[3,1],[4,2]] and counter-clockwise gives [[2,4],[1,3]].
            Matrix<T> res = CreateMatrix.Dense<T>(x.ColumnCount, x.RowCount);
            if(direction==RotateDirection.Clockwise)
            {
                int y = 0;
                for (int j = x.RowCount - 1; j >= 0; j--)
                {
                    for(int i=0;i<x.ColumnCount;i++)
                    {
                        res[i,j]=x[y,i];
                    }
                    y++;
                }
            }
            else
            {
                for(int i=0;i<x.RowCount;i++)
                {
                    int j = 0;
                    for(int k= x.ColumnCount-1;k>=0;k--)
                    {
                        res[k,i]=x[i,j];
                        j++;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Returns a mirrored copy. Horizontal reverses every column, swapping top and bottom rows;
        /// otherwise every row is reversed. So [[1,2],[3,4]] gives [[3,4],[1,2]] horizontally and
        /// [[2,1],[4,3]] otherwise.
        /// </summary>
        internal static Matrix<T> FoldByDirection<T>(this Matrix<T> x,FoldDirection direction=FoldDirection.Horizontal) where T : struct, IEquatable<T>, IFormattable
        {
            var res = CreateMatrix.Dense<T>(x.RowCount, x.ColumnCount);
            if(direction==FoldDirection.Horizontal)
            {
                for (int i=0;i<x.ColumnCount;i++)
                {
                    res.SetColumn(i,x.Column(i).Reverse().ToArray());
                }
            }
            else
            {
                for (int i = 0; i < x.RowCount; i++)
                {
                    res.SetRow(i, x.Row(i).Reverse().ToArray());
                }
            }
            return res;
        }


        /// <summary>
        /// Mirrors a square matrix across the main diagonal (a transpose) or, otherwise, across the
        /// anti-diagonal, where res[i, j] = x[n-1-j, n-1-i]. Values are read from x and written to
        /// a copy, so each swapped pair is handled once.
        /// </summary>
        internal static Matrix<T> FoldByDiagonal<T>(Matrix<T> x,DiagonalType type=DiagonalType.Primary) where T : struct, IEquatable<T>, IFormattable
        {
            if(x.RowCount!=x.ColumnCount)
            {
                throw new Exception("输入矩阵必须是方阵");
            }
            var res = CreateMatrix.DenseOfMatrix(x);
            T temp;
            if(type==DiagonalType.Primary)
            {
                for (int i = 0; i < x.RowCount; i++)
                {
                    // j < i visits each below-diagonal cell once, and its mirror above the
                    // diagonal is set in the same step.
                    for (int j = 0; j < i; j++)
                    {
                        temp = x[j, i];
                        res[j, i] = x[i, j];
                        res[i, j] = temp;

                    }
                }
            }
            else
            {

                // For row i, start walks right while copyDest shrinks, pairing (i, start) with its
                // anti-diagonal mirror (i+copyDest, start+copyDest). For n = 3 the pairs are
                // (0,0)-(2,2), (0,1)-(1,2) and (1,0)-(2,1); anti-diagonal cells stay put.
                for (int i = 0; i < x.RowCount-1; i++)
                {
                    int start = 0;
                    int copyDest =x.RowCount-1-i;
                    for(int j=0;j< x.RowCount - 1 - i; j++)
                    {
                        temp = x[i, start];
                        res[i, start] = x[i + copyDest, start + copyDest];
                        res[i + copyDest, start + copyDest] = temp;
                        ++start;--copyDest;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Splits x into columns of length n. Each column starts with the last p samples of the
        /// previous column, and the final column is zero-padded. Example: x = [1..6], n = 4, p = 2
        /// without nodelay gives columns [0,0,1,2], [1,2,3,4] and [3,4,5,6].
        /// </summary>
        internal static Matrix<T> Buffer<T>(Vector<T> x,int n,int p=0,bool nodelay=false) where T : struct, IEquatable<T>, IFormattable
        {
            if(p<0||p>=x.Count)
            {
                throw new Exception("重叠点数必须是小于信号长度的非负整数");
            }

            Matrix<T> res;
            int start;
            if(nodelay)
            {//无延迟，直接复制
                // With nodelay the first column is x[0..n-1] directly, which needs n <= x.Count.
                res=CreateMatrix.DenseOfColumnVectors(x.SubVector(0, n));
                start = n;
            }
            else
            {//有延迟就先把第一帧复制出来，同时处理掉end端的重叠数据p
                // Otherwise the first column is p zeros followed by the first n-p samples,
                // zero-filled when x is shorter than n-p.
                var temp = CreateVector.Dense<T>(n - p);
                x.CopySubVectorTo(temp,0,0,Math.Min(x.Count,n-p));
                res=CreateMatrix.DenseOfColumnMajor(n,1,new T[p].Concat(temp));
                start = n-p;
            }

            while (start<x.Count)
            {
                // Takes the next n-p new samples, or fewer at the end of x.
                var vector = CreateVector.DenseOfEnumerable(x.Take(Math.Min(x.Count, start + n - p)).Skip(start));
                if (p!=0)
                {//拼接重叠点
                    // The overlap is the tail of the last column appended so far, which includes
                    // any zero prefix from the first column.
                    vector =CreateVector.DenseOfEnumerable(res.Column(res.ColumnCount - 1).SubVector(n - p, p).Concat(vector));
                }
                if(vector.Count<n)
                {//向量末尾补0
                    vector = CreateVector.DenseOfEnumerable(vector.Concat(new T[n-vector.Count])) ;
                }
                
                res = res.Append(vector.ToColumnMatrix());

                // Each column advances by n-p new samples.
                start += n - p;
            }
            return res;
        }

        /// <summary>
        /// 对输入向量中的每个元素重复输出n次
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="v"></param>
        /// <param name="n"></param>
        /// <returns> {1,2,3} => {1,1,1,2,2,2,3,3,3} </returns>
        internal static Vector<T> RepeatElement<T>(Vector<T> v,int n) where T : struct, IEquatable<T>, IFormattable
        {
            // n = 1 returns the same vector instance rather than a copy, and n = 0 gives an empty
            // vector.
            if(n==1)
            {
                return v;
            }
            List<T> temp = new List<T>();
            for(int i=0;i<v.Count;i++)
            {
                var a=Generate.Repeat(n, v[i]);
                temp.AddRange(a);
            }
            return CreateVector.DenseOfEnumerable(temp);
        }

        /// <summary>
        /// Row stacks count copies of v as rows (count x v.Count). Column places them as columns
        /// (v.Count x count).
        /// </summary>
        internal static Matrix<T> Replicate<T>(Vector<T> v,int count,Direction direction=Direction.Column) where T : struct, IEquatable<T>, IFormattable
        {
            Matrix<T> res;
            if(direction==Direction.Row)
            {
                res=CreateMatrix.Dense<T>(count, v.Count);
                for(int i=0;i<count;i++)
                {
                    res.SetRow(i,v);
                }
            }
            else
            {
                res = CreateMatrix.Dense<T>(v.Count, count);
                for (int i = 0; i < count; i++)
                {
                    res.SetColumn(i, v);
                }
            }
            return res;
        }

        /// <summary>
        /// 创建以输入向量作为指定对角线的方阵
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="v"></param>
        /// <param name="diagNum"></param>
        /// <returns></returns>
        internal static Matrix<T> Diag<T>(T[] v,int diagNum=0) where T : struct, IEquatable<T>, IFormattable
        {
            // The matrix is sized so the shifted diagonal fits. v = [1, 2] with diagNum = 1 gives
            // a 3x3 matrix with 1 at (0,1) and 2 at (1,2); diagNum = -1 places them at (1,0) and
            // (2,1).
            int length = v.Length + Math.Abs(diagNum);
            var res = CreateMatrix.Dense<T>(length, length);
            for(int i=0;i<v.Length;i++)
            {
                if(diagNum>=0)
                {
                    res[i, i + diagNum] = v[i];
                }
                else
                {
                    res[i-diagNum,i]=v[i];
                }
            }
            return res;
        }
        /// <summary>
        /// c is the first column and r is the first row. r defaults to a copy of c, giving a
        /// symmetric result, and r[0] is ignored, so the diagonal comes from c[0].
        /// </summary>
        internal static Matrix<T> Toeplitz<T>(T[] c,T[] r=null) where T : struct, IEquatable<T>, IFormattable
        {
            int m = c.Length;
            if (m == 0) return CreateMatrix.Dense<T>(0,0);
            if(r==null)
            {
                r=new T[m];
                Array.Copy(c, r, m);
            }
            int n = r.Length;

            Matrix<T> C = CreateMatrix.Dense<T>(m, n);
            // vr holds the reversed column followed by r without its first entry, and row i is the
            // n-wide window starting at m-i-1. For c = [1,2,3] and r = [1,4,5], vr = [3,2,1,4,5]
            // and the rows are [1,4,5], [2,1,4] and [3,2,1].
            T[] v = c.Reverse().ToArray();
            T[] vr = new T[m + n - 1];
            Array.Copy(v, vr, m);
            Array.Copy(r, 1, vr, m, n - 1);

            T[] temp = new T[n];
            for (int i = 0; i < m; i++)
            {
                Array.Copy(vr, m - i - 1, temp, 0, n);
                for (int j = 0; j < n; j++)
                {
                    C[i, j] = temp[j];
                }
            }
            return C;
        }
        /// <summary>
        /// Hankel construction: c is the first column and r is the last row, which defaults to
        /// zeros. r[0] is skipped, so c's last entry fills the corner.
        /// </summary>
        internal static Matrix<T> Hankle<T>(T[] c, T[] r = null) where T : struct, IEquatable<T>, IFormattable
        {
            int m = c.Length;
            if (m == 0) return CreateMatrix.Dense<T>(0, 0);
            if(r==null)
            {
                r=new T[m];
            }
            int n = r.Length;

            Matrix<T> C = CreateMatrix.Dense<T>(m, n);
            T[] vr = new T[m + n - 1];
            Array.Copy(c, vr, m);
            Array.Copy(r, 1, vr, m, n - 1);

            T[] temp = new T[n];
            for (int i = 0; i < m; i++)
            {
                // Row i is the window of vr starting at i, so entries are constant along
                // anti-diagonals. c = [1,2,3] with the default r gives [1,2,3], [2,3,0], [3,0,0].
                Array.Copy(vr, i, temp, 0, n);
                for (int j = 0; j < n; j++)
                {
                    C[i, j] = temp[j];
                }
            }
            return C;
        }
        /// <summary>
        /// Builds an m x n matrix whose diagonals (column index minus row index) come from the
        /// columns of x: column k supplies diagonal diagNumber[k]. A is an all-zero m x n array,
        /// used for its shape by MakeSparseGeneral.
        /// </summary>
        internal static Matrix<T> Spdiags<T>(T[,] x,int[] diagNumber,int m,int n) where T : struct, IEquatable<T>, IFormattable
        {
            int B_n = diagNumber.Length;
            int[,] A = new int[m, n];
            Matrix<T> res;

            // For each diagonal, this is the number of rows of x it needs: the larger of its
            // 1-based first and last row, plus the diagonal number when m >= n. For m = n = 4,
            // diagonal 1 needs 3 + 1 = 4 rows and diagonal -1 needs 4 - 1 = 3.
            double[] max_K=diagNumber.Select(num=>Math.Max(Math.Max(1,1-num),Math.Min(m,n-num))+Convert.ToDouble(m>=n)*num).ToArray();
            for(int i=0;i<diagNumber.Length;i++)
            {
                // A diagonal that does not meet the matrix needs no rows.
                if(Math.Max(1,1-diagNumber[i])> Math.Min(m, n - diagNumber[i]))
                {
                    max_K[i] = 0;
                }
            }
            if (max_K.Any(num => num> x.GetLength(0)) || B_n > x.GetLength(1))
            {
                throw new Exception($"bin的维度不符合要求，至少必须是{Math.Min(m, n)}×{B_n}");
            }

            // The presorted path requires x to be exactly min(m, n) rows by one column per
            // diagonal, with more than one diagonal. Every other case goes to the general builder.
            if (ArrayUtility.FindCount(A, i => i != 0) == 0 && x.GetLength(0) == Math.Min(m, n) && x.GetLength(1) == B_n && B_n >1)
            {
                if(m<n)
                {
                    // For wide matrices the work is done on the transpose, so the diagonal numbers
                    // change sign.
                    diagNumber=diagNumber.Select(num=>0-num).ToArray();
                }

                (int[] sortD, int[] sortI) IdIndex = ArrayUtility.Sort(diagNumber, SortDirection.Descend);
                diagNumber = IdIndex.sortD;
                int[] IndexB=IdIndex.sortI;
                // Reorders the columns of x to match the diagonals sorted in descending order,
                // which MakeSparsePresorted relies on.
                x=ArrayUtility.SubArray(x, IndexB, Direction.Column);

                if (m >= n)
                {
                    res = MakeSparsePresorted(x, diagNumber, m, n);
                }
                else
                {
                    res = MakeSparsePresorted(x, diagNumber, n, m);
                    res = res.Transpose();
                }

            }
            else
            {  // Generic sparse matrix
                res = MakeSparseGeneral(x, diagNumber,A);
            }

            return res;
        }
        /// <summary>
        /// Single-diagonal n x n form: src supplies diagonal diagNumber, is checked for enough
        /// entries, and is passed straight to the general builder.
        /// </summary>
        internal static Matrix<T> Spdiags<T>(T[] src, int diagNumber, int n) where T : struct, IEquatable<T>, IFormattable
        {
            int[,] A = new int[n, n];
            double max_k = Math.Max(Math.Max(1, 1 - diagNumber), Math.Min(n, n - diagNumber)) + diagNumber;
            if (Math.Max(1, 1 - diagNumber) > Math.Min(n, n - diagNumber))
            {
                max_k = 0;
            }
            if (max_k > src.GetLength(0))
                throw new Exception($"bin的维度不符合要求，至少必须是{n}");

            return MakeSparseGeneral(src,diagNumber,A);
        }


        /// <summary>
        /// 添加指定的行和列索引处的值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="i"></param>
        /// <param name="j"></param>
        /// <param name="v"></param>
        /// <returns></returns>
        internal static Matrix<T> Sparse<T>(int[] i, int[] j, T[] v, int m, int n) where T : struct, IEquatable<T>, IFormattable
        {
            // Builds a sparse m x n matrix from zero-based (row, column, value) triples, and
            // repeated positions are summed. For example, (0,1,2) and (0,1,3) give 5 at (0,1).
            if (i.Length != j.Length || i.Length != v.Length)
            {
                throw new Exception("输入三元组长度必须相等");
            }
            if (m < i.Max() || n < j.Max())
            {
                throw new Exception($"输出矩阵最小维度为{i.Max()}×{j.Max()}");
            }

            var res = CreateMatrix.Sparse<T>(m, n);
            dynamic bV;
            dynamic resBefore;
            for(int index=0;index<i.Length;index++)
            { 
                bV = v[index];
                resBefore = res[i[index], j[index]];
                // The addition goes through dynamic because generic T has no + operator; the
                // result is cast back to T.
                res[i[index], j[index]] = (T)(bV + resBefore) ;
            }
            return res;
        }
        /// <summary>
        /// Companion matrix of the polynomial whose coefficients a run from the highest power down.
        /// The first row is -a[1..]/a[0] and the sub-diagonal is ones, so the eigenvalues are the
        /// polynomial's roots. a = [1, -3, 2] gives [[3, -2], [1, 0]], with eigenvalues 1 and 2.
        /// </summary>
        internal static Matrix<double> Companion(double[] a)
        {
            if (a.Length < 2)
            {
                throw new Exception("多项式系数数组长度至少是2");
            }
            if (a[0] == 0)
            {
                throw new Exception("第一个系数不能为0");
            }

            double[] ca=a.Skip(1).Select(num=>(-num)/a[0]).ToArray();
            int m = a.Length;
            var res = CreateMatrix.Dense<double>(m-1, m-1);
            for(int i=0;i<m-1;i++)
            {
                res[0,i] = ca[i];
            }
            for(int i=1; i < m - 1;i++)
            {
                res[i, i - 1] = 1;
            }
            return res;
        }

        /// <summary>
        /// Builds an n x n magic square using one of three constructions, chosen by n modulo 4.
        /// </summary>
        internal static Matrix<double> Magic(int n)
        {
            if(n<=0) 
            { 
                throw new Exception("矩阵阶数必须为正整数");
            }

            if(n%2==1)
            {//奇数阶魔方阵
                return OddOrderMagicSquare(n);
            }
            if(n%4==0)
            {//双偶数阶魔方阵
                // v[k] = floor(((k+1) mod 4) / 2) gives the repeating pattern 0, 1, 1, 0. A[i, j]
                // = v[i] and B[i, j] = v[j].
                var v =(CreateVector.DenseOfArray(Generate.LinearRange(1,n))%4.0/2.0).PointwiseFloor();
                Matrix<double> A = Replicate(v,v.Count,Direction.Column);
                Matrix<double> B = A.Transpose();

                Vector<double> vT = CreateVector.DenseOfArray(Generate.LinearRange(1, n, n*n));
                Vector<double> vD = CreateVector.DenseOfArray(Generate.LinearRange(0, n - 1));
                // C[i, j] = 1 + n*i + j numbers the cells 1..n*n in row order.
                Matrix<double> C = Replicate(vT, vT.Count, Direction.Column) + Replicate(vD, vD.Count, Direction.Row);

                for (int i = 0; i < C.RowCount; i++)
                {
                    for (int j = 0; j < C.ColumnCount; j++)
                    {
                        // Cells whose row and column flags match are replaced by their complement
                        // n*n + 1 - C. For n = 4 this flips the four corner cells and the central
                        // 2x2 block.
                        if (A[i, j] == B[i, j])
                        {
                            C[i, j] = n * n + 1 - C[i, j];
                        }
                    }
                }
                return C;
            }
            //单偶数阶魔方阵
            int halfOrder=n/2;
            Matrix<double> M=OddOrderMagicSquare(halfOrder);
            // For singly even n, four copies of an odd magic square of order h = n/2 are offset by
            // 0, 2h^2, 3h^2 and h^2. They fill the top-left, top-right, bottom-left and
            // bottom-right blocks.
            M=M.Append(M+2*halfOrder*halfOrder).Stack((M + 3 * halfOrder * halfOrder).Append(M+1*halfOrder*halfOrder));

            // n = 2 returns this block matrix directly.
            if(n==2)
            {
                return M;
            }

            int[] rowIndices = Generate.LinearRangeInt32(1,halfOrder);
            int k = (n - 2) / 4;
            // Indices here are 1-based and shifted down by one when used. With k = (n-2)/4, the
            // columns to exchange are 1..k plus n-k+2..n. For n = 10, h = 5 and k = 2, these are
            // columns 1, 2 and 10.
            int[] colIndices = Generate.LinearRangeInt32(1, k).Concat(Generate.LinearRangeInt32(n-k+2,1,n)).ToArray();
            int[] i11 = Generate.LinearRangeInt32(1+halfOrder,halfOrder+halfOrder);
            int[] i1n = rowIndices.Concat(i11).ToArray();
            int[] ind_1 = i11.Concat(rowIndices).ToArray();
            Matrix<double> O = CreateMatrix.DenseOfMatrix(M);
            for(int index_I=0;index_I<i1n.Length;index_I++)
            {
                for (int index_J = 0; index_J < colIndices.Length; index_J++)
                {
                    // In the chosen columns the top and bottom halves trade places. Values are
                    // read from the snapshot O, so none is overwritten before it is copied.
                    M[i1n[index_I]-1,colIndices[index_J]-1]=O[ind_1[index_I]-1, colIndices[index_J] - 1];
                }
            }
            // Next, in the middle row of each half (rows k+1 and k+1+h), columns 1 and k+1 are
            // swapped between the halves, again reading from a fresh snapshot.
            int[] ilj = new int[] {k+1,k+1+halfOrder};
            int[] ind_2 = new int[] { k + 1 + halfOrder, k + 1 };
            int[] jlj = new int[] { 1, k + 1 };
            O = CreateMatrix.DenseOfMatrix(M);
            for (int index_I = 0; index_I < ilj.Length; index_I++)
            {
                for (int index_J = 0; index_J < jlj.Length; index_J++)
                {
                    M[ilj[index_I] - 1,jlj[index_J] - 1] = O[ind_2[index_I] - 1, jlj[index_J] - 1];
                }
            }
            return M;
            
        }

        /// <summary>
        /// Collects every in-range cell of each diagonal d[i] (column = row + d[i]) as a triple and
        /// hands them to Sparse; only A's dimensions are used. Values come from column i of B,
        /// aligned by column (row j + d[i]) when m &gt;= n and by row otherwise. For m = n = 3 and
        /// d = 1, cells (0,1) and (1,2) take B[1, i] and B[2, i].
        /// </summary>
        internal static Matrix<T> MakeSparseGeneral<T>(T[,] B,int [] d,int[,] A) where T : struct, IEquatable<T>, IFormattable
        {
            int m=A.GetLength(0);
            int n=A.GetLength(1);
            int n_diags=d.Length;

            // Total cell count across all diagonals, with diagonals outside the matrix clamped to
            // 0.
            int max_size = d.Select(num => Math.Max(0, Math.Min(m, n - num) - Math.Max(1, 1 - num) + 1)).Sum();
            int[] rowIndices = new int[max_size];
            int[] colIndices = new int[max_size];
            T[] SIJ = new T[max_size];

            int index = 0;
            for(int i=0;i < n_diags; i++)
            {
                // Zero-based rows run from max(0, -d) to min(m, n-d) - 1, the range where the
                // diagonal stays inside the matrix.
                for(int j= Math.Max(1, 1 - d[i])-1; j <Math.Min(m,n-d[i]);j++)
                {
                    rowIndices[index] = j;
                    colIndices[index] = j + d[i];
                    if(m>=n)
                    {
                        SIJ[index] = B[j + d[i],i];
                    }
                    else
                    {
                        SIJ[index] = B[j, i];
                    }
                    index++;
                }
            }
            return Sparse(rowIndices, colIndices, SIJ,m,n);
        }
        /// <summary>
        /// Same collection for a single diagonal d taken from the one-dimensional B, with the same
        /// row or column alignment.
        /// </summary>
        internal static Matrix<T> MakeSparseGeneral<T>(T[] B, int d, int[,] A) where T : struct, IEquatable<T>, IFormattable
        {
            int m = A.GetLength(0);
            int n = A.GetLength(1);
            int max_size = Math.Max(0, Math.Min(m, n - d) - Math.Max(1, 1 - d) + 1);

            int[] rowIndices = new int[max_size];
            int[] colIndices = new int[max_size];
            T[] SIJ = new T[max_size];
            int index = 0;
            for (int j = Math.Max(1, 1 - d) - 1; j < Math.Min(m, n - d); j++)
            {
                rowIndices[index] = j;
                colIndices[index] = j + d;
                if(m>=n)
                {
                    SIJ[index] = B[j + d];
                }
                else
                {
                    SIJ[index] = B[j];
                }
                index++;
            }
            return Sparse(rowIndices, colIndices, SIJ, m, n);
        }

        /// <summary>
        /// Builds the banded matrix column by column from diagonals that must be sorted in
        /// descending order. In column k, each diagonal that meets it gives an entry at row k - d,
        /// and the value comes from row k of B, so B is aligned by column.
        /// </summary>
        internal static Matrix<T> MakeSparsePresorted<T>(T[,] B,int[] d,int m,int n) where T : struct, IEquatable<T>, IFormattable
        {
            // Dlo[kx-1] is the 1-based position of the first diagonal with d < kx, the first whose
            // row in column kx-1 is zero or more. Columns with no such diagonal stay NaN.
            double[] Dlo = Generate.Repeat(n, double.NaN);
            if(d.Length!=0)
            {
                int kx = n;
                int kd = 1;
                while (kd<= d.Length)
                { 
                    while(kx>=1&&kx>d[kd-1])
                    {
                        Dlo[kx-1] = kd;
                        --kx;
                    }
                    ++kd;
                }
            }

            // Dhi[kx-1] is the position of the last diagonal with d >= kx - m, the last whose row
            // in that column is still below m.
            double[] Dhi=Generate.Repeat(n, double.NaN);
            if(d.Length!=0)
            {
                int kx = 1;
                int kd = d.Length;
                while(kd>=1)
                {
                    while(kx<=n&&kx<=d[kd-1]+m)
                    {
                        Dhi[kx-1] = kd;
                        ++kx;
                    }
                    --kd;
                }
            }

            // Because d is descending, positions Dlo through Dhi are exactly the diagonals present
            // in a column. A NaN count becomes 0.
            double[] Dpp=Dhi.Zip(Dlo,(a,b)=>a-b+1).ToArray();//Dpp=Dhi - Dlo + 1
            int[] ext=new int[Dpp.Length];

            for (int i = 0; i < Dpp.Length; i++)
            {
                ext[i] = double.IsNaN(Dpp[i]) ? 0 : (int)Dpp[i];
            }

            // JS holds column indices. IS and SS are filled in the same order, one block of ext[k]
            // entries per column k.
            int[] JS=ArrayUtility.RepeatElement( Generate.LinearRangeInt32(0, n - 1), ext);
            var IS=new int[JS.Length];
            int mn = 0;
            for (int k = 0; k < n; k++)
            {
                for (int j = 0; j < ext[k]; j++)
                {
                    // The row of each entry is its column minus its diagonal number.
                    IS[mn + j] = k - d[(int)Dlo[k] + j - 1];
                }
                mn += ext[k];
            }

            var SS = new T[JS.Length];
            mn = 0;
            for (int k = 0; k < n; k++)
            {
                for (int j = 0; j < ext[k]; j++)
                {
                    // The value for diagonal position Dlo+j in column k is B[k, that position].
                    SS[mn + j] = B[k, (int)Dlo[k] + j - 1];
                }
                mn += ext[k];
            }
            return Sparse(IS,JS,SS,m,n);
        }

        /// <summary>
        /// Builds an odd-order magic square from J[i, j] = j + 1. A = n * mod(i + j + 2 - (n+3)/2,
        /// n) and B = mod(i + 2j + 1, n) with zero-based i, j, and the result is A + B + 1; (n+3)/2
        /// is integer division before the cast. Modulus keeps values in 0..n-1 even for negative
        /// inputs. For n = 3, cell (0,0) gets 6 + 1 + 1 = 8 and the rows are [8,1,6], [3,5,7],
        /// [4,9,2].
        /// </summary>
        internal static Matrix<double> OddOrderMagicSquare(int n)
        {
            var v = CreateVector.DenseOfArray(Generate.LinearRange(1, n));
            Matrix<double> J = Replicate(v, v.Count, Direction.Row);
            Matrix<double> A = n * (J + J.Transpose() - (double)((n + 3) / 2)).Modulus(n);
            Matrix<double> B = (J.Transpose() + 2.0 * J - 2.0).Modulus(n);
            return A + B + 1.0;
        }
    }
}
