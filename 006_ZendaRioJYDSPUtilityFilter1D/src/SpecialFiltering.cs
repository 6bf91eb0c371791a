/*
 * Integrates or differentiates sampled signals block by block, carrying filter state between calls
 * through the caller's initVal array. Integrate first runs a first-order recursive stage derived
 * from the corner frequency. It then applies a fixed symmetric FIR chosen by bandwidth and divides
 * by fs. Differentiate applies a fixed FIR chosen by bandwidth and multiplies by fs. A null
 * initVal starts from zero state, and passing back the updated array continues the stream.
 */
using System;
using System.Numerics;

namespace ZendaRio.JY.DSP.Utility.Filter1D
{
	/// <summary>
	/// <label style="color:blue">[后缀说明]：<br/>
	/// Filter1D：该类库用于一维数字滤波相关算法<br/>
	/// <br/>
	/// [概述]：
	/// 特种滤波：积分、微分滤波器<br/>
	/// 该类库包含一系列用于特种滤波器的算法<br/>
	/// </label>
	/// </summary>
	public static class SpecialFiltering
	{
		/// <summary>
		/// 带有HPF6dB（高通滤波）和带宽选项（WideBand，NarrowBand）的数字积分
		/// </summary>
		/// <param name="x">原始信号</param>
		/// <param name="fs">采样率</param>
		/// <param name="HPF6dBFreq">高通滤波器的截至频率</param>
		/// <param name="bw">积分器带宽选项</param>
		/// <param name="initVal">初始条件，维度：bw-1+2。[bw-1-1]表示滤波器初始条件；[bw-1+1]表示前一倍采样数据（x）；[bw-1+2]表示前一倍采样数据（y）</param>
		/// <returns></returns>
		/// <exception cref="Exception"></exception>
		public static double[] Integrate(double[] x, double fs, double HPF6dBFreq, BandwidthOption bw, ref double[] initVal)
		{
			//设置FIR滤波器参数
			double[] b1_coeff = null;
			if (bw == BandwidthOption.NarrowBand)
			{
				b1_coeff = new double[] { 0.0457477848126539300, 0.9085044303746933000, 0.04574778481265393000 }; //窄带
			}
			else
			{
				b1_coeff = new double[]
				{
					0.003066850732876568000, -0.012146471699206740000, 0.070183917370528810000, 0.877791407191602900000,
					0.070183917370528810000, -1 * 0.012146471699206740000, 0.003066850732876568000
				}; //宽带
			}

			//检查初始条件设置是否正确
			if (initVal == null)
			{
				// The layout is: [0] recursive state, [1] last output of the recursive stage,
				// [2..] FIR state. That makes 4 entries for narrow band and 8 for wide band.
				initVal = new double[b1_coeff.Length - 1 + 2]; //前值+系数个数-1+输入输出
			}

			if (initVal.Length != b1_coeff.Length - 1 + 2)
			{
				throw new Exception(string.Format("初始条件数组必须为{0}", b1_coeff.Length + 1));
			}
			double i_scalarIC = initVal[0];
			double x_scalarIC = initVal[1];

			double[] b1_sicIC = new double[b1_coeff.Length - 1]; //滤波器初始条件
			Array.Copy(initVal, 2, b1_sicIC, 0, b1_sicIC.Length); //滤波器初始条件

			//设计高通滤波器
			double W = 2 * Math.PI * HPF6dBFreq / fs; //给定截止频率
			// For example, fs=1000 and HPF6dBFreq=1 give W≈0.00628, a1≈0.99686 and B≈0.99372.
			double a1 = (2 - W) / 2; //得到参数值a1和B值
			double B = 1 - W;
			double[] x_filteredData = new double[x.Length]; //滤波后的输出

			//高通滤波
			var j = 0;
			// The first sample uses the stored previous output x_scalarIC, while later ones use
			// x_filteredData[j-1]. x must hold at least one sample.
			double x_filterState = a1 * x[j] + B * i_scalarIC;
			x_filteredData[0] = a1 * (x_filterState - i_scalarIC) + B * x_scalarIC;
			i_scalarIC = x_filterState;
			x_scalarIC = x_filteredData[0];
			for (j = 1; j < x.Length; j++)
			{
				x_filterState = a1 * x[j] + B * i_scalarIC;
				x_filteredData[j] = a1 * (x_filterState - i_scalarIC) + B * x_filteredData[j - 1];
				i_scalarIC = x_filterState;
			}

			// After the loop, j equals x.Length, so this stores the final output of the recursive
			// stage.
			x_scalarIC = x_filteredData[j - 1];
			//去除高频干扰

			double[] x_outPut = FIRFiltering.FIRFilter(b1_coeff, x_filteredData, ref b1_sicIC);

			//获取结果
			for (int i = 0; i < x_outPut.Length; i++)
			{
				x_outPut[i] =  x_outPut[i]/ fs;
			}
			// Writes the state back so the next block continues without a jump.
			initVal[0] = i_scalarIC;
			initVal[1] = x_scalarIC;
			Array.Copy(b1_sicIC, 0, initVal, 2, b1_sicIC.Length);

			return x_outPut;
		}

		/// <summary>
		/// 带有带宽选项（WideBand，NarrowBand）的数字微分
		/// </summary>
		/// <param name="x">原始信号</param>
		/// <param name="fs">采样率</param>
		/// <param name="bw">积分器带宽选项</param>
		/// <param name="initVal">初始条件，维度：带宽数+2。[带宽数+1]表示前一倍采样数据（x）；[带宽数+2]表示前一倍采样数据（y）</param>
		/// <returns></returns>
		public static double[] Differentiate(double[] x, double fs, BandwidthOption bw, ref double[] initVal)
		{
			double[] b2_coeff = null;
			if (bw == BandwidthOption.NarrowBand)
			{
				// The narrow-band taps sum to zero, so a constant input gives zero output once the
				// state settles.
				b2_coeff = new double[] { -0.04820918711249111, 1.144627561337473, -1.144627561337473, 0.04820918711249111 }; //窄带
			}
			else //宽带
			{
				b2_coeff = new double[]
				{
					-0.005698936181864123, 0.028592339811433110, -0.116728371985642700, 1.247115970172813000
					, -1.247115970172813000, 0.116728371985642000, -0.028592339811433440, 0.005698936181864955
				}; //宽带
			}

			// initVal is passed straight through as the FIR state and is updated in place for the
			// next block.
			double[] x_diff = FIRFiltering.FIRFilter(b2_coeff, x, ref initVal);

			//获取结果
			for (int i = 0; i < x_diff.Length; i++)
			{
				x_diff[i] = x_diff[i]*fs;
			}

			return x_diff;
		}
	}
}
