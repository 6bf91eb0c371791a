using MathNet.Numerics;
using MathNet.Numerics.LinearAlgebra.Double;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

namespace ZendaRio.JY.DSP.Utility.Filter1D
{
	/// <summary>
	/// IIR filter design using cascaded second-order sections
	/// </summary>
	public static class IIRDesign
    {
		/// <summary>
		/// Design an Nth-order digital or analog Butterworth filter and return the filter coefficients in (B, A) form
		/// </summary>
		/// <param name="n">The order of the filter.</param>
		/// <param name="wn">The critical frequency or frequencies. For lowpass and highpass filters, Wn is a scalar; for bandpass and bandstop filters, Wn is a two-element vector.</param>
		/// <param name="bandType">The type of IIR filter.</param>
		/// <param name="sampleRate">The sample rate.</param>
		/// <returns>The transfer function numerator and denominator polynomial coefficients respectively.</returns>
		public static (double[] b, double[] a) Butter(int n, double[] wn, IIRBandType bandType = IIRBandType.Lowpass, double sampleRate = 2.0d )
		{
			var (z, p, k) = ButterZPK(n, wn, bandType, sampleRate);
			return zpk2tf(z, p, k);
		}

		/// <summary>
		/// Design an Nth-order digital or analog Butterworth filter and return the filter coefficients in Zero-Pole-Gain (ZPK) form
		/// </summary>
		/// <param name="n">The order of the filter.</param>
		/// <param name="wn">The critical frequency or frequencies. For lowpass and highpass filters, Wn is a scalar; for bandpass and bandstop filters, Wn is a two-element vector.</param>
		/// <param name="bandType">The type of IIR filter.</param>
		/// <param name="sampleRate">The sample rate.</param>
		/// <returns>The Zero-Pole-Gain filter coefficients.</returns>
		public static (Complex[] z, Complex[] p, double k) ButterZPK(int n, double[] wn, IIRBandType bandType = IIRBandType.Lowpass, double sampleRate = 2.0d)
		{
			if (n <= 0)
			{
				throw new Exception("滤波器阶数必须是正整数'");
			}
			
			// wn is converted to a fraction of Nyquist, so sampleRate 2 means wn is already
			// normalized.
			wn = wn.Divide(sampleRate / 2.0d);
			// A cutoff of exactly 0 or Nyquist is rejected, because tan prewarp at Nyquist becomes
			// infinite.
			if (wn.Any(num => (num <= 0.0) || (num >= 1.0)))
			{
				throw new Exception("数字滤波器截止频率必须在0~sampleRate/2之间");
			}

			Complex[] z, p;
			double k;
			(z, p, k) = Buttap(n);
			(z, p, k) = TransformLp(z, p, k, wn, bandType);
			return (z, p, k);
		}

		/// <summary>
		/// Design an Nth-order digital or analog Chebyshev type I filter and return the filter coefficients in (B, A) form
		/// </summary>
		/// <param name="n">The filter order</param>
		/// <param name="wp">The passband corner frequency or frequencies. For lowpass and highpass filters, Wp is a scalar; for bandpass and bandstop filters, Wp is a two-element vector.</param>
		/// <param name="rp">The maximum allowable peak-to-peak ripple in the passband</param>
		/// <param name="bandType">The type of IIR filter.</param>
		/// <param name="sampleRate">The sample rate.</param>
		/// <returns>The transfer function numerator and denominator polynomial coefficients respectively.</returns>
		public static (double[] b, double[] a) Cheby1(int n, double[] wp, double rp = 0.1, IIRBandType bandType = IIRBandType.Lowpass, double sampleRate = 2.0d)
		{
			var (z, p, k) = Cheby1ZPK(n, wp, rp, bandType, sampleRate);
			return zpk2tf(z, p, k);
		}

		/// <summary>
		/// Design an Nth-order digital or analog Chebyshev type I filter and return the filter coefficients in Zero-Pole-Gain (ZPK) form
		/// </summary>
		/// <param name="n">The filter order</param>
		/// <param name="wp">The passband corner frequency or frequencies. For lowpass and highpass filters, Wp is a scalar; for bandpass and bandstop filters, Wp is a two-element vector.</param>
		/// <param name="rp">The maximum allowable peak-to-peak ripple in the passband</param>
		/// <param name="bandType">The type of IIR filter.</param>
		/// <param name="sampleRate">The sample rate.</param>
		/// <returns>The Zero-Pole-Gain filter coefficients.</returns>
		public static (Complex[] z, Complex[] p, double k) Cheby1ZPK(int n, double[] wp, double rp = 0.1, IIRBandType bandType = IIRBandType.Lowpass, double sampleRate = 2.0d)
		{
			if (n <= 0)
			{
				throw new Exception("滤波器阶数必须是正整数'");
			}

			wp = wp.Divide(sampleRate / 2.0d);
			if (wp.Any(num => (num <= 0.0) || (num >= 1.0)))
			{
				throw new Exception("数字滤波器截止频率必须在0~sampleRate/2之间");
			}

			// NaN ripple passes this check unrejected.
			if (!double.IsNaN(rp) && rp < 0)
			{
				throw new Exception("通带纹波必须大于0");
			}

			Complex[] z, p;
			double k;
			(z, p, k) = Cheb1ap(n, rp);
			(z, p, k) = TransformLp(z, p, k, wp, bandType);
			return (z, p, k);
		}

		/// <summary>
		/// Design an Nth-order digital or analog Chebyshev type II filter and return the filter coefficients in (B, A) form
		/// </summary>
		/// <param name="n">The filter order</param>
		/// <param name="ws">The stopband corner frequency or frequencies. For lowpass and highpass filters, Wp is a scalar; for bandpass and bandstop filters, Wp is a two-element vector.</param>
		/// <param name="rs">The minimum attenuation required in the stopband, in decibels, relative to the passband</param>
		/// <param name="bandType">The type of IIR filter.</param>
		/// <param name="sampleRate">The sample rate.</param>
		/// <returns>The transfer function numerator and denominator polynomial coefficients respectively.</returns>
		public static (double[] b, double[] a) Cheby2(int n, double[] ws, double rs = 60, IIRBandType bandType = IIRBandType.Lowpass, double sampleRate = 2.0d)
		{
			var (z, p, k) = Cheby2ZPK(n, ws, rs, bandType, sampleRate);
			return zpk2tf(z, p, k);
		}

		/// <summary>
		/// Design an Nth-order digital or analog Chebyshev type II filter and return the filter coefficients in Zero-Pole-Gain (ZPK) form
		/// </summary>
		/// <param name="n">The filter order</param>
		/// <param name="ws">The stopband corner frequency or frequencies. For lowpass and highpass filters, Wp is a scalar; for bandpass and bandstop filters, Wp is a two-element vector.</param>
		/// <param name="rs">The minimum attenuation required in the stopband, in decibels, relative to the passband</param>
		/// <param name="bandType">The type of IIR filter.</param>
		/// <param name="sampleRate">The sample rate.</param>
		/// <returns>The Zero-Pole-Gain filter coefficients.</returns>
		public static (Complex[] z, Complex[] p, double k) Cheby2ZPK(int n, double[] ws, double rs = 60, IIRBandType bandType = IIRBandType.Lowpass, double sampleRate = 2.0d)
		{
			if (n <= 0)
			{
				throw new Exception("滤波器阶数必须是正整数'");
			}

			ws = ws.Divide(sampleRate / 2.0d);
			if (ws.Any(num => (num <= 0.0) || (num >= 1.0)))
			{
				throw new Exception("数字滤波器截止频率必须在0~sampleRate/2之间");
			}

			if (!double.IsNaN(rs) && rs < 0)
			{
				throw new Exception("阻带纹波必须大于0");
			}

			Complex[] z, p;
			double k;
			(z, p, k) = Cheb2ap(n, rs);
			(z, p, k) = TransformLp(z, p, k, ws, bandType);
			return (z, p, k);
		}

		/// <summary>
		/// Design an Nth-order digital or analog elliptic filter and return the filter coefficients in (B, A) form
		/// </summary>
		/// <param name="n">The filter order</param>
		/// <param name="wp">The passband corner frequency or frequencies. For lowpass and highpass filters, Wp is a scalar; for bandpass and bandstop filters, Wp is a two-element vector.</param>
		/// <param name="rp">The maximum allowable peak-to-peak ripple in the passband</param>
		/// <param name="rs">The minimum attenuation required in the stopband, in decibels, relative to the passband</param>
		/// <param name="bandType">The type of IIR filter.</param>
		/// <param name="sampleRate">The sample rate.</param>
		/// <returns>The transfer function numerator and denominator polynomial coefficients respectively.</returns>
		public static (double[] b, double[] a) Ellip(int n, double[] wp, double rp = 0.1, double rs = 60, IIRBandType bandType = IIRBandType.Lowpass, double sampleRate = 2.0d)
		{
			var (z, p, k) = EllipZPK(n, wp, rp, rs, bandType, sampleRate);
			return zpk2tf(z, p, k);
		}

		/// <summary>
		/// Design an Nth-order digital or analog elliptic filter and return the filter coefficients in Zero-Pole-Gain (ZPK) form
		/// </summary>
		/// <param name="n">The filter order</param>
		/// <param name="wp">The passband corner frequency or frequencies. For lowpass and highpass filters, Wp is a scalar; for bandpass and bandstop filters, Wp is a two-element vector.</param>
		/// <param name="rp">The maximum allowable peak-to-peak ripple in the passband</param>
		/// <param name="rs">The minimum attenuation required in the stopband, in decibels, relative to the passband</param>
		/// <param name="bandType">The type of IIR filter.</param>
		/// <param name="sampleRate">The sample rate.</param>
		/// <returns>The Zero-Pole-Gain filter coefficients.</returns>
		public static (Complex[] z, Complex[] p, double k) EllipZPK(int n, double[] wp, double rp = 0.1, double rs = 60, IIRBandType bandType = IIRBandType.Lowpass, double sampleRate = 2.0d)
		{
			if (n <= 0)
			{
				throw new Exception("滤波器阶数必须是正整数'");
			}

			wp = wp.Divide(sampleRate / 2.0d);
			if (wp.Any(num => (num <= 0.0) || (num >= 1.0)))
			{
				throw new Exception("数字滤波器截止频率必须在0~sampleRate/2之间");
			}

			if (!double.IsNaN(rp) && rp < 0)
			{
				throw new Exception("通带纹波必须大于0");
			}

			if (!double.IsNaN(rs) && rs < 0)
			{
				throw new Exception("阻带纹波必须大于0");
			}

			Complex[] z, p;
			double k;
			(z, p, k) = Ellipap(n, rp, rs);
			(z, p, k) = TransformLp(z, p, k, wp, bandType);
			return (z, p, k);
		}

		/// <summary>
		/// Converts filter coefficients in s-domain to z-domain using the bilinear transform
		/// </summary>
		/// <param name="b">The numerator polynomial</param>
		/// <param name="a">The denominator polynomial</param>
		/// <param name="sampleRate"> the sample rate </param>
		/// <returns></returns>
		public static (double[] b, double[] a) Bilinear(double[] b, double[] a, double sampleRate)
		{
			// The numerator and denominator are both raised to degree nd, so (s) maps onto a
			// common (z+1)^nd denominator.
			int ad = a.Length - 1;
			int bd = b.Length - 1;
			int nd = Math.Max(bd, ad);
			int tb = nd;
			int ta = nd;
			double[] tempB = new double[tb + 1];
			double[] tempA = new double[ta + 1];

			for (int i = 0; i < tempB.Length; i++)
			{
				double num = 0;
				for (int k = 0; k < bd + 1; k++)
				{
					for (int j = 0; j < k + 1; j++)
					{
						for (int m = 0; m < nd - k + 1; m++)
						{
							if (j + m == i)
							{
								// This term expands b_k·(2fs)^k·(z−1)^k·(z+1)^(nd−k) by the
								// binomial theorem. j+m collects the power of z⁻¹.
								num += Combinatorics.Combinations(k, j) * Combinatorics.Combinations(nd - k, m) * b[bd - k] * Math.Pow(2.0 * sampleRate, k) * Math.Pow(-1, j);
							}
						}
					}
				}
				tempB[i] = num;
			}

			// This loop runs over a.Length, not nd+1. When b is longer than a, the upper tempA
			// entries stay 0.
			for (int i = 0; i < a.Length; i++)
			{
				double num = 0;
				for (int k = 0; k < ad + 1; k++)
				{
					for (int j = 0; j < k + 1; j++)
					{
						for (int m = 0; m < nd - k + 1; m++)
						{
							if (j + m == i)
							{
								num += Combinatorics.Combinations(k, j) * Combinatorics.Combinations(nd - k, m) * a[ad - k] * Math.Pow(2.0 * sampleRate, k) * Math.Pow(-1, j);
							}
						}
					}
				}
				tempA[i] = num;
			}
			return FilterHelper.Normalize(tempB, tempA);
		}

		/// <summary>
		/// Converts filter coefficients in s-domain to z-domain using the bilinear transform
		/// </summary>
		/// <param name="z">The filter zeros</param>
		/// <param name="p">The filter poles</param>
		/// <param name="k">The filter gain</param>
		/// <param name="sampleRate"> the sample rate </param>
		/// <returns></returns>
		public static (Complex[] z, Complex[] p, double k) Bilinear(Complex[] z, Complex[] p, double k, double sampleRate)
		{
			int degree = p.Length - z.Length;
			if (degree < 0)
			{
				throw new Exception("Improper transfer function, must have at least as many poles as zeros");
			}

			double fs2 = 2 * sampleRate;

			// Each s-plane root maps with z = (fs2+s)/(fs2−s).
			var z_z = z.Select(num => ((Complex)fs2 + num) / ((Complex)fs2 - num)).ToArray();
			var z_p = p.Select(num => ((Complex)fs2 + num) / ((Complex)fs2 - num)).ToArray();
			var z_zd = new Complex[degree];

			// Zeros at s = ∞ from excess poles map to z = −1. This keeps the zero count equal to
			// the pole count.
			var zRet = z_z.Concat(z_zd.Select(num => new Complex(-1, 0))).ToArray();
			var pRet = z_p.ToArray();
			// The gain is corrected by ∏(fs2−z)/∏(fs2−p), so the magnitude matches at matching
			// frequencies. The imaginary part is dropped because conjugate pairs make it zero up
			// to rounding.
			double kRet = (k * z.Select(num => (Complex)fs2 - num).ToArray().Product() / p.Select(num => (Complex)fs2 - num).ToArray().Product()).Real;

			return (zRet, pRet, kRet);
		}

		/// <summary>
		/// Zero-pole-gain representation to transfer function
		/// </summary>
		/// <param name="z">zeros of the transfer function.</param>
		/// <param name="p">poles of the transfer function.</param>
		/// <param name="k">gain of the transfer function.</param>
		/// <returns></returns>
		public static (double[] b, double[] a) zpk2tf(Complex[] z, Complex[] p, double k)
		{
			var a = p.PolyFromRoots();
			// Imaginary parts are dropped. The roots are expected to come in conjugate pairs, so
			// the coefficients are real.
			return (z.PolyFromRoots().Multiply((Complex)k).ToReal(), a.ToReal());
		}

		/// <summary>
		/// Convert transfer function filter parameters to zero-pole-gain 
		/// form, assuming the transfer function has leading zeros removed
		/// </summary>
		/// <param name="b"></param>
		/// <param name="a"></param>
		/// <returns></returns>
		public static (Complex[] z, Complex[] p, double k) tf2zpk(double[] b, double[] a)
		{
			(b, a) = FilterHelper.Normalize(b, a);
			// After normalization a[0] is 1, and both divisions go through the same a[0].
			b = b.Select(num => num / a[0]).ToArray();
			a = a.Select(num => num / a[0]).ToArray();
			double k = b[0];
			// b is made monic so the roots come from a leading-1 polynomial and k carries the
			// scale. A zero b[0] would give NaN.
			b = b.Select(num => num / b[0]).ToArray();

			// FindRoots.Polynomial wants ascending powers, while b and a are in descending order,
			// hence the Reverse.
			var z = FindRoots.Polynomial(b.Reverse().ToArray());
			var p = FindRoots.Polynomial(a.Reverse().ToArray());

			return (z, p, k);
		}

		/// <summary>
		/// Internal function to sort complex numbers in the filter coefficients
		/// </summary>
		/// <param name="z">zeros of the transfer function.</param>
		/// <param name="p">poles of the transfer function.</param>
		/// <returns></returns>
		internal static double[,] zp2sos(Complex[] z, Complex[] p)
		{
			Complex[] pp1 = new Complex[p.Length];
			for (int i = 0; i < pp1.Length; i++)
			{
				// Poles are ranked by distance from the real point ±1 on their own side. The
				// nearest zero is matched to each, from the closest pole first.
				pp1[i] = Complex.Abs(p[i] - (Complex)Math.Sign(p[i].Real));
			}
			int[] ppIndices = pp1.Sort(SortDirection.Ascend, ComparisonMethod.Abs).Item2;
			pp1 = p.SubArray(ppIndices);

			Complex[] pp = z.ToArray();
			Complex[] zz = z.ToArray();
			for (int i = 0; i < z.Length; i++)
			{
				int index = ArrayUtility.Min(pp.Select(num => num - pp1[i]).ToArray().Abs()).Item2;
				zz[i] = pp[index];
				// A used zero is set to infinity so it cannot be picked again.
				pp[index] = Double.PositiveInfinity;
			}

			int first_dim1 = 1;
			int first_dim2 = z.Length - 1;
			// Row count is half the zero count. Pairs are written from the last row upward.
			double[,] ret = new double[(first_dim2 + 1) / 2, 6];

			for (int i = first_dim1; i <= first_dim2; i += 2)
			{
				var (b, a) = zpk2tf(zz.Take(i + 1).Skip(i - 1).ToArray(), pp1.Take(i + 1).Skip(i - 1).ToArray(), 1);
				ArrayUtility.ReplaceSubArray(b.Concat(a).ToArray(), ref ret, ret.GetLength(0) - (int)(Math.Ceiling(i / 2.0)), Direction.Row);
			}

			return ret;
		}

		/// <summary>
		/// Convert zero-pole-gain filter parameters to second-order sections form
		/// </summary>
		/// <param name="z">Zeros of the transfer function.</param>
		/// <param name="p">Poles of the transfer function.</param>
		/// <param name="k">Gain of the transfer function.</param>
		/// <param name="analog"> If `False`, assume that the transfer function is a digital filter. If `True`, assume an analog filter.</param>
		/// <returns></returns>
		public static (double[,] sos, double gain) zpk2sos(Complex[] z, Complex[] p, double k, bool analog = false)
		{
			if (z.Length == 0 && p.Length == 0)
			{
				if (!analog)
				{
					double[,] sos = new double[1, 6];
					sos[0, 0] = k;
					sos[0, 3] = 1;
					return (sos, k);
				}
				else
				{
					double[,] sos = new double[1, 6];
					sos[0, 2] = k;
					sos[0, 5] = 1;
					return (sos, k);
				}
			}

			// Padding with zeros at the origin makes the pole and zero counts equal, so each
			// section has matching orders.
			p = p.Concat(new Complex[Math.Max(z.Length - p.Length, 0)]).ToArray();
			z = z.Concat(new Complex[Math.Max(p.Length - z.Length, 0)]).ToArray();
			// Each section takes up to two poles. For example, 5 poles give 3 sections.
			int n_sections = (Math.Max(p.Length, z.Length) + 1) / 2;
			double[][] sosRet = new double[n_sections][];

			// An odd count gets one extra origin pole and zero, so pairing never leaves a single
			// root alone.
			if (p.Length % 2 == 1)
			{
				p = p.Concat(new Complex[1]).ToArray();
				z = z.Concat(new Complex[1]).ToArray();
			}

			// Complex roots come before real ones, so real roots are found at the end of the list.
			var (z1_c, z1_r) = z.SplitComplexReal();
			z = z1_c.Concat(z1_r).ToArray();

			var (p1_c, p1_r) = p.SplitComplexReal();
			p = p1_c.Concat(p1_r).ToArray();

			List<Complex> pList = p.ToList();
			List<Complex> zList = z.ToList();

			// Sections are filled from last to first. The pole nearest the unit circle goes to the
			// last section, so the last stage holds the highest Q.
			for(int i = n_sections-1; i > -1; i--)
			{
				int p1Idx = IndexWorst(pList.ToArray(), analog);
				Complex p1 = pList[p1Idx];
				pList.RemoveAt(p1Idx);

				if(p1.IsReal())
				{
					// A real pole with no other real pole left forms a first-order section with
					// its nearest real zero.
					if(pList.Select(num => Convert.ToInt32(num.IsReal())).Sum() == 0)
					{
						if(zList.Count > 0)
						{
							int z1Idx = NearestRealComplexIndex(zList.ToArray(), p1, "real");
							Complex z1 = zList[z1Idx];
							zList.RemoveAt(z1Idx);
							sosRet[i] = Single_zpksos(new Complex[] { z1 }, new Complex[] { p1 }, 1);
						}
						else
						{
							sosRet[i] = Single_zpksos(new Complex[] { }, new Complex[] { p1 }, 1);
						}
						continue;
					}
				}

				// With one spare zero, a lone real pole and a lone real zero must stay for their
				// own section. So this complex pole takes a complex zero.
				if (pList.Count + 1 == zList.Count && !p1.IsReal())
				{
					if (pList.Select(num => Convert.ToInt32(num.IsReal())).Sum() == 1)
					{
						if(zList.Select(num => Convert.ToInt32(num.IsReal())).Sum() == 1)
						{
							int z1Idx = NearestRealComplexIndex(zList.ToArray(), p1, "complex");
							Complex z1 = zList[z1Idx];
							zList.RemoveAt(z1Idx);
							sosRet[i] = Single_zpksos(new Complex[] { z1, Complex.Conjugate(z1) }, new Complex[] { p1, Complex.Conjugate(p1) }, 1);
							continue;
						}
					}
				}

				Complex p1b;
				if (p1.IsReal())
				{
					// A real pole is paired with the remaining real pole nearest the unit circle.
					// posp1 maps back from the filtered list to pList indices.
					int[] posp1 = pList.Select((num, index) => num.IsReal() ? index : -1).Where(index=> index!=-1).ToArray();
					int p1bIdx = posp1[IndexWorst(posp1.Select(num => pList[num]).ToArray(), analog)];
					p1b = pList[p1bIdx];
					pList.RemoveAt(p1bIdx);
				}
				else
				{
					// Only one of each conjugate pair is held in the list, since SplitComplexReal
					// keeps one per pair. The partner is rebuilt here.
					p1b = Complex.Conjugate(p1);
				}

				if (zList.Count > 0)
				{
					// A complex zero brings its conjugate. A real zero needs a second real zero to
					// fill the section.
					int z1Idx = NearestRealComplexIndex(zList.ToArray(), p1, "any");
					Complex z1 = zList[z1Idx];
					zList.RemoveAt(z1Idx);
					if (!z1.IsReal())
					{
						sosRet[i] = Single_zpksos(new Complex[] { z1, Complex.Conjugate(z1) }, new Complex[] { p1, p1b }, 1);
					}
					else
					{
						if(zList.Count > 0)
						{
							int z2Idx = NearestRealComplexIndex(zList.ToArray(), p1, "real");
							Complex z2 = zList[z2Idx];
							zList.RemoveAt(z2Idx);
							sosRet[i] = Single_zpksos(new Complex[] { z1, z2 }, new Complex[] { p1, p1b }, 1);
						}
						else
						{
							sosRet[i] = Single_zpksos(new Complex[] { z1 }, new Complex[] { p1, p1b }, 1);
						}
					}
				}
				else
				{
					sosRet[i] = Single_zpksos(new Complex[] {}, new Complex[] { p1, p1b }, 1);
				}
			}

			double[,] retSOS = new double[sosRet.Length, 6];
			for(int i=0;i < retSOS.GetLength(0); i++)
			{
				for(int j= 0; j<retSOS.GetLength(1); j++)
				{
					retSOS[i, j] = sosRet[i][j];
				}
			}
			// The overall gain is returned apart and not folded into the sections. SOSDesign
			// multiplies it into the first section.
			return (retSOS, k);
		}

		/// <summary>
		/// zpk filter representation to sos filter representation
		/// </summary>
		/// <param name="sos"></param>
		/// <returns></returns>
		public static (Complex[] z, Complex[] p, double k) sos2zpk(double[,] sos)
		{
			int nSections = sos.GetLength(0);
			// Each section gives two roots. A first-order section leaves its unused slots as
			// default zeros.
			Complex[] z_RET = new Complex[nSections * 2], p_RET = new Complex[nSections * 2];
			double k_RET = 1;

			double[] b = new double[3];
			double[] a = new double[sos.GetLength(1) - 3];

			for(int i = 0; i < nSections; i++)
			{
				for(int idx = 0; idx < 3; idx++)
				{
					b[idx] = sos[i, idx];
				}
				for (int idx = 3; idx < a.Length + 3; idx ++)
				{
					a[idx-3] = sos[i, idx];
				}
				var (z, p, k) = tf2zpk(b, a);

				// tf2zpk normalizes the section first. A section with a leading zero coefficient
				// may give fewer roots than two.
				Array.Copy(z, 0, z_RET, 2 * i, z.Length);
				Array.Copy(p, 0, p_RET, 2 * i, p.Length);
				k_RET *= k;
			}

			return (z_RET, p_RET, k_RET);
		}

		/// <summary>
		/// transfer function to zero-pole-gain filter representation
		/// </summary>
		/// <param name="b">The numerator polynomial</param>
		/// <param name="a">The denominator polynomial</param>
		/// <returns></returns>
		public static (double[,] sos, double gain) tf2sos(double[] b, double[] a)
		{
			var (bb, ba) = FilterHelper.Eqtflength(b, a);
			var (z, p, k) = tf2zpk(bb, ba);

			return zpk2sos(z, p, k, false);
		}

		/// <summary>
		/// zero-pole-gain filter representation to transfer function
		/// </summary>
		/// <param name="sos"></param>
		/// <returns></returns>
		public static (double[] b, double[] a) sos2tf(double[,] sos)
		{
			int nsec = sos.GetLength(0);
			Polynomial a = new Polynomial(1.0);
			Polynomial b = new Polynomial(1.0);
			double[] btemp = new double[3];
			double[] atemp = new double[sos.GetLength(1) - btemp.Length];
			
			for(int n = 0; n < nsec; n++)
			{
				for(int i=0;i < 3; i++)
				{
					btemp[i] = sos[n, i];
				}
				for(int i = 3; i < atemp.Length + 3; i++)
				{
					atemp[i - 3] = sos[n, i];
				}
				b = Polynomial.Multiply(b, new Polynomial(btemp));
				a = Polynomial.Multiply(a, new Polynomial(atemp));
			}

			return (b.Coefficients, a.Coefficients);
		}

		/// <summary>
		/// Find the nearest complex number element from the Complex array to the target.
		/// </summary>
		/// <param name="from">The Complex array.</param>
		/// <param name="to">The target.</param>
		/// <returns></returns>
		internal static int NearestRealComplexIndex(Complex[] from, Complex to, string valueType)
		{
			int[] tempIndices = from.Select(num => Complex.Abs(num - to)).ToArray().Sort(SortDirection.Ascend).Item2;

			if (valueType == "any")
			{
				return tempIndices[0];
			}

			List<int> matches = tempIndices.Select(num => Convert.ToInt32(from[num].IsReal())).ToList();

			if (valueType == "complex")
			{
				matches = matches.Select(num => 1 - num).ToList();
			}

			// For "real" and "complex" this returns the nearest root of that kind. When none
			// exists, FindIndex gives −1 and indexing throws.
			return tempIndices[matches.FindIndex(num => num != 0)];
		}

		/// <summary>
		/// single zero-pole to sos conversion, return sos as double[6]
		/// </summary>
		/// <param name="z">zeros of the transfer function.</param>
		/// <param name="p">poles of the transfer function.</param>
		/// <param name="k">gain of the transfer function.</param>
		/// <returns></returns>
		internal static double[] Single_zpksos(Complex[] z, Complex[] p, double k)
		{
			double[] sos = new double[6];
			var (b, a) = zpk2tf(z, p, k);
			// Coefficients are right-aligned, so a first-order section becomes [0, b0, b1] and
			// keeps the z⁻¹ powers in place.
			Array.Copy(b, 0, sos, 3 - b.Length, b.Length);
			Array.Copy(a, 0, sos, 6 - a.Length, a.Length);
			return sos;
		}

		/// <summary>
		/// The internal function returns the index corresponding to the complex root that is farthest from the unit circle
		/// </summary>
		/// <param name="p">The complex root list</param>
		/// <param name="analog">Equivalent to the `analog` variable of the function where this internal function lives</param>
		/// <returns></returns>
		internal static int IndexWorst(Complex[] p, bool analog)
		{
			int index;
			if (!analog)
			{
				// Digital: the root with the least distance from the unit circle. Analog: the
				// least distance from the imaginary axis, which is the least damped.
				index = ArrayUtility.Min(p.Select(num => Math.Abs(1.0 - Complex.Abs(num))).ToArray()).Item2;
			}
			else
			{
				index = ArrayUtility.Min(p.Select(num => Math.Abs(num.Real)).ToArray()).Item2;
			}
			return index;
		}

		/// <summary>
		/// Transform a lowpass filter prototype to a different frequency
		/// </summary>
		/// <param name="b"></param>
		/// <param name="a"></param>
		/// <param name="wo"></param>
		/// <returns></returns>
		public static (double[] b, double[] a) Lp2Lp(double[] b, double[] a, double wo)
		{
			int ad = a.Length;
			int bd = b.Length;
			// power[i] = wo^(max−1−i), the scaling for the i-th descending coefficient under s →
			// s/wo.
			double[] power = Enumerable.Range(0, Math.Max(ad, bd)).Reverse().Select(num => Math.Pow(wo, num)).ToArray();

			int nd1 = Math.Max(bd - ad, 0);
			int nd2 = Math.Max(ad - bd, 0);

			double[] newB = new double[b.Length];
			for (int i = 0; i < newB.Length; i++)
			{
				newB[i] = b[i] * power[nd1] / power[i + nd2];
			}

			double[] newA = new double[a.Length];
			for (int i = 0; i < newA.Length; i++)
			{
				newA[i] = a[i] * power[nd1] / power[i + nd1];
			}
			return FilterHelper.Normalize(newB, newA);
		}

		/// <summary>
		/// Transform a lowpass filter prototype to a different frequency.
		/// </summary>
		/// <param name="z"></param>
		/// <param name="p"></param>
		/// <param name="k"></param>
		/// <param name="wo"></param>
		/// <returns></returns>
		public static (Complex[] z, Complex[] p, double k) Lp2Lp(Complex[] z, Complex[] p, double k, double wo)
		{
			int degree = p.Length - z.Length;
			if (degree < 0)
			{
				throw new Exception("Improper transfer function, must have at least as many poles as zeros");
			}

			var zRet = z.Select(num => num * (Complex)wo).ToArray();
			var pRet = p.Select(num => num * (Complex)wo).ToArray();
			// Scaling each root by wo changes the leading coefficient by wo^(poles−zeros), so k is
			// corrected.
			double kRet = k * Math.Pow(wo, degree);

			return (zRet, pRet, kRet);
		}

		/// <summary>
		/// Transform a lowpass filter prototype to a highpass filter.
		/// </summary>
		/// <param name="b"></param>
		/// <param name="a"></param>
		/// <param name="wo"></param>
		/// <returns></returns>
		public static (double[] b, double[] a) Lp2Hp(double[] b, double[] a, double wo)
		{
			int ad = a.Length;
			int bd = b.Length;
			double[] power;

			if (wo != 1)
			{
				// LinearRange with these bounds is expected to give the same number of entries as
				// Math.Max(ad, bd), matching the Repeat branch.
				power = MathNet.Numerics.Generate.LinearRange(0, Math.Max(ad, bd)).Select(num => Math.Pow(wo, num)).ToArray();
			}
			else
			{
				power = MathNet.Numerics.Generate.Repeat(Math.Max(ad, bd), 1.0);
			}

			double[] newB, newA;
			if (ad >= bd)
			{
				// Reversing the coefficients applies s → wo/s. The shorter polynomial is padded to
				// the same length.
				newA = a.Reverse().Zip(power, (x, y) => x * y).ToArray();
				newB = new double[ad];

				for (int i = 0; i < bd; i++)
				{
					newB[i] = b[bd - i - 1] * power[i];
				}
			}
			else
			{
				newB = b.Reverse().Zip(power, (x, y) => x * y).ToArray();
				newA = new double[bd];
				for (int i = 0; i < ad; i++)
				{
					newA[i] = a[ad - i - 1] * power[i];
				}
			}

			return FilterHelper.Normalize(newB, newA);
		}

		/// <summary>
		/// Transform a lowpass filter prototype to a highpass filter.
		/// </summary>
		/// <param name="z"></param>
		/// <param name="p"></param>
		/// <param name="k"></param>
		/// <param name="wo"></param>
		/// <returns></returns>
		public static (Complex[] z, Complex[] p, double k) Lp2Hp(Complex[] z, Complex[] p, double k, double wo)
		{
			int degree = p.Length - z.Length;
			if (degree < 0)
			{
				throw new Exception("Improper transfer function, must have at least as many poles as zeros");
			}

			// A zero at s=0 would divide by zero and give an infinite root.
			var zRet = z.Select(num => (Complex)wo / num).ToArray();
			var pRet = p.Select(num => (Complex)wo / num).ToArray();
			var zd = new Complex[degree];

			// Zeros at infinity become zeros at the origin under s → wo/s.
			var zRetConcat = zRet.Concat(zd).ToArray();
			// k·∏(−z)/∏(−p) keeps the gain at infinity equal to the prototype's DC gain.
			double kRet = (k * z.Select(num => -num).ToArray().Product() / p.Select(num => -num).ToArray().Product()).Real;

			return (zRetConcat, pRet, kRet);
		}

		/// <summary>
		/// Transform a lowpass filter prototype to a bandpass filter.
		/// </summary>
		/// <param name="b"></param>
		/// <param name="a"></param>
		/// <param name="wo"></param>
		/// <param name="bw"></param>
		/// <returns></returns>
		public static (double[] b, double[] a) Lp2Bp(double[] b, double[] a, double wo, double bw)
		{
			int ad = a.Length - 1;
			int bd = b.Length - 1;
			int nd = Math.Max(bd, ad);
			int pwo = bd + nd;
			int pwd = ad + nd;
			double[] tempB = new double[pwo + 1];
			double[] tempA = new double[pwd + 1];
			double wo2 = wo * wo;

			for (int i = 0; i < tempB.Length; i++)
			{
				double num = 0;
				for (int k = 0; k < bd + 1; k++)
				{
					for (int j = 0; j < k + 1; j++)
					{
						// This collects the power of s from b_k·(s²+wo²)^(k−j... expanded)/bw^k.
						// The result is stored in reverse to get descending order.
						if (nd - k + 2 * j == i)
						{
							num += Combinatorics.Combinations(k, j) * b[bd - k] * Math.Pow(wo2, k - j) / Math.Pow(bw, k);
						}
					}
				}
				tempB[pwo - i] = num;
			}

			for (int i = 0; i < tempA.Length; i++)
			{
				double num = 0;
				for (int k = 0; k < ad + 1; k++)
				{
					for (int j = 0; j < k + 1; j++)
					{
						if (nd - k + 2 * j == i)
						{
							num += Combinatorics.Combinations(k, j) * a[ad - k] * Math.Pow(wo2, k - j) / Math.Pow(bw, k);
						}
					}
				}
				tempA[pwd - i] = num;
			}

			return FilterHelper.Normalize(tempB, tempA);
		}

		/// <summary>
		/// Transform a lowpass filter prototype to a bandpass filter.
		/// </summary>
		/// <param name="z"></param>
		/// <param name="p"></param>
		/// <param name="k"></param>
		/// <param name="wo"></param>
		/// <param name="bw"></param>
		/// <returns></returns>
		public static (Complex[] z, Complex[] p, double k) Lp2Bp(Complex[] z, Complex[] p, double k, double wo, double bw)
		{
			int degree = p.Length - z.Length;
			if (degree < 0)
			{
				throw new Exception("Improper transfer function, must have at least as many poles as zeros");
			}

			// Each root r maps to r·bw/2 ± √((r·bw/2)² − wo²), giving two band roots per prototype
			// root.
			var z_lp = z.Select(num => num * (Complex)bw / 2).ToArray();
			var p_lp = p.Select(num => num * (Complex)bw / 2).ToArray();

			var z_lpbp = z_lp.Select(num => num + Complex.Sqrt(num * num - (Complex)(wo * wo))).ToArray();
			var z_lmbp = z_lp.Select(num => num - Complex.Sqrt(num * num - (Complex)(wo * wo))).ToArray();
			Complex[] zBP = z_lpbp.Concat(z_lmbp).ToArray();

			var p_lpbp = p_lp.Select(num => num + Complex.Sqrt(num * num - (Complex)(wo * wo))).ToArray();
			var p_lmbp = p_lp.Select(num => num - Complex.Sqrt(num * num - (Complex)(wo * wo))).ToArray();
			Complex[] pBP = p_lpbp.Concat(p_lmbp).ToArray();

			// Each excess prototype pole adds one zero at the origin, so the zero count becomes
			// 2·zeros + degree.
			Complex[] zRet = zBP.Concat(new Complex[degree]).ToArray();

			// The gain scales by bw^degree, the leading-coefficient change of s → (s²+wo²)/(bw·s).
			double kRet = k * Math.Pow(bw, degree);

			return (zRet, pBP, kRet);
		}

		/// <summary>
		/// Transform a lowpass filter prototype to a bandstop filter.
		/// </summary>
		/// <param name="b"></param>
		/// <param name="a"></param>
		/// <param name="wo"></param>
		/// <param name="bw"></param>
		/// <returns></returns>
		public static (double[] b, double[] a) Lp2Bs(double[] b, double[] a, double wo, double bw)
		{
			int ad = a.Length - 1;
			int bd = b.Length - 1;
			int nd = Math.Max(bd, ad);
			int pwo = nd + nd;
			int pwd = nd + nd;
			double[] tempB = new double[pwo + 1];
			double[] tempA = new double[pwd + 1];
			double wo2 = wo * wo;

			for (int i = 0; i < tempB.Length; i++)
			{
				double num = 0;
				for (int k = 0; k < bd + 1; k++)
				{
					for (int j = 0; j < nd - k + 1; j++)
					{
						if (k + 2 * j == i)
						{
							// For bandstop the substitution is s → bw·s/(s²+wo²). The whole
							// polynomial is multiplied through by (s²+wo²)^nd.
							num += Combinatorics.Combinations(nd - k, j) * b[bd - k] * Math.Pow(wo2, nd - k - j) * Math.Pow(bw, k);
						}
					}
				}
				tempB[pwo - i] = num;
			}

			for (int i = 0; i < tempA.Length; i++)
			{
				double num = 0;
				for (int k = 0; k < ad + 1; k++)
				{
					for (int j = 0; j < nd - k + 1; j++)
					{
						if (k + 2 * j == i)
						{
							num += Combinatorics.Combinations(nd - k, j) * a[ad - k] * Math.Pow(wo2, nd - k - j) * Math.Pow(bw, k);
						}
					}
				}
				tempA[pwd - i] = num;
			}

			return FilterHelper.Normalize(tempB, tempA);
		}

		/// <summary>
		/// Transform a lowpass filter prototype to a bandstop filter.
		/// </summary>
		/// <param name="z"></param>
		/// <param name="p"></param>
		/// <param name="k"></param>
		/// <param name="wo"></param>
		/// <param name="bw"></param>
		/// <returns></returns>
		public static (Complex[] z, Complex[] p, double k) Lp2Bs(Complex[] z, Complex[] p, double k, double wo, double bw)
		{
			int degree = p.Length - z.Length;
			if (degree < 0)
			{
				throw new Exception("Improper transfer function, must have at least as many poles as zeros");
			}

			// This is the inverse mapping r → bw/(2r). Zeros at infinity become ±j·wo, the notch
			// frequency.
			var z_lp = z.Select(num => (Complex)bw / (2 * num)).ToArray();
			var p_lp = p.Select(num => (Complex)bw / (2 * num)).ToArray();

			var z_lpbp = z_lp.Select(num => num + Complex.Sqrt(num * num - (Complex)(wo * wo))).ToArray();
			var z_lmbp = z_lp.Select(num => num - Complex.Sqrt(num * num - (Complex)(wo * wo))).ToArray();
			Complex[] zBS = z_lpbp.Concat(z_lmbp).ToArray();

			var p_lpbp = p_lp.Select(num => num + Complex.Sqrt(num * num - (Complex)(wo * wo))).ToArray();
			var p_lmbp = p_lp.Select(num => num - Complex.Sqrt(num * num - (Complex)(wo * wo))).ToArray();
			Complex[] pBS = p_lpbp.Concat(p_lmbp).ToArray();

			// Each excess pole adds a zero pair at ±j·wo, so the stopband center is fully
			// rejected.
			Complex[] zRet = zBS.Concat(Enumerable.Repeat(new Complex(0, wo), degree)).Concat(Enumerable.Repeat(new Complex(0, -wo), degree)).ToArray();

			double kRet = (k * z.Select(num => -num).ToArray().Product() / p.Select(num => -num).ToArray().Product()).Real;
			return (zRet, pBS, kRet);
		}

		/// <summary>
		/// Transforms a lowpass filter prototype to a bandpass/bandstop filter.
		/// </summary>
		/// <param name="z">zeros of the transfer function.</param>
		/// <param name="p">poles of the transfer function.</param>
		/// <param name="k">gain of the transfer function.</param>
		/// <param name="wn">3dB cut-off frequency $omega_3db$</param>
		/// <param name="bandType"></param>
		/// <returns></returns>
		internal static (Complex[] z, Complex[] p, double k) TransformLp(Complex[] z, Complex[] p, double k, double[] wn, IIRBandType bandType)
		{
			double sampleRate = 2.0d;
			// This is the same prewarp as in ZeroPoleGain. It uses the fixed sampleRate of 2 that
			// Bilinear below receives.
			double[] preWarpFreq = wn.Select(num => 2 * sampleRate * Math.Tan(Math.PI * num / sampleRate)).ToArray();

			if (bandType == IIRBandType.Lowpass || bandType == IIRBandType.Highpass)
			{
				if (wn.Length != 1)
				{
					throw new Exception("低通和高通滤波器仅有一个截止频率");
				}
				if (bandType == IIRBandType.Lowpass)
				{
					(z, p, k) = Lp2Lp(z, p, k, preWarpFreq[0]);
				}
				else
				{
					(z, p, k) = Lp2Hp(z, p, k, preWarpFreq[0]);
				}
			}
			else
			{
				if (wn.Length != 2)
				{
					throw new Exception("带通和带阻滤波器需要两个截止频率");
				}
				if (preWarpFreq[1] <= preWarpFreq[0])
				{
					throw new Exception("截止频率需要单调递增");
				}
				// The band edges are used as bandwidth and geometric center, as the lp2bp and
				// lp2bs transforms require.
				double bandWidth = preWarpFreq[1] - preWarpFreq[0];
				double centerFrequency = Math.Sqrt(preWarpFreq[0] * preWarpFreq[1]);

				if (bandType == IIRBandType.Bandpass)
				{
					(z, p, k) = Lp2Bp(z, p, k, centerFrequency, bandWidth);
				}
				else
				{
					(z, p, k) = Lp2Bs(z, p, k, centerFrequency, bandWidth);
				}
			}

			return Bilinear(z, p, k, sampleRate);
		}

		/// <summary>
		/// Butter filter unique poloes and gain solver
		/// </summary>
		/// <param name="n">The order of the filter.</param>
		/// <returns></returns>
		public static (Complex[] z, Complex[] p, double k) Buttap(int n)
		{
			var z = new Complex[0];
			var p = new Complex[n];

			for (int i = 0; i < n; i++)
			{
				// The poles lie evenly on the left half of the unit circle, at angle
				// π(2i+n+1)/(2n).
				p[i] = Complex.Exp(Complex.ImaginaryOne * Math.PI * (2 * (i + 1) + n - 1) / (2 * n));
			}
			if ((n & 1) == 1)
			{
				int index = (n + 1) / 2;
				// The middle pole of an odd order is set to exactly −1, so rounding cannot leave
				// an imaginary part.
				p[index - 1] = -1;
			}

			return (z, p, 1);
		}

		/// <summary>
		/// Chebyshev I type filter unique poloes and gain solver
		/// </summary>
		/// <param name="n">The order of the filter.</param>
		/// <param name="rp">The maximum allowable peak-to-peak ripple in the passband.</param>
		/// <returns></returns>
		public static (Complex[] z, Complex[] p, double k) Cheb1ap(int n, double rp)
		{
			var z = new Complex[0];
			// eps is the ripple factor. For example, rp = 1 dB gives √(10^0.1−1), about 0.509.
			double eps = Math.Sqrt(Math.Pow(10, 0.1 * rp) - 1.0);
			double mu = 1.0 / n * MathNet.Numerics.Trig.Asinh(1 / eps);

			// The poles are −sinh(mu + jθ) for θ = π(−n+1 … n−1 step 2)/(2n).
			var p = (from num in MathUtlity.GenerateHalfOpen(-n + 1, n, 2.0).Select(num => Math.PI * num / (2 * n)).ToArray() select -MathNet.Numerics.Trig.Sinh(new Complex(mu, num))).ToArray();

			double k = (p.Select(num => -num).ToArray().Product()).Real;
			if(n %2 == 0)
			{
				// Even orders have ripple at DC, so the DC gain is set to the bottom of the ripple
				// band, 1/√(1+eps²).
				k /= Math.Sqrt(1 + eps * eps);
			}

			return (z, p, k);
		}

		/// <summary>
		/// Chebyshev II type filter unique poloes and gain solver
		/// </summary>
		/// <param name="n">The order of the filter.</param>
		/// <param name="rs">The minimum attenuation required in the stopband.</param>
		/// <returns></returns>
		public static (Complex[] z, Complex[] p, double k) Cheb2ap(int n, double rs)
		{
			double de = 1.0 / Math.Sqrt(Math.Pow(10, 0.1 * rs) - 1.0);
			double mu = MathNet.Numerics.Trig.Asinh(1 / de)/n;
			double[] iceven;
			if (n%2==1)
			{
				// For odd order the middle index 0 is skipped, since sin(0) would put a zero at
				// infinity.
				iceven = MathUtlity.GenerateHalfOpen(-n + 1, 0, 2.0).Concat(MathUtlity.GenerateHalfOpen(2, n, 2.0)).ToArray();
			}
			else
			{
				iceven = MathUtlity.GenerateHalfOpen(-n + 1, n, 2.0);
			}
			var z = iceven.Select(num => Complex.Conjugate(-Complex.ImaginaryOne / Math.Sin(num * Math.PI / (2.0 * n)))).ToArray();
			var p = MathUtlity.GenerateHalfOpen(-n + 1, n, 2.0).Select(num => -Complex.Exp(Complex.ImaginaryOne * Math.PI * num / (2 * n))).ToArray();

			// This maps the Butterworth circle onto the Chebyshev ellipse. The inversion then
			// gives the type II poles.
			p = p.Select(num => MathNet.Numerics.Trig.Sinh(mu) * num.Real + Complex.ImaginaryOne * Math.Cosh(mu) * num.Imaginary).ToArray();
			p = p.Select(num => 1.0 / num).ToArray();

			Complex m = p.Select(num => -num).ToArray().Product().Real;
			Complex m2 = z.Select(num => -num).ToArray().Product().Real;
			// This sets unity gain at DC: ∏(−p)/∏(−z).
			double k = (m / m2).Real;
			return (z, p, k);
		}

		public static (Complex[] z, Complex[] p, double k) Ellipap(int n, double rp, double rs)
		{
			Complex[] z, p;
			double k;

			if (n == 1)
			{
				// The first-order elliptic design reduces to one real pole at −1/√(10^(rp/10)−1),
				// with gain matched at DC.
				double snew = -Math.Sqrt(1.0 / (Math.Exp(Math.Log(10) * 0.1 * rp) - 1.0));
				p = new Complex[] { new Complex(snew, 0) };
				k = -snew;
				z = new Complex[0];
				return (z, p, k);
			}

			double epsSquared = Math.Exp(Math.Log(10) * 0.1 * rp) - 1;
			double epsilon = Math.Sqrt(epsSquared);
			// amin is the discrimination factor (10^(rp/10)−1)/(10^(rs/10)−1). It is 0 only when
			// rs is infinite.
			double amin = epsSquared / (Math.Exp(Math.Log(10) * 0.1 * rs) - 1);
			if (amin == 0)
			{
				throw new Exception("无法实现指定纹波的椭圆滤波器");
			}
			double[] k1k2 = new double[] { MathUtlity.EllipticIntegral(amin), MathUtlity.EllipticIntegral(1.0 - amin) };

			double m = MathUtlity.EllipticDegree(n, amin);
			
			double ellipticK = MathUtlity.EllipticIntegral(m);
			// j lists the odd indices for odd n and the even ones for even n, one per conjugate
			// pair or real pole.
			double[] j = MathUtlity.GenerateHalfOpen(1 - n % 2, n, 2.0);
			
			double[] sn = new double[j.Length];
			double[] cn = new double[j.Length];
			double[] dn = new double[j.Length];

			for (int i = 0; i < j.Length; i++)
			{
				(sn[i], cn[i], dn[i]) = MathUtlity.EllipticJacobian((j[i] * ellipticK) / n, m);
			}

			// Zeros come only from sn ≠ 0. For odd n the j = 0 entry gives no finite zero.
			var z_first = sn.Where(num => Math.Abs(num) > double.Epsilon).ToArray().Select(num => new Complex(0, 1.0 / (Math.Sqrt(m) * num)));
			var z_second = z_first.Select(num => Complex.Conjugate(num));
			z = z_first.Concat(z_second).ToArray();

			var w0 = MathUtlity.InverseEllipticJacobian(Complex.ImaginaryOne / epsilon, amin);
			var (sn0, cn0, dn0) = MathUtlity.EllipticJacobian((ellipticK * w0) / (n * k1k2[0]), 1.0 - m);

			p = new Complex[j.Length];
			for (int i = 0; i < p.Length; i++)
			{
				p[i] = new Complex(cn[i] * dn[i] * sn0 * cn0, sn[i] * dn0);
				// A real pole has imaginary part near zero and is not added again as its
				// conjugate.
				p[i] = Complex.Divide(-p[i], 1.0 - Math.Pow(dn[i] * sn0, 2));
			}

			if (n % 2 != 0)
			{
				Complex[] temp_p = p.Select(num => Complex.Conjugate(num)).ToArray();
				Complex[] real_temp_p = p.Zip(temp_p, (a, b) => a * b).ToArray();

				// The threshold scales double.Epsilon by the pole magnitudes, so only truly
				// complex poles get a conjugate.
				temp_p = p.Where(num => Math.Abs(num.Imaginary) > double.Epsilon * Math.Sqrt(real_temp_p.Sum().Real)).ToArray();
				temp_p = temp_p.Select(num => Complex.Conjugate(num)).ToArray();
				p = p.Concat(temp_p).ToArray();
			}
			else
			{
				Complex[] temp_p = p.Select(num => Complex.Conjugate(num)).ToArray();
				p = p.Concat(temp_p).ToArray();
			}

			Complex numerator = p.Select(num => -num).ToArray().Product();
			Complex denominator = z.Select(num => -num).ToArray().Product();
			k = (numerator / denominator).Real;

			if (n % 2 == 0)
			{
				// Even orders start at the ripple minimum, so the DC gain is scaled by 1/√(1+ε²).
				k /= Math.Sqrt(1 + epsSquared);
			}

			return (z, p, k);
		}

		/// <summary>
		/// Bessel filter unique poloes and gain solver
		/// </summary>
		/// <param name="n">The order of the filter.</param>
		/// <returns></returns>
		public static (Complex[] z, Complex[] p, double k) Besselap(int n)
		{
			var z = new Complex[0];

			// Order zero returns a constant gain of 1 with no roots.
			if (n == 0)
			{
				return (z, new Complex[0], 1.0);
			}

			var p = MathUtlity.BesselKZeros(n).Select(num => 1.0 / num).ToArray();

			double a_last = MathNet.Numerics.SpecialFunctions.FallingFactorial(2 * n, n) / Math.Pow(2, n);
			// The poles are scaled by a_last^(−1/n), so the product of poles matches the
			// normalized Bessel polynomial.
			p = p.Select(num => num * Complex.Pow(10, -Complex.Log10(a_last) / n)).ToArray();

			return (z, p, 1);
		}

		/// <summary>
		/// To design an Nth order IIR filter and to return the filter order needed.
		/// </summary>
		/// <param name="wp">The passband corner frequency or frequencies. For lowpass and highpass filters, Wp is a scalar; for bandpass and bandstop filters, Wp is a two-element vector.</param>
		/// <param name="ws">The stopband corner frequency or frequencies. For lowpass and highpass filters, Ws is a scalar; for bandpass and bandstop filters, Ws is a two-element vector.</param>
		/// <param name="gpass">The maximum ripple in the passband.</param>
		/// <param name="gstop">The minimum attenuation in the stopband.</param>
		/// <param name="designMethod">The type of IIR filter.</param>
		/// <param name="sampleRate">The sample rate.</param>
		public static (int order, double[] wn) OrderEstimation(double[] wp, double[] ws, double gpass, double gstop, IIRDesignMethod designMethod, double sampleRate = 2.0d)
		{
			if(designMethod == IIRDesignMethod.Bessel)
			{
				throw new Exception("此方法不支持贝塞尔滤波器");
			}
			bool analog = false;
			(wp, ws) = FilterParamCheck(wp, ws, gpass, gstop, analog, sampleRate);

			// The filter types are numbered 1 lowpass, 2 highpass, 3 bandstop, 4 bandpass. This
			// numbering differs from IIRBandType, and the filterFreq and wnRet branches below
			// depend on it.
			int filterType = 2 * (wp.Length - 1);
			if (designMethod == IIRDesignMethod.Butterworth || designMethod == IIRDesignMethod.Elliptic)
			{
				filterType += 1;
				if (wp[0] >= ws[0])
				{
					filterType += 1;
				}
			}
			else if (designMethod == IIRDesignMethod.ChebyshevI || designMethod == IIRDesignMethod.ChebyshevII)
			{
				// Chebyshev types are counted the same way as Butterworth and elliptic: 1 or 2 for
				// one band edge, 3 or 4 for two.
				if (wp[0] < ws[0])
				{
					filterType += 1;
				}
				else
				{
					filterType += 2;
				}
			}

			double[] preWarpWp, preWarpWs;
			if (!analog)
			{
				preWarpWp = wp.Select(num => Math.Tan(Math.PI * num / 2.0)).ToArray();
				preWarpWs = ws.Select(num => Math.Tan(Math.PI * num / 2.0)).ToArray();
			}
			else
			{
				preWarpWp = wp;
				preWarpWs = ws;
			}

			double[] filterFreq = new double[preWarpWp.Length];
			if (filterType == 1)
			{
				filterFreq = preWarpWs.Divide(preWarpWp);
			}
			else if (filterType == 2)
			{
				filterFreq = preWarpWp.Divide(preWarpWs);
			}
			else if (filterType == 3)
			{
				for (int i = 0; i < filterFreq.Length; i++)
				{
					// This is the bandstop mapping of each stopband edge to the lowpass prototype
					// frequency. The smallest magnitude found below sets the order.
					filterFreq[i] = preWarpWs[i] * (preWarpWp[0] - preWarpWp[1]) / (preWarpWs[i] * preWarpWs[i] - preWarpWp[0] * preWarpWp[1]);
				}
			}
			else
			{
				for (int i = 0; i < filterFreq.Length; i++)
				{
					// This is the bandpass mapping, the reciprocal form of the bandstop mapping
					// above.
					filterFreq[i] = (preWarpWs[i] * preWarpWs[i] - preWarpWp[0] * preWarpWp[1]) / (preWarpWs[i] * (preWarpWp[0] - preWarpWp[1]));
				}
			}

			// The most demanding stopband edge is the one that maps closest to the prototype
			// passband edge of 1.
			double atten = Math.Abs(filterFreq[0]);
			for (int i = 0; i < filterFreq.Length; i++)
			{
				if (Math.Abs(filterFreq[i]) < atten)
				{
					atten = Math.Abs(filterFreq[i]);
				}
			}

			double gstop1 = Math.Pow(10, 0.1 * gstop);
			double gpass1 = Math.Pow(10, 0.1 * gpass);

			int order = 0;
			double[] wnRet = new double[preWarpWp.Length];

			if (designMethod == IIRDesignMethod.Butterworth)
			{
				// The order is the smallest integer meeting both specs. For example, gpass 3 dB,
				// gstop 40 dB and atten 2 give log10(9999/0.995)/(2*0.301), about 6.64, so the
				// order is 7.
				order = (int)Math.Ceiling(Math.Log10((gstop1 - 1) / (gpass1 - 1)) / (2 * Math.Log10(atten)));
				// This is the natural-frequency scale that places exactly gstop of attenuation at
				// the stopband edge for the rounded-up order.
				double k = atten / Math.Pow(gstop1 - 1, (1.0 / (2 * order)));

				if (filterType == 1)
				{
					wnRet = preWarpWp.Multiply(k);
				}
				else if (filterType == 2)
				{
					wnRet = preWarpWp.Divide(k);
				}
				else if (filterType == 3)
				{
					double temp = Math.Pow(preWarpWp[1] - preWarpWp[0], 2) + 4 * k * k * preWarpWp[0] * preWarpWp[1];
					wnRet[0] = Math.Abs((preWarpWp[1] - preWarpWp[0] + Math.Sqrt(temp)) / (2.0 * k));
					wnRet[1] = Math.Abs((preWarpWp[1] - preWarpWp[0] - Math.Sqrt(temp)) / (2.0 * k));
					wnRet = wnRet.OrderBy(num => num).ToArray();
				}
				else
				{
					double[] k3 = new double[] { -k, k };
					for (int i = 0; i < wnRet.Length; i++)
					{
						wnRet[i] = Math.Abs(-k3[i] * (preWarpWp[1] - preWarpWp[0]) / 2.0 + Math.Sqrt(k3[i] * k3[i] / 4.0 * Math.Pow(preWarpWp[1] - preWarpWp[0], 2) + preWarpWp[0] * preWarpWp[1]));
					}
					wnRet = wnRet.OrderBy(num => num).ToArray();
				}
			}
			else if (designMethod == IIRDesignMethod.ChebyshevI)
			{
				order = (int)Math.Ceiling(MathNet.Numerics.Trig.Acosh(Math.Sqrt((gstop1 - 1) / (gpass1 - 1))) / MathNet.Numerics.Trig.Acosh(atten));
				wnRet = preWarpWp;
			}
			else if (designMethod == IIRDesignMethod.ChebyshevII)
			{
				order = (int)Math.Ceiling(MathNet.Numerics.Trig.Acosh(Math.Sqrt((gstop1 - 1) / (gpass1 - 1))) / MathNet.Numerics.Trig.Acosh(atten));
				// The stopband edge of Chebyshev II is scaled so that the rounded-up order still
				// meets the attenuation exactly.
				double temp = MathNet.Numerics.Trig.Cosh((1.0 / order) * MathNet.Numerics.Trig.Acosh(Math.Sqrt((gstop1 - 1) / (gpass1 - 1))));
				temp = 1.0 / temp;
				if (filterType == 1)
				{
					wnRet = preWarpWp.Divide(temp);
				}
				else if (filterType == 2)
				{
					wnRet = preWarpWp.Multiply(temp);
				}
				else if (filterType == 3)
				{
					wnRet[0] = (temp / 2.0) * (preWarpWp[0] - preWarpWp[1]) + Math.Sqrt(temp * temp * Math.Pow(preWarpWp[1] - preWarpWp[0], 2) / 4.0 + preWarpWp[1] * preWarpWp[0]);
					wnRet[1] = (preWarpWp[1] * preWarpWp[0]) / wnRet[0];
				}
				else
				{
					wnRet[0] = (1.0 / (2 * temp)) * (preWarpWp[0] - preWarpWp[1]) + Math.Sqrt(Math.Pow(preWarpWp[1] - preWarpWp[0], 2) / (4 * temp * temp) + preWarpWp[1] * preWarpWp[0]);
					wnRet[1] = (preWarpWp[0] * preWarpWp[1]) / wnRet[0];
				}
			}
			else if (designMethod == IIRDesignMethod.Elliptic)
			{
				double discri = (Math.Exp(Math.Log(10) * 0.1 * gpass) - 1) / (Math.Exp(Math.Log(10) * 0.1 * gstop) - 1);
				double ratMinEps2 = 1.0 / atten;
				double[] k1k2_stop = new double[] { MathUtlity.EllipticIntegral(ratMinEps2 * ratMinEps2), MathUtlity.EllipticIntegral(1.0 - ratMinEps2 * ratMinEps2) };
				double[] k1k2_nopass = new double[] { MathUtlity.EllipticIntegral(discri), MathUtlity.EllipticIntegral(1.0 - discri) };
				// The elliptic order is the ratio of complete elliptic integrals,
				// K(1/atten²)K'(d)/(K'(1/atten²)K(d)), rounded up.
				order = (int)Math.Ceiling(k1k2_stop[0] * k1k2_nopass[1] / (k1k2_stop[1] * k1k2_nopass[0]));
				wnRet = preWarpWp;
			}

			if (order <= 0)
			{
				throw new Exception("错误的阶数");
			}

			double[] wnOut;
			if (!analog)
			{
				// This undoes the tan(πw/2) prewarp, mapping back to a normalized 0–1 frequency.
				wnOut = wnRet.Select(num => 2.0 * Math.Atan(num) / Math.PI).ToArray();
			}
			else
			{
				wnOut = wnRet;
			}

			if (!double.IsNaN(sampleRate))
			{
				// When sampleRate is NaN, the result stays normalized to Nyquist.
				wnOut = wnOut.Multiply(sampleRate / 2.0);
			}

			return (order, wnOut);
		}

		/// <summary>
		/// Check the parameter of the filter.
		/// </summary>
		/// <param name="wp">The passband corner frequency or frequencies. For lowpass and highpass filters, Wp is a scalar; for bandpass and bandstop filters, Wp is a two-element vector.</param>
		/// <param name="ws">The stopband corner frequency or frequencies. For lowpass and highpass filters, Wp is a scalar; for bandpass and bandstop filters, Wp is a two-element vector.</param>
		/// <param name="gpass">The maximum ripple in the passband.</param>
		/// <param name="gstop">The minimum attenuation in the stopband.</param>
		/// <param name="analog">"analog" variable of the function where the current function lives.</param>
		/// <param name="sampleRate">The sample rate.</param>
		/// <returns></returns>
		internal static (double[] wp, double[] ws) FilterParamCheck(double[] wp, double[] ws, double gpass, double gstop, bool analog, double sampleRate)
		{
			if (wp.Length != ws.Length)
			{
				throw new Exception("边沿频率数组大小不等");
			}

			// The edges are normalized to Nyquist before the range checks.
			wp = wp.Divide(sampleRate / 2.0);
			ws = ws.Divide(sampleRate / 2.0);

			if (!analog)
			{
				if (!wp.All(num => num >= 0 && num <= 1) || !ws.All(num => num >= 0 && num <= 1))
				{
					throw new Exception("数字滤波器边沿频率必须在0~1之间");
				}
			}
			else
			{
				if (wp.Any(num => num < 0) || ws.Any(num => num < 0))
				{
					throw new Exception("模拟滤波器边沿频率不能小于0");
				}
			}

			if (wp.Length == 2)
			{
				if (wp[0] >= wp[1] || ws[0] >= ws[1])
				{
					throw new Exception("边沿频率需要单调递增");
				}
				// Two-band specs must nest: passband inside stopband (bandstop) or stopband inside
				// passband (bandpass).
				if (!((ws[0] < wp[0] && wp[1] < ws[1]) ||
					(wp[0] < ws[0] && ws[1] < wp[1])))
				{
					throw new Exception("通带必须全部在阻带内或者阻带必须全部在通带内");
				}
			}

			if (gpass <= 0 || gstop <= 0)
			{
				throw new Exception("纹波必须大于0");
			}
			return (wp, ws);
		}

		/// <summary>
		/// To design a second IIR notch filter.
		/// </summary>
		/// <param name="w0"></param>
		/// <param name="bw"></param>
		/// <param name="sampleRate"></param>
		public static (double[] b, double[] a) IIRNotch(double w0, double bw, double sampleRate = 2.0d)
		{
			w0 /= sampleRate / 2.0;
			if (w0 <= 0 || w0 >= 1)
			{
				throw new Exception("归一化陷波频率必须在0~1之间");
			}

			bw /= sampleRate / 2.0;
			if (bw <= 0 || bw >= 1)
			{
				throw new Exception("归一化-3dB带宽必须在0~1之间");
			}

			w0 *= Math.PI;
			bw *= Math.PI;

			double gb = 1.0 / Math.Sqrt(2);
			// beta = tan(bw/2) at −3 dB, since gb = 1/√2 makes the ratio 1.
			double beta = (Math.Sqrt(1.0 - gb * gb) / gb) * Math.Tan(bw / 2.0);
			double gain = 1.0 / (1.0 + beta);

			// The zeros lie on the unit circle at ±w0 for a full notch. The poles share the gain
			// term so the peak −3 dB width is bw.
			double[] b = new double[] { gain, -2.0 * gain * Math.Cos(w0), gain };
			double[] a = new double[] { 1, -2.0 * gain * Math.Cos(w0), 2.0 * gain - 1 };
			return (b, a);
		}

		/// <summary>
		/// To design a second IIR peak filter.
		/// </summary>
		/// <param name="w0"></param>
		/// <param name="bw"></param>
		/// <param name="sampleRate"></param>
		public static (double[] b, double[] a) IIRPeak(double w0, double bw, double sampleRate = 2.0d)
		{
			w0 /= sampleRate / 2.0;
			if (w0 <= 0 || w0 >= 1)
			{
				throw new Exception("归一化尖峰频率必须在0~1之间");
			}

			bw /= sampleRate / 2.0;
			if (bw <= 0 || bw >= 1)
			{
				throw new Exception("归一化-3dB带宽必须在0~1之间");
			}

			w0 *= Math.PI;
			bw *= Math.PI;

			double gb = 1.0 / Math.Sqrt(2);
			double beta = (gb / Math.Sqrt(1.0 - gb * gb)) * Math.Tan(bw / 2.0);
			double gain = 1.0 / (1.0 + beta);

			// The peak filter is the complement of the notch: its b plus the notch's b equals a.
			double[] b = new double[] { 1 - gain, 0, gain - 1 };
			double[] a = new double[] { 1, -2.0 * gain * Math.Cos(w0), 2.0 * gain - 1 };
			return (b, a);
		}

		/// <summary>
		/// Domain core function for IIR filter design. Note that this function is for internal use.
		/// </summary>
		/// <param name="wp">The passband corner frequency or frequencies. For lowpass and highpass filters, Wp is a scalar; for bandpass and bandstop filters, Wp is a two-element vector.</param>
		/// <param name="ws">The stopband corner frequency or frequencies. For lowpass and highpass filters, Ws is a scalar; for bandpass and bandstop filters, Ws is a two-element vector.</param>
		/// <param name="rp">The maximum ripple in the passband.</param>
		/// <param name="rs">The minimum attenuation in the stopband.</param>
		/// <param name="designMethod">The type of IIR filter.</param>
		/// <param name="sampleRate">The sample rate.</param>
		public static (Complex[] z, Complex[] p, double k) ZeroPoleGain(double[] wp, double[] ws, double rp, double rs, IIRDesignMethod designMethod, double sampleRate = 2.0d)
		{
			if (designMethod == IIRDesignMethod.Bessel)
			{
				throw new Exception("此方法不支持贝塞尔滤波器");
			}

			(int order, double[] wn) = OrderEstimation(wp, ws, rp, rs, designMethod, sampleRate);

			// The band type is cast from an int: 0 is lowpass, 1 highpass, 2 bandstop, 3 bandpass.
			// This cast depends on the IIRBandType enum values following that order. A passband
			// edge at or above the stopband edge gives highpass or bandpass.
			int filterType = 2 * (wp.Length - 1);
			if (wp[0] >= ws[0])
			{
				filterType += 1;
			}
			IIRBandType bandType = (IIRBandType)filterType;
			return ZeroPoleGain(order, wn, rp, rs, bandType, designMethod, sampleRate);
		}

		/// <summary>
		/// Return the transfer function filter representation directly.
		/// </summary>
		/// <param name="wp">The passband corner frequency or frequencies. For lowpass and highpass filters, Wp is a scalar; for bandpass and bandstop filters, Wp is a two-element vector.</param>
		/// <param name="ws">The stopband corner frequency or frequencies. For lowpass and highpass filters, Ws is a scalar; for bandpass and bandstop filters, Ws is a two-element vector.</param>
		/// <param name="rp">The maximum ripple in the passband.</param>
		/// <param name="rs">The minimum attenuation in the stopband.</param>
		/// <param name="designMethod">The type of IIR filter.</param>
		/// <param name="sampleRate">The sample rate.</param>
		/// <returns></returns>
		public static (double[] b, double[] a) TransferFunction(double[] wp, double[] ws, double rp, double rs, IIRDesignMethod designMethod = IIRDesignMethod.Butterworth, double sampleRate = 2.0d)
		{
			(var z, var p, var k) = ZeroPoleGain(wp, ws, rp, rs, designMethod, sampleRate);
			return zpk2tf(z, p, k);
		}

		/// <summary>
		/// Returns the biquad filter coefficients directly.
		/// </summary>
		/// <param name="wp">The passband corner frequency or frequencies. For lowpass and highpass filters, Wp is a scalar; for bandpass and bandstop filters, Wp is a two-element vector.</param>
		/// <param name="ws">The stopband corner frequency or frequencies. For lowpass and highpass filters, Ws is a scalar; for bandpass and bandstop filters, Ws is a two-element vector.</param>
		/// <param name="rp">The maximum ripple in the passband.</param>
		/// <param name="rs">The minimum attenuation in the stopband.</param>
		/// <param name="designMethod">The type of IIR filter.</param>
		/// <param name="sampleRate">The sample rate.</param>
		public static double[,] SOSDesign(double[] wp, double[] ws, double rp, double rs, IIRDesignMethod designMethod = IIRDesignMethod.Butterworth, double sampleRate = 2.0d)
		{
			(var z, var p, var k) = ZeroPoleGain(wp, ws, rp, rs, designMethod, sampleRate);
			(var sos, var gain) = zpk2sos(z, p, k, false);
			for (int i = 0; i < 3; i++)
			{
				// Only the first section's numerator takes the overall gain, so the cascade
				// product matches.
				sos[0, i] *= gain;
			}
			return sos;
		}

		/// <summary>
		/// Domain core function for IIR filter design. Note that this function is for internal use.
		/// </summary>
		/// <param name="n">The order of the filter.</param>
		/// <param name="wn">The critical frequency or frequencies. For lowpass and highpass filters, Wn is a scalar; for bandpass and bandstop filters, Wn is a two-element vector.</param>
		/// <param name="rp">The maximum ripple in the passband.</param>
		/// <param name="rs">The minimum attenuation in the stopband.</param>
		/// <param name="bandType">The type of IIR filter.</param>
		/// <param name="designMethod">The type of IIR filter.</param>
		/// <param name="sampleRate">The sample rate.</param>
		public static (Complex[] z, Complex[] p, double k) ZeroPoleGain(int n, double[] wn, double rp = double.NaN, double rs = double.NaN, IIRBandType bandType = IIRBandType.Lowpass, IIRDesignMethod designMethod = IIRDesignMethod.Butterworth, double sampleRate = 2.0d)
		{
			// Only digital designs are produced, and the analog branches below never run.
			bool analog = false;
			if (n <= 0)
			{
				throw new Exception("滤波器阶数必须是正整数'");
			}

			// sampleRate NaN means wn is already normalized to Nyquist, so 1 equals Nyquist.
			if (!double.IsNaN(sampleRate))
			{
				if (analog)
				{
					throw new Exception("模拟滤波器无需指定采样率");
				}
				wn = wn.Divide(sampleRate / 2.0d);
			}

			if (!double.IsNaN(rp) && rp < 0)
			{
				throw new Exception("通带纹波必须大于0");
			}

			if (!double.IsNaN(rs) && rs < 0)
			{
				throw new Exception("阻带纹波必须大于0");
			}

			Complex[] z, p;
			double k;
			if (designMethod == IIRDesignMethod.Butterworth)
			{
				(z, p, k) = Buttap(n);
			}
			else if (designMethod == IIRDesignMethod.ChebyshevI)
			{
				if (double.IsNaN(rp))
				{
					throw new Exception("切比雪夫I型滤波器需要提供通带纹波");
				}
				(z, p, k) = Cheb1ap(n, rp);
			}
			else if (designMethod == IIRDesignMethod.ChebyshevII)
			{
				if (double.IsNaN(rs))
				{
					throw new Exception("切比雪夫II型滤波器需要提供阻带纹波");
				}
				(z, p, k) = Cheb2ap(n, rs);
			}
			else if (designMethod == IIRDesignMethod.Elliptic)
			{
				if (double.IsNaN(rp) || double.IsNaN(rs))
				{
					throw new Exception("椭圆滤波器需要提供通带纹波和阻带纹波");
				}
				(z, p, k) = Ellipap(n, rp, rs);
			}
			else
			{
				(z, p, k) = Besselap(n);
			}

			double[] wd;
			if (!analog)
			{
				if (wn.Any(num => num <= 0 || num >= 1))
				{
					if (!double.IsNaN(sampleRate))
					{
						throw new Exception("数字滤波器截止频率必须在0~sampleRate/2之间");
					}
					else
					{
						throw new Exception("数字滤波器截止频率必须在0~1之间");
					}
				}
				// From here on, sampleRate is fixed at 2 so the prewarp and Bilinear both work on
				// normalized frequencies. Both must use the same value, or the cutoff will shift.
				sampleRate = 2.0d;
				// Prewarping makes the analog edge map back exactly to wn after the bilinear
				// transform: wd = 4·tan(πwn/2).
				wd = wn.Select(num => 2 * sampleRate * Math.Tan(Math.PI * num / sampleRate)).ToArray();
			}
			else
			{
				if (wn.Any(num => num < 0))
				{
					throw new Exception("模拟滤波器截止频率不能小于0");
				}
				wd = wn;
			}

			if (bandType == IIRBandType.Lowpass || bandType == IIRBandType.Highpass)
			{
				if (wn.Length != 1)
				{
					throw new Exception("低通和高通滤波器仅有一个截止频率");
				}
				if (bandType == IIRBandType.Lowpass)
				{
					(z, p, k) = Lp2Lp(z, p, k, wd[0]);
				}
				else
				{
					(z, p, k) = Lp2Hp(z, p, k, wd[0]);
				}
			}
			else
			{
				if (wn.Length != 2)
				{
					throw new Exception("带通和带阻滤波器需要两个截止频率");
				}
				if (wd[1] <= wd[0])
				{
					throw new Exception("截止频率需要单调递增");
				}
				double bandWidth = wd[1] - wd[0];
				double centerFrequency = Math.Sqrt(wd[0] * wd[1]);

				if (bandType == IIRBandType.Bandpass)
				{
					(z, p, k) = Lp2Bp(z, p, k, centerFrequency, bandWidth);
				}
				else
				{
					(z, p, k) = Lp2Bs(z, p, k, centerFrequency, bandWidth);
				}
			}

			if (!analog)
			{
				(z, p, k) = Bilinear(z, p, k, sampleRate);
			}

			return (z, p, k);
		}

		/// <summary>
		/// Directly returns the transfer function filter representation.
		/// </summary>
		/// <param name="n">The order of the filter.</param>
		/// <param name="wn">The critical frequency or frequencies. For lowpass and highpass filters, Wn is a scalar; for bandpass and bandstop filters, Wn is a two-element vector.</param>
		/// <param name="rp">The maximum ripple in the passband.</param>
		/// <param name="rs">The minimum attenuation in the stopband.</param>
		/// <param name="bandType">The type of IIR filter.</param>
		/// <param name="designMethod">The type of IIR filter.</param>
		/// <param name="sampleRate">The sample rate.</param>
		/// <returns></returns>
		public static (double[] b, double[] a) TransferFunction(int n, double[] wn, double rp = double.NaN, double rs = double.NaN, IIRBandType bandType = IIRBandType.Lowpass, IIRDesignMethod designMethod = IIRDesignMethod.Butterworth, double sampleRate = 2.0d)
		{
			(var z, var p, var k) = ZeroPoleGain(n, wn, rp, rs, bandType, designMethod, sampleRate);
			return zpk2tf(z, p, k);
		}

		/// <summary>
		/// Directly returns the biquad filter representation.
		/// </summary>
		/// <param name="n">The order of the filter.</param>
		/// <param name="wn">The critical frequency or frequencies. For lowpass and highpass filters, Wn is a scalar; for bandpass and bandstop filters, Wn is a two-element vector.</param>
		/// <param name="rp">The maximum ripple in the passband.</param>
		/// <param name="rs">The minimum attenuation in the stopband.</param>
		/// <param name="bandType">The type of IIR filter.</param>
		/// <param name="designMethod">The type of IIR filter.</param>
		/// <param name="sampleRate">The sample rate.</param>
		public static double[,] SOSDesign(int n, double[] wn, double rp = double.NaN, double rs = double.NaN, IIRBandType bandType = IIRBandType.Lowpass, IIRDesignMethod designMethod = IIRDesignMethod.Butterworth, double sampleRate = 2.0d)
		{
			(var z, var p, var k) = ZeroPoleGain(n, wn, rp, rs, bandType, designMethod, sampleRate);
			(var sos, var gain) = zpk2sos(z, p, k, false);
			for (int i = 0; i < 3; i++)
			{
				sos[0, i] *= gain;
			}
			return sos;
		}
	}
}
