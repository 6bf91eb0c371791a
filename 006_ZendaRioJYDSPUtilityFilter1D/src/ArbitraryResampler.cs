using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using MathNet.Numerics;
using MathNet.Numerics.Distributions;
using MathNet.Numerics.IntegralTransforms;
using MathNet.Numerics.LinearAlgebra.Double;
using MathNet.Numerics.LinearAlgebra.Single;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Factorization;
using System.Windows.Forms;


namespace ZendaRio.JY.DSP.Utility.Filter1D
{
    /// <summary>
    /// 任意采样率重采样
    /// </summary>
    public class ArbitraryResampler
    {
        double[] coef;
        double interpFactor;

        /// <summary>
        /// 任意采样率重采样
        /// </summary>
        /// <param name="bandwidth">重采样滤波器-3dB带宽</param>
        /// <param name="stopBandAttenuationDB">重采样滤波器阻带衰减</param>
        /// <param name="aliasFree">过渡带的位置</param>
        /// <param name="powerOf2Interpolation">如果为真，则内插系数用2的几次幂插入。如果为假，则内插系数用10的几次幂插入</param>
        public ArbitraryResampler(double bandwidth, double stopBandAttenuationDB, bool aliasFree = false, bool powerOf2Interpolation = false)
        {
            double stopDB = stopBandAttenuationDB;
            double fcut = bandwidth;
            // At least 48 dB of stopband attenuation is designed; the design target is 2% above
            // that.
            double attenuation = Math.Max(48, stopDB);
            double spec = attenuation * 1.02;
            int interpfactor;
            if (powerOf2Interpolation == true)
            {
                // For 60 dB, 2^ceil(5) = 32 and 10^(60/40) ≈ 31.6, rounded up to 32; both are then
                // raised to 128 and doubled to 256.
                interpfactor = (int)Math.Pow(2, (int)Math.Ceiling(attenuation / 12));
            }
            else
            {
                interpfactor = (int)Math.Ceiling(Math.Pow(10, attenuation / 40.0));
            }

            //下限128
            interpfactor = Math.Max(128, interpfactor);
            interpfactor *= 2;



            // The passband edge is clamped to [0, 0.49]. The stopband edge mirrors it around 0.5
            // unless aliasFree fixes it at 0.5.
            fcut = Math.Min(0.49, fcut);

            fcut = Math.Max(0, fcut);

            double fstop = 1 - fcut;//生成两个截至频率

            if (aliasFree == true)
            {
                fstop = 0.5;
            }

            // use a lowpass linear phase design
            var designer = new EasyClassicFilter();
            designer.FrequencyResponseAnalysisLength = 4096;
            designer.DesignFIRFilter(
                EasyClassicFilter.FIRDesignMethod.KaiserWindow,
                FIRBandType.Lowpass,
                2 * 0.005 ,
                spec,
                interpfactor,
                fcut,
                fstop,
                0, 0, true);//返回滤波器分母分子系数

            // coef is the prototype lowpass sampled interpFactor times more densely than the
            // input; InterpolateX steps through it at fractional positions.
            interpFactor = interpfactor;
            coef = designer._coef_b;
        }
        
        
        /// <summary>
        /// 对x的数据返回
        /// </summary>
        /// <param name="t">需要插入的时间坐标  他等价于某个时间点对应的数组指标</param>
        /// <param name="X">源数据</param>
        /// <returns></returns>
        public double InterpolateX( double t, double[] X, double expectedResampleInterval)
        {
            //进行滤波处理
            double retVal = 0;
            int halfLen = (int)Math.Floor((double)coef.Length / 2.0);
            // The step through coef for each input sample; an output interval over 1 sample widens
            // the kernel to the output's bandwidth, and one under 1 keeps the input's.
            double deltaT = interpFactor / Math.Max(expectedResampleInterval, 1);
           
            int tInt = (int)Math.Floor(t);//数组部分
            //小数部分
            int startLoc = (int)Math.Floor((double)halfLen / deltaT - (t - tInt));
            int endLoc = (int)Math.Floor((double)(halfLen - 1) / deltaT + (t - tInt));
            // Position in coef that lines up with the first input sample used. It advances by
            // deltaT for each sample, so the kernel is centred on t.
            double coefLoc = (double)halfLen - (startLoc + (t - tInt)) * deltaT;
            int index = 0;
            double interp = 0;
            for (int n = -startLoc; n <= endLoc; n++)
            {
                int ind = tInt + n;
                // Samples outside X are skipped, which acts as zero padding at both ends.
                if (ind >= 0 && ind < X.Length)
                {
                    index = (int)Math.Floor(coefLoc);//截断到整数位，delta值
                    interp = coefLoc - index;
                    //线性插入滤波器系数，取出数据，对滤波器系数进行插值，进行数据插入，并累加到最终结果中去
                    retVal = retVal + X[ind] * (coef[index] + (coef[index + 1] - coef[index]) * interp);
                }
                coefLoc = coefLoc + deltaT;
            }
            // Scaling by deltaT restores unity gain after sampling the dense prototype at the
            // coarser step.
            retVal = retVal * deltaT;
            return retVal;
        }
        /// <summary>
        /// 重采样一组数据
        /// </summary>
        /// <param name="T"></param>
        /// <param name="X"></param>
        /// <param name="resampledX"></param>
        public void InterpolateX(double[] T, double[] X,ref double[] resampledX)
        {
            // Empty or missing inputs return null instead of an array.
            if(T==null || T.Length == 0 || X==null || X.Length == 0)
            {
                resampledX = null;
                return;
            }
            // An existing buffer of the right length is reused; otherwise a new one is allocated.
            if (resampledX == null||resampledX.Length != T.Length)
            {
                resampledX = new double[T.Length];
            }
            int lenT = T.Length;
            // The first point has no predecessor, so it uses the spacing of the first pair (1, the
            // input's own spacing, for a single point); later points use the spacing back to the
            // previous time.
            double deltaT = lenT > 1 ? T[1]- T[0] : 1;
            for (int i = 0; i < lenT; i++)
            {
                if (i > 0)
                {
                    deltaT = T[i] - T[i-1];
                }
                resampledX[i] = InterpolateX(T[i], X,deltaT);
            }
        }
        /// <summary>
        /// 重采样多组波形数据
        /// </summary>
        /// <param name="T"></param>
        /// <param name="Xs"></param>
        /// <param name="resampledXs"></param>
        public void InterpolateX(double[] T,double[][] Xs, ref double[][] resampledXs)
        {
            if (T == null || T.Length == 0 || Xs == null || Xs.Length == 0)
            {
                resampledXs = null;
                return;
            }

            // Only the length of the first row is checked before the buffers are reused.
            if (resampledXs == null|| resampledXs.Length!= Xs.Length|| resampledXs[0]?.Length != T.Length)
            {
                resampledXs = new double[Xs.Length][];
                for(int i = 0;i< Xs.Length; i++)
                {
                    resampledXs[i] = new double[T.Length];
                }
            }
            int numX = Xs.Length;
            for(int i = 0; i  < numX; i++)
            {
                // All waveforms share the same time points T, and each is resampled on its own.
                InterpolateX(T, Xs[i], ref resampledXs[i]);
            }
        }
    }
}
