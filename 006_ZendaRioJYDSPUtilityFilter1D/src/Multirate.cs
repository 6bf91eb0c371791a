/*
 * Resamples one-dimensional signals by integer and rational factors. It designs interpolation FIR
 * filters, inserts zeros or picks every k-th sample, and runs a polyphase up-filter-down kernel.
 * Higher-level routines build on these: rational resampling, decimation and interpolation.
 * Resample designs a Kaiser-windowed least-squares lowpass and pads it so input sample 0 lines up
 * with an output row. It then runs UpFIRDown and trims the result to ceil(nx*p/q) rows. Decimate
 * and Interpolate extend the signal at both ends by reflection before filtering, which keeps the
 * first and last outputs free of start-up transients. RationalFraction turns a real rate ratio
 * into the integer pair p, q that Resample takes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using MathNet.Numerics;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Factorization;

namespace ZendaRio.JY.DSP.Utility.Filter1D
{
	/// <summary>
	/// <label style="color:blue">[后缀说明]：<br/>
	/// Filter1D：该类库用于一维数字滤波相关算法<br/>
	/// <br/>
	/// [概述]：
	/// 多速率滤波：先滤波，再重采样<br/>
	/// 该类库包含分数抽取、正负整数倍抽取、插值等算法<br/>
	/// </label>
	/// </summary>
	public static class Multirate
	{
		/// <summary>
		/// 最小二乘法FIR滤波器设计-用于插值
		/// </summary>
		/// <param name="r">固定的插值因子</param>
		/// <param name="p">带通波纹因子，插值后带通的波纹大小为r^(-2p)</param>
		/// <param name="alpha">塔苏特调节因子(taps)，取值范围为(0,1]，默认为1</param>
		/// <returns>返回FIR滤波器系数</returns>
		public static double[] FIRInterpolation(int r, int p, double alpha)
		{
			// For example, r=4 and p=2 give N=15, and N-1=14 is passed as the design order.
			int N = 2 * r * p - 1; // FIR滤波器系数长度
			List<double> W = new List<double>();
			List<double> FIn = new List<double>();
			// W holds the desired amplitude at each band edge in FIn, and edges come in pairs.
			// Edges here are in cycles per sample, with 0.5 as Nyquist.
			if (alpha == 1)
			{
				// Gain r over [0, 1/(2r)], then 0 from 1/(2r) up to 0.5. For example, r=2 gives
				// edges 0, 0.25, 0.25, 0.5.
				W.AddRange(new double[] { r, r, 0, 0 });
				FIn.AddRange(new double[] { 0, 1.0 / (2.0 * r), 1.0 / (2.0 * r), 0.5 });
			}
			else
			{
				W.AddRange(new double[] { r, r });
				FIn.AddRange(new double[] { 0, alpha / (2.0 * r) });
				// For alpha < 1 each multiple k/r up to Nyquist gets its own stop band of half-width
				// alpha/(2r), and the gaps between them are left unconstrained.
				for (int k = 1; k <= r / 2; k++)
				{
					FIn.Add(1.0 * k / r - alpha / (2.0 * r));
					FIn.Add(1.0 * k / r + alpha / (2.0 * r));
					W.Add(0);
					W.Add(0);
				}
				// The last stop band can pass Nyquist. For example, r=2 and alpha=0.5 give k=1
				// edges 0.375 and 0.625, so the top edge is clamped to 0.5.
				if (FIn[FIn.Count - 1] > 0.5)
				{
					FIn[FIn.Count - 1] = 0.5;
				}
			}

			// Doubling the edges maps Nyquist from 0.5 to 1, the same edge scale Resample passes
			// to LeastSquare.
			return FIRDesign.LeastSquare(N - 1, FIn.Select(num => 2 * num).ToArray(),W.ToArray());
		}

		/// <summary>
		/// 最简单的拉格朗日插值器，利用有限阶拉格朗日多项式作为最大采样因子处的插值滤波器单元
		/// </summary>
		/// <param name="r">插值因子</param>
		/// <param name="n">拉格朗日多项式阶数</param>
		/// <returns></returns>
		public static double[] FIRInterpolation(int r, int n)
		{
			// Order 0 gives r ones, so each input sample is held for r output samples.
			if (n == 0)
			{
				return MathNet.Numerics.Generate.Repeat(r, 1.0);
			}
			// m[j]/r is the fine-grid position measured in original sample spacings.
			double[] m = MathNet.Numerics.Generate.LinearRange(0, n * r + 1);
			double[,] L = new double[n + 1, m.Length];
			for (int i = 0; i < L.GetLength(0); i++)
			{
				for (int j = 0; j < L.GetLength(1); j++)
				{
					L[i, j] = 1;
				}
			}

			// L[i, j] is the Lagrange basis polynomial for node i over nodes 0..n, evaluated at
			// m[j]/r. It is the product of (t-k)/(i-k) over every k != i, which is why each entry
			// started at 1.
			for (int i = 0; i < n + 1; i++)
			{
				for (int k = 0; k < n + 1; k++)
				{
					if (k != i)
					{
						for (int j = 0; j < m.Length; j++)
						{
							L[i, j] = L[i, j] * (m[j] / r - k) / (i - k);
						}
					}
				}
			}

			// Tap i*r+t takes basis n-i at grid offset round((n-1)/2*r + t), which centres the
			// window. For n=1 and r=2 this gives [0, 0.5, 1, 0.5], and the leading zero is then
			// dropped to leave the linear-interpolation triangle [0.5, 1, 0.5].
			double[] result = new double[(n + 1) * r];
			for (int t = 0; t < r; t++)
			{
				for (int i = 0; i < n + 1; i++)
				{
					result[i * r + t] = L[n - i, (int)Math.Round((n - 1) / 2.0 * r + t)];
				}
			}

			if (result[0] == 0)
			{
				return result.Skip(1).ToArray();
			}

			return result;
		}

		/// <summary>
		/// 上采样器,实际上就是插入等于upsamplingFactor-1个零值，offset=0，插入原序列之前；offset>0，插入原序列之后，offset小于因子
		/// </summary>
		/// <param name="x">输入信号</param>
		/// <param name="upsamplingFactor">上采样因子:正整数,内插upsamplingFactor-1个零值</param>
		/// <param name="offset">偏移量</param>
		/// <returns></returns>
		/// <exception cref="Exception"></exception>
		public static double[] Upsample(double[] x, int upsamplingFactor = 1, int offset = 0)
		{
			// Each input sample goes to its own block of upsamplingFactor slots. For example,
			// x=[a,b] with factor 3 and offset 1 gives [0,a,0,0,b,0].
			if (offset >= upsamplingFactor)
			{
				throw new Exception("偏移量必须小于升采样因子");
			}
			double[] result = new double[x.Length * upsamplingFactor]; // Initialized to 0.
			for (int index = 0; index < x.Length; index++)
			{
				result[index * upsamplingFactor + offset] = x[index];
			}

			return result;
		}

		/// <summary>
		/// 抽取滤波器，抽取后的序列长度为原始长度/抽取因子的向上取整
		/// </summary>
		/// <param name="x">原始信号</param>
		/// <param name="downsamplingFactor">降采样因子</param>
		/// <param name="offset">起始位置</param>
		/// <returns></returns>
		/// <exception cref="Exception"></exception>
		public static double[] Downsample(double[] x, int downsamplingFactor = 1, int offset = 0)
		{
			if (downsamplingFactor > x.Length)
			{
				throw new Exception("降采样因子必须小于输入序列长度");
			}

			List<double> result = new List<double>();
			// Keeps x[offset], x[offset+factor], and so on. For example, length 7 with factor 3
			// and offset 0 keeps indices 0, 3 and 6.
			for (int i = offset; i < x.Length; i += downsamplingFactor)
			{
				result.Add(x[i]);
			}

			return result.ToArray();
		}

		/// <summary>
		/// 基础的升采样、滤波、抽取算法
		/// </summary>
		/// <param name="x">原始multi-channel数据</param>
		/// <param name="h">multi-channel滤波器系数，列表示不同的滤波器</param>
		/// <param name="p">采样因子(整数)</param>
		/// <param name="q">抽取因子(整数)</param>
		/// <returns></returns>
		/// <exception cref="Exception">抽取因子与采样因子必须为正整数、x与h的列数必须相等（每一列对应不同通道）</exception>
		public static double[,] UpFIRDown(double[,] x, double[,] h,int p,int q)
		{
			if (p < 1 || q < 1)
			{
				throw new Exception("采样因子必须是正整数");
			}
			int hrows = h.GetLength(0);
			int hcols = h.GetLength(1);
			int m = x.GetLength(0);
			int nx = x.GetLength(1);
			if (nx != hcols)
			{
				throw new Exception("信号通道数和滤波器个数必须相等");
			}
			int nch=Math.Max(hcols, nx);
			
			// Output rows are ceil((p*(m-1)+hrows)/q), the full convolution length after
			// upsampling, divided by q. For example, p=2, q=3, m=4 and hrows=5 give ceil(11/3)=4.
			int nlout = p * (m - 1) + hrows;
			nlout=nlout%q!=0 ? nlout/q+1 : nlout/q;
			double[,] y = new double[nlout, nch];
			int nh = hrows;
			int nk = q;
			int nm = p;
			int nout = p;
			int pq = p * q;
			for (int ich = 0; ich < nch; ich++)
			{
				// Output rows z = o, o+p, o+2p, ... all sit at upsampled positions n = z*q with
				// the same n mod p. So one phase t of the filter (taps t, t+p, ...) serves the
				// whole chain. md = floor(n/p) is the newest input sample, and l = n is the
				// highest tap index that would pair with x[0].
				for (int o = 0; o < p; o++)
				{
					int z = o;
					int t = o * q % p;
					// v = ceil((nh-t)/p) is the number of taps in this phase.
					int v = nh - t;
					v=v%p!=0 ? v/p+1 : v/p;
					int md = o * q / p;
					int l = t + p * md;
					int m2 = 0;
					double s;
					// This region has the filter fully inside the filter length and the input
					// still running. Taps t..l pair with inputs md down to 0. Each step moves n by
					// p*q, which means md advances by q and l by p*q.
					while (md < m && l < nh)
					{
						s = 0;
						for (int w = t, xi = md; w <= l; w += nm, xi--)
						{
							s += h[w, ich] * x[xi, ich];
						}
						y[z, ich] += s;
						z += nout;
						md += nk;
						l += pq;
					}

					// When the input is longer than the filter, l is first cut back to the last
					// tap of this phase below nh. The sum then runs until the newest input index
					// passes m.
					if (md < m)
					{
						while (l >= nh)
						{
							l -= nm;
						}
						while (md < m)
						{
							s = 0;
							for (int w = t, xi = md; w <= l; w += nm, xi--)
							{
								s += h[w, ich] * x[xi, ich];
							}
							y[z, ich] += s;
							z += nout;
							md += nk;
						}
					}
					else if (l < nh)
					{
						// When the filter is longer than the input, all m inputs are in use,
						// pairing x[0..m-1] with taps l downward.
						while (l < nh)
						{
							s = 0;
							for (int w = l, xi = m2; xi < m; w -= nm, xi++)
							{
								s += h[w, ich] * x[xi, ich];
							}
							y[z, ich] += s;
							z += nout;
							l += pq;
							md += nk;
						}
					}

					while (l >= nh)
					{
						l -= nm;
					}
					// Once the input is used up, m2 is the oldest input still under the filter.
					// The tail outputs sum the remaining overlap until m2 reaches m.
					m2 = md - v + 1;
					while (m2 < m)
					{
						s = 0;
						for (int w = l, xi = m2; xi < m; w -= nm, xi++)
						{
							s += h[w, ich] * x[xi, ich];
						}

						y[z, ich] += s;
						z += nout;
						m2 += nk;
					}

				}
			}

			return y;

		}

		/// <summary>
		/// 基础的升采样、滤波、抽取算法
		/// </summary>
		/// <param name="x">原始信号,行为时间，列为通道，多通道采用同一个滤波器系数</param>
		/// <param name="h">滤波器系数,可以是一个滤波器也可以是多个滤波器，多个滤波器则和输入信号列数保持一致</param>
		/// <param name="p">内插因子</param>
		/// <param name="q">抽取因子</param>
		/// <returns></returns>
		public static double[,] UpFIRDown(double[,] x, double[] h,int p,int q)
		{
			// The single filter is copied into one column per input channel.
			return UpFIRDown(x, ArrayUtility.Replicate(h, x.GetLength(1), Direction.Column), p, q);
		}

		/// <summary>
		/// 重采样信号到新的采样率p/q*x，均匀重采样
		/// </summary>
		/// <param name="x">原始单通道数据</param>
		/// <param name="p">内插因子</param>
		/// <param name="q">抽取因子</param>
		/// <param name="n">每个抽取样本前后的原始数据点数量（用于设计最小二乘FIR低通滤波器）</param>
		/// <param name="beta">凯撒窗的Beta</param>
		/// <returns></returns>
		public static double[] Resample(double[] x, int p, int q, int n = 10, double beta = 5)
		{
			// The vector is treated as a one-column matrix, and column 0 of the result is
			// returned.
			return ArrayUtility.SubArray(Resample(ArrayUtility.BuildArray(x, Direction.Column),p,q,n,beta),0,Direction.Column);
		}

		/// <summary>
		/// 重采样信号到新的采样率p/q*x，均匀重采样
		/// </summary>
		/// <param name="x">原始数据</param>
		/// <param name="p">内插因子</param>
		/// <param name="q">抽取因子</param>
		/// <param name="n">每个抽取样本前后的原始数据点数量（用于设计最小二乘FIR低通滤波器）</param>
		/// <param name="beta">凯撒窗的Beta</param>
		/// <returns></returns>
		public static double[,] Resample(double[,] x, int p, int q, int n = 10, double beta = 5)
		{

			if (p == 1 & q == 1)
			{
				// Returns the same array instance, not a copy.
				return x;
			}

			// The cutoff is 1/(2*max(p,q)) in the upsampled domain. For example, p=3, q=2 and n=10
			// give fc=1/6, edges 0, 1/3, 1/3, 1, L=61 and N=60.
			int pqmax = Math.Max(p, q);
			double fc = 1.0/2.0 / pqmax;
			int L=2*n*pqmax+1;
			int N = L - 1;
			double[] fIn = new double[] { 0, 2 * fc, 2 * fc, 1 };
			double[] aIn = new double[] { 1, 1, 0, 0 };
			double[] window = Windows.GetWindow(WindowType.Kaiser, L, beta, true);
			double[] Lowpass = ArrayUtility.Multiply(FIRDesign.LeastSquare(N, fIn, aIn), window);
			double temSum=Lowpass.Sum();
			// Scaling so the taps sum to p gives DC gain p. This restores the level lost when p-1
			// zeros are inserted between samples.
			Lowpass=Lowpass.Select(num => p * num / temSum).ToArray();
			double gd=N / 2.0;
			int nx=x.GetLength(0);
			// N is even, so gd is an integer, and nz (1..q zeros) makes gd+nz a multiple of q. For
			// example, gd=30 and q=2 give nz=2, gd=32 and temStart=16, the output row holding
			// input sample 0.
			int nz=(int)Math.Floor(q-ArrayUtility.Mod(gd,(double)q));
			Lowpass=Enumerable.Repeat(0.0, nz).Concat(Lowpass).ToArray();
			gd += nz;
			int temStart =(int)Math.Floor(Math.Ceiling(gd)/q);
			int nFillZero = 0;
			// Zeros are appended to the filter until the output, minus its first temStart rows,
			// has at least ceil(nx*p/q) rows.
			while (Math.Ceiling((double)((nx - 1) * p + Lowpass.Length + nFillZero) / q) - temStart < Math.Ceiling((double)(nx * p) / q))
			{
				nFillZero++;
			}

			Lowpass = Enumerable.Concat(Lowpass, new double[nFillZero]).ToArray();
			double[,] y = UpFIRDown(x, Lowpass, p, q);
			// For example, nx=100, p=3 and q=2 give ny=150 rows.
			int ny =(int)Math.Ceiling((double)(nx * p) / q);
			return ArrayUtility.SubArray(y, temStart, ny, Direction.Row);
		}

		/// <summary>
		/// 用抗混叠滤波器后接抽取器，IIR滤波器与抽取过程可以合并执行
		/// </summary>
		/// <param name="x">原始信号</param>
		/// <param name="deciFactor">抽取因子</param>
		/// <param name="filterType">抗混叠滤波器类型</param>
		/// <param name="order"></param>
		/// <returns></returns>
		public static double[] Decimate(double[] x, int deciFactor, AntialiasingFilterType filterType = AntialiasingFilterType.IIR, int order = 0)
		{
			if (deciFactor == 1)
			{
				// Returns the same array instance when no decimation is needed.
				return x;
			}

			// For example, 10 samples with factor 3 give 4 outputs.
			int ny = (int)Math.Ceiling((double)x.Length / (double)deciFactor); //输出信号长度
			double[] y = new double[ny];
			if (filterType == AntialiasingFilterType.IIR)
			{
				if (order != 0 && order >= 13)
				{
					throw new Exception("IIR滤波器阶数不能超过13");
				}
				//若阶数为0，则初始化为8阶
				if (order == 0)
				{
					order = 8;
				}
				double ripple = 0.05;
				double[] Wn = new double[] { 0.8 / deciFactor };
				(double[] b, double[] a) = IIRDesign.TransferFunction(order, Wn, ripple, double.NaN, IIRBandType.Lowpass, IIRDesignMethod.ChebyshevI, 2.0);

				//原始方法通过迭代的方法确定最佳滤波器
				while (b.All(num => num == 0) || Math.Abs(FilterMagIndB(b, a, Wn[0]) + ripple) > 1e-6)
				{
					order--;
					if (order == 0)
					{
						break;
					}
					(b, a) = IIRDesign.TransferFunction(order, Wn, ripple, double.NaN, IIRBandType.Lowpass, IIRDesignMethod.ChebyshevI, 2.0);
				}

				if (order == 0)
				{
					throw new Exception("滤波器设计失败");
				}

				// Zero-phase filtering adds no delay, so samples can be picked directly.
				double[] temp = IIRFiltering.ZeroPhaseFilter(b, a, x, PadType.Odd);


				// start + (ny-1)*deciFactor always equals x.Length-1, so the last input sample is
				// kept. For example, length 10 and factor 3 give start 0 and indices 0, 3, 6, 9.
				int start = deciFactor - (deciFactor * ny - x.Length) - 1;
				for (int i = 0; i < y.Length; i++)
				{
					y[i] = temp[start];
					start += deciFactor;
				}

			}
			else//FIR
			{
				if (order == 0)
				{
					order = 30;
				}

				double[] Wn = new double[] { 1.0 / deciFactor };
				double[] b = FIRDesign.Window(order, Wn, WindowType.Hamming);
				order++;
				// The first samples after x[0] are reflected about x[0] (2*x[0] - x[k]) and
				// filtered first. The resulting state hz lets the main pass start with a filled
				// history.
				double[] paddedSignalStart = x.Take(order + 1).Skip(1).Reverse()
					.Select(num => 2 * x[0] - num).ToArray();
				double[] hz;
				(paddedSignalStart, hz) = FIRFiltering.FIRFilter(b, paddedSignalStart, null);
				double[] temp;
				(temp, hz) = FIRFiltering.FIRFilter(b, x,hz);
				// The end extension reflects samples before the last one about x.Last(). It
				// continues the filter state past the end of x to produce the outputs that the
				// delay pushes beyond it.
				double[] paddedSignalEnd = x.Take(x.Length - 1).Skip(x.Length - 2 * order-1).Reverse()
					.Select(num => 2 * x.Last() - num).ToArray();
				(paddedSignalEnd, hz) = FIRFiltering.FIRFilter(b, paddedSignalEnd, hz);

				double[] gd = FIRAnalysis.GroupDelay(b).groupDelay;
				
				List<int> keepIndices = new List<int> ();
				// Indices here are 1-based, so temp is read at i-1. The first kept index is
				// round(gd[0]+1.25); for example, a delay of 15 starts at 16.
				for (int i = (int)Math.Round(gd[0] + 1.25); i <= x.Length; i += deciFactor)
				{
					keepIndices.Add(i);
				}

				double[] yy = new double[keepIndices.Count];
				for (int i = 0; i < yy.Length; i++)
				{
					yy[i] = temp[keepIndices[i] - 1];
				}

				// nz outputs are still missing because of the filter delay. They are read from the
				// end extension, starting where the deciFactor stride continues past the last kept
				// index.
				int nz = ny - yy.Length;
				int start = deciFactor - (x.Length-keepIndices.Last());
				Array.Copy(yy, y, yy.Length);
				int index = start;
				for (int i = yy.Length; i < y.Length; i++)
				{
					
					if (index <= start + nz * deciFactor - 1)
					{
						y[i] = paddedSignalEnd[index - 1];
					}

					index += deciFactor;
				}
			}

			return y;
		}

		/// <summary>
		/// 升采样器，使用低通滤波器作为插值，先采样再滤波，执行x(n)->Xe(n)->Xe(n)*h(n)
		/// </summary>
		/// <param name="x">原始数据</param>
		/// <param name="interpFactor">内插因子</param>
		/// <returns></returns>
		public static double[] Interpolate(double[] x,int interpFactor)
		{
			if (interpFactor == 1)
			{
				return x;
			}

			int order = 4;
			double Wn = 0.5;
			double delta = 2.2204e-016;
			// Adding delta keeps zero entries from becoming 0/0 in the sin(x)/x map below.
			Matrix<double> P = MatrixUtility.Toeplitz(MathNet.Numerics.Generate.LinearRange(0, order - 1),null) + delta;
			Matrix<double> Q = MatrixUtility.Hankle(MathNet.Numerics.Generate.LinearRange(2 * order - 1, -1, order), null);
			Matrix<double> U = MatrixUtility.Hankle(MathNet.Numerics.Generate.LinearRange(1, order - 1).Concat(new double[] { 0 }).ToArray(), null);
			Q = Q + delta + MatrixUtility.FoldByDiagonal(U,DiagonalType.Secondary);
			for (int i = 0; i < P.RowCount; i++)
			{
				for (int j = 0; j < P.ColumnCount; j++)
				{
					P[i, j] = Math.Sin(Wn * Math.PI * P[i, j]) / (Wn * Math.PI * P[i, j]);
					Q[i, j] = Math.Sin(Wn * Math.PI * Q[i, j]) / (Wn * Math.PI * Q[i, j]);
				}
			}

			Matrix<double> sumMatrix = P + Q;
			Matrix<double> diffMatrix = P - Q;
			Cholesky<double> chol = sumMatrix.Cholesky();
			
			// With A = L*L^T from Cholesky, inv(L^T) * inv(L^T)^T equals inv(A). So sumMatrix and
			// diffMatrix become the inverses of P+Q and P-Q.
			sumMatrix = chol.Factor.Transpose().Inverse() * chol.Factor.Transpose().Inverse().Transpose();
			chol = diffMatrix.Cholesky();
			diffMatrix = chol.Factor.Transpose().Inverse() * chol.Factor.Transpose().Inverse().Transpose();
			Matrix<double> AA = MathNet.Numerics.LinearAlgebra.CreateMatrix.Dense<double>(2*order, order);
			for (int i = 0,j=0; i < 2 * order - 1; i += 2,j++)
			{
				AA.SetSubMatrix(i, j, 1, 0, 0, AA.ColumnCount, sumMatrix + diffMatrix);
			}

			for (int i = 1,j=0; i < 2 * order; i += 2,j++)
			{
				AA.SetSubMatrix(i, j, 1, 0, 0, AA.ColumnCount, sumMatrix - diffMatrix);
			}

			// B1 holds the fractional offsets j/interpFactor for j = 0..interpFactor-1.
			Matrix<double> B1 = MathNet.Numerics.LinearAlgebra.CreateMatrix.DenseOfRowArrays(MathNet.Numerics.Generate.LinearRange(0, interpFactor - 1).Select(num => num / interpFactor).ToArray());
			Matrix<double> B2 = MathNet.Numerics.LinearAlgebra.CreateMatrix.Dense<double>(2*order, 1);
			for (int i = 0, j = order; i < 2 * order - 1; i += 2, j--)
			{
				B2[i, 0] = j;
			}
			for (int i = 1, j = order-1; i < 2 * order; i += 2, j--)
			{
				B2[i, 0] = j;
			}
			Matrix<double> B3 = MathNet.Numerics.LinearAlgebra.CreateMatrix.Dense<double>(2 * order, 1,1);
			for (int i = 0; i < 2 * order; i += 2)
			{
				B3[i, 0] = -1;
			}

			Matrix<double> B =  delta + B2 * MathNet.Numerics.LinearAlgebra.CreateMatrix.Dense<double>(1,interpFactor,1)+ B3* B1;
			B2 = B3+B2 + delta;
			for (int i = 0; i < B.RowCount; i++)
			{
				for (int j = 0; j < B.ColumnCount; j++)
				{
					B[i, j] = Math.Sin(Wn * Math.PI * B[i, j]) / (Wn * Math.PI * B[i, j]);
				}
			}

			Matrix<double> temp = (0.5 * AA.Transpose() * B);
			// The filter has 2*order*interpFactor+1 taps, for example 17 for interpFactor 2. The
			// first half comes from 0.5*AA^T*B read row by row, the centre tap from column order-1
			// of AA, and the rest mirrors the first half.
			double[] h = new double[2 * order * interpFactor + 1];
			for (int i = 0; i < order * interpFactor; i++)
			{
				h[i] = temp[i / temp.ColumnCount, i % temp.ColumnCount];
			}

			for (int i = 0; i < B2.RowCount; i++)
			{
				for (int j = 0; j < B2.ColumnCount; j++)
				{
					B2[i, j] = Math.Sin(Wn * Math.PI * B2[i, j]) / (Wn * Math.PI * B2[i, j]);
				}
			}

			h[order * interpFactor] = 0.5*(AA.SubMatrix(0, AA.RowCount, order - 1, 1).Transpose() * B2)[0,0] ;
			
			for (int i = order * interpFactor+1; i < h.Length; i++)
			{
				h[i] = h[2 * order * interpFactor - i];
			}

			double[] interp = new double[interpFactor * x.Length];
			int ii = 0;
			for (int i = 0; i < interp.Length; i += interpFactor)
			{
				interp[i]=x[ii];
				ii++;
			}
			double[] paddedSignalStart = new double[2 * order * interpFactor];
			// 2*order reflected samples 2*x[0]-x[j] (j = 8 down to 1) are placed every
			// interpFactor slots. They need x to have more than 2*order samples, and filtering
			// them fills the state hz.
			for (int i = 0, j = 2 * order; i < paddedSignalStart.Length; i += interpFactor, j--)
			{
				paddedSignalStart[i]=2 * x[0] - x[j];
			}
			double[] hz;
			(paddedSignalStart, hz)=FIRFiltering.FIRFilter(h, paddedSignalStart, null);
			(interp, hz)=FIRFiltering.FIRFilter(h,interp, hz);
			// h is symmetric about tap order*interpFactor, so outputs are shifted left by that
			// many samples to undo the delay.
			for (int i = 0, j = order * interpFactor; i < (x.Length - order) * interpFactor; i++, j++)
			{
				interp[i] = interp[j];
			}

			double[] paddedSignalEnd = new double[2 * order * interpFactor];
			for (int i = 0, j = x.Length - 2; i < paddedSignalEnd.Length; i += interpFactor, j--)
			{
				paddedSignalEnd[i]=2 * x.Last() - x[j];
			}
			(paddedSignalEnd, _)=FIRFiltering.FIRFilter(h,paddedSignalEnd, hz);
			// The first order*interpFactor outputs of the end-extension pass fill the last
			// order*interpFactor slots.
			Array.Copy(paddedSignalEnd, 0, interp, x.Length * interpFactor- order * interpFactor, order * interpFactor);
			return interp;
		}

		/// <summary>
		/// 当采样因子较小，此时，采用较大的抽取因子/采样因子分数，抽取与采样相等时，没有滤波功能
		/// 采样因子较大的时候，可用放心的使用小的抽取因子/采样因子的分数，此时大比值情况下的滤波功能可以做的更好更快
		/// </summary>
		/// <param name="x">实数，表示真实采样因子</param>
		/// <param name="tol">非负数，表示真实采样因子与求解出的抽取因子/采样因子分数的最大误差，默认为：1e-6 * abs(x)</param>
		/// <returns>原始分数</returns>
		public static (int, int) RationalFraction(double x, double tol = double.NaN)
		{
			if (double.IsNaN(tol))
			{
				// The default tolerance is relative to x. The break test also never uses less than
				// 1.1102e-16.
				tol = 1e-06 * x;
			}

			double x0 = x;
			int temp;
			int[,] A = new int[,] { { 1, 0 }, { 0, 1 } };
			int[] ni = new int[2];
			int[] pi = new int[2];
			while (true)
			{
				// This is a continued-fraction expansion with rounding to the nearest integer. A's
				// columns hold the two latest convergents, numerator over denominator.
				temp = (int)Math.Round(x);
				x -= temp;
				ni[0] = A[0, 0] * temp + A[0, 1];
				ni[1] = A[1, 0] * temp + A[1, 1];
				pi[0] = A[0, 0];
				pi[1] = A[1, 0];
				A = new[,] { { ni[0], pi[0] }, { ni[1], pi[1] } };
				if (x == 0 || Math.Abs((double)A[0, 0] / A[1, 0] - x0) <= Math.Max(tol,1.1102e-16))
				{
					break;
				}
				x = 1 / x;
			}

			// The sign moves to the numerator. For example, x=1.5 gives terms 2 and -2, convergent
			// -3/-2, and the result (3, 2).
			int up= A[0, 0] / Math.Sign(A[1, 0]);
			temp = Math.Abs(A[1, 0]);
			return (up,temp);
		}

		/// <summary>
		/// 计算IIR滤波器特定频率点的幅值响应并转换为dB
		/// </summary>
		/// <param name="b">分子</param>
		/// <param name="a">分母</param>
		/// <param name="f">频率</param>
		/// <returns></returns>
		internal static double FilterMagIndB(double[] b, double[] a, double f)
		{
			System.Numerics.Complex[] B = MathNet.Numerics.Generate.LinearRange(0, b.Length - 1)
				.Zip(b, (x, y) => System.Numerics.Complex.Exp(-System.Numerics.Complex.ImaginaryOne * x * Math.PI * f) * y)
				.ToArray();
			System.Numerics.Complex csum = new System.Numerics.Complex(0, 0);
			for (int i = 0; i < B.Length; i++)
			{
				csum += B[i];
			}

			System.Numerics.Complex[] A = MathNet.Numerics.Generate.LinearRange(0, a.Length - 1)
				.Zip(a, (x, y) => System.Numerics.Complex.Exp(-System.Numerics.Complex.ImaginaryOne * x * Math.PI * f) * y)
				.ToArray();
			System.Numerics.Complex csum2 = new System.Numerics.Complex(0, 0);
			for (int i = 0; i < A.Length; i++)
			{
				csum2 += A[i];
			}

			// Returns 20*log10|B(e^{-i*pi*f})/A(e^{-i*pi*f})|, so f=1 is Nyquist.
			return 20 * Math.Log10(System.Numerics.Complex.Abs(csum / csum2));
		}

		/// <summary>
		/// 获取Sinc函数
		/// </summary>
		/// <param name="sampleCount">采样数量</param>
		/// <param name="amplitude">振幅</param>
		/// <param name="delay">延时</param>
		/// <param name="sampleRate">采样率</param>
		/// <returns></returns>
		internal static double[] Sinc(int sampleCount, double amplitude = 1f, double delay = 0, double sampleRate = 10.0f)
		{
			double[] result = new double[sampleCount];
			double t;
			for(int i=0;i<sampleCount;i++)
			{
				// t is the time in seconds minus delay. The value is amplitude*sin(pi*t)/(pi*t);
				// for example, sampleRate 10 and i=5 give amplitude*2/pi.
				t = i / sampleRate - delay;
				if (t == 0)
				{
					result[i]= amplitude;
				}
				else
				{
					result[i]= amplitude*Math.Sin(2* Math.PI/2 * t) / (2* Math.PI/2 * t);
				}
			}
			return result;
		}
	}
}
