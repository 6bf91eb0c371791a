/*
 * Order analysis by angular resampling. Tachometer times map revolution counts to sample
 * positions, so the signal can be resampled at a fixed number of points per shaft revolution. The
 * resampled signal is cut into overlapping Hamming-windowed FFT frames, and each bin then stands
 * for an order. Analysis fills the complex spectrogram together with the time and RPM of each
 * frame, and GetOrderSpectrogramAmplitude and ExtractOrders both read these, so Analysis must run
 * first. Amplitudes are the normalised FFT magnitude times √2, or the matching dB value.
 */
using ZendaRio.JY.DSP.Fundamental;
using ZendaRio.JY.DSP.Utility.Filter1D;
using System;
using System.Numerics;
using System.Linq;

namespace ZendaRio.JY.DSP.SoundVibration.OrderTracking
{
    public class ResampledOrderTracking
    {
        ArbitraryResampler resampler;
        double[] resampledSignal;

        public double[] SignalWaveform { set; get; }
        public double SignalSampleRate { set; get; }
        //analysis 结果
        public double[] orderSpectrogramTimes { get; private set; }
        public double[] orderSpectruogramRPMs { get; private set; }
        public double[] ResampledSignal { get { return resampledSignal; } }
        /// <summary>
        /// Points per revolution used by the last Analysis; 1 until Analysis has run.
        /// </summary>
        public double ResamplesPerRevolution { get; private set; }
        Complex[,] orderSpectrogramComplex;
        double orderSpectrogramOrderStep;
        public ResampledOrderTracking(double[] signalWaveforms, double signalSampleRate)
        {
            SignalWaveform = (double[])signalWaveforms.Clone();
            SignalSampleRate = signalSampleRate;
            ResamplesPerRevolution = 1;
            resampler = new ArbitraryResampler(0.45, 96, false, false);
        }
        public void Analysis(double[] tachoTimes, double[] tachoRPM, double tachoPulsePerRevolution,
            double MaxOrder, double OrderResolution = 0.05, System.ComponentModel.BackgroundWorker bgwHandle = null)
        {
            // 2.5 × MaxOrder is rounded and raised to the next power of two. Example: MaxOrder 20
            // gives 50, then 64.
            int fsiz_resampled = (int)Math.Pow(2, Math.Ceiling(Math.Log(Math.Round(2.5 * MaxOrder), 2)));  //一个转的采样点数
            ResamplesPerRevolution = fsiz_resampled;

            //确定FFT长度
            double minFftLength = (double)fsiz_resampled / OrderResolution;
            // Smallest power of two covering fsiz_resampled / OrderResolution. Example: 64 / 0.05
            // = 1280, so 2048 points.
            int fsiz_fft = (int)Math.Pow(2d, Math.Ceiling(Math.Log(minFftLength, 2)));
            // Whole revolutions covered by the tachometer, leaving out three pulses, times points
            // per revolution. Example: 103 pulses at one per revolution give 100 revolutions and
            // 6400 samples.
            int nResampledSamples = fsiz_resampled * (int)((tachoTimes.Length - 3) / tachoPulsePerRevolution);

            if (nResampledSamples > 5e6)
            {
                throw new Exception("采样点数超过5e6，请检查参数");
            }

            #region  //等角度间隔重采样
            double[] tachoPulseIndex = new double[tachoTimes.Length];
            for (int i = 0; i < tachoTimes.Length; i++)
            {
                // Revolution count at each tachometer pulse; this is the x axis that maps
                // revolutions to time.
                tachoPulseIndex[i] = (double)i / tachoPulsePerRevolution;
            }

            resampledSignal = new double[nResampledSamples];

            //双精度线性插值具有累计误差
            //设置对照信号起点，对照信号与被采样信号起点相同
            double RevRef1 = 1;
            // Resampling starts one revolution in and advances by dMark, one resample step
            // expressed in revolutions.
            double markRef1 = RevRef1;
            double markFloat1 = 0.0d;   //被采样信号的下标
            double markFloatLast1 = -1;
            double dMark = (double)1 / fsiz_resampled;
            double _IncreSamp1 = 1;

            for (int i = 0; i < nResampledSamples; i++)
            {
                //采用三次样条插值
                markFloat1 = ZendaRio.JY.Mathematics.Interpolation.Interpolate_CubicSpline(tachoPulseIndex, tachoTimes, markRef1) * SignalSampleRate;
                
                // The spline maps the current revolution count to time, and the sample rate turns
                // that time into a fractional index into SignalWaveform. The spacing from the
                // previous index is passed to InterpolateX as its third argument; the first point
                // has no previous index and uses 1.
                if (markFloatLast1 < 0)
                {
                    _IncreSamp1 = 1.0d;
                }
                else
                {
                    _IncreSamp1 = markFloat1 - markFloatLast1;
                }

                resampledSignal[i] = resampler.InterpolateX(markFloat1, SignalWaveform, _IncreSamp1);

                markFloatLast1 = markFloat1;
                markRef1 = markRef1 + dMark;

                // Resampling reports progress from 0 to 89; the framing loop below reports 90 to
                // 100.
                bgwHandle?.ReportProgress(90 * i / nResampledSamples);
            }
            #endregion

            #region //重采样信号分帧FFT并存储
            // The hop is a whole number of revolutions: about a sixteenth of a frame, but never
            // less than one revolution. Example: 2048 / 16 / 64 = 2, so 128 samples.
            int hop = System.Math.Max(1, fsiz_fft / 16 / fsiz_resampled) * fsiz_resampled;
            int nTotalFrames = (nResampledSamples - fsiz_fft) / hop + 1;

            // (fsiz_fft + 1) / 2 is integer division, so 2048 points give 1024 and round(0.78125 ×
            // 1024) = 800 kept bins.
            int nhfsiz = (int)Math.Round(0.78125 * ((fsiz_fft + 1) / 2)); //保留的点数
            orderSpectrogramComplex = new Complex[nTotalFrames, nhfsiz];
            // Order step per bin is points per revolution over FFT length, found by integer
            // division; for the example this is 1 / (2048 / 64) = 1/32.
            orderSpectrogramOrderStep = 1d / (fsiz_fft / fsiz_resampled);

            orderSpectrogramTimes = new double[nTotalFrames];
            orderSpectruogramRPMs = new double[nTotalFrames];

            Complex[] frameCpl = new Complex[fsiz_fft];
            double[] frameCopy = new double[fsiz_fft];
            int idx = 0;
            for (int i = 0; i < nTotalFrames; i++)
            {
                Array.Copy(resampledSignal, idx, frameCopy, 0, fsiz_fft);

                Spectrum.AdvanceComplexFFT(frameCopy, WindowType.Hamming, ref frameCpl);
                idx = idx + hop;

                for (int j = 0; j < nhfsiz; j++)
                {
                    //存储为FFT后的结果
                    orderSpectrogramComplex[i, j] = frameCpl[j] / fsiz_fft;
                }

                //计算时间平均频率
                // idx already points at the next frame, so this frame starts hop samples earlier.
                double tmpMark = (idx - hop + fsiz_fft / 2) / fsiz_resampled + RevRef1;

                // Time and speed are read at the frame centre, expressed in revolutions and offset
                // by RevRef1. The division by fsiz_resampled is integer division, so the centre
                // falls on a whole revolution. Time comes from the spline, and RPM from linear
                // interpolation of tachoRPM over the same revolution axis.
                orderSpectrogramTimes[i] = ZendaRio.JY.Mathematics.Interpolation.Interpolate_CubicSpline(tachoPulseIndex, tachoTimes, tmpMark);
                orderSpectruogramRPMs[i] = ZendaRio.JY.Mathematics.Interpolation.Interpolate_Linear(tachoPulseIndex, tachoRPM, tmpMark);
                
                bgwHandle?.ReportProgress(10 * (i + 1) / nTotalFrames + 90);

            }
            #endregion

        }

        /// <summary>
        /// 得到特定谱分析图表，dB or Amp
        /// </summary>
        /// <param name="mappingType">横轴类型，时间 or 转速</param>
        /// <param name="timeSize">时间轴点数</param>
        /// <param name="y0">返回纵轴起点，时间轴 or 转速轴</param>
        /// <param name="dy">返回纵轴步长，时间轴 or 转速轴</param>
        /// <param name="dOrder">横轴步长，阶次轴</param>
        /// <param name="dBOn">纵轴幅值true输出dB，false输出Amp</param>
        public double[,] GetOrderSpectrogramAmplitude(OrderSpectrogramType mappingType, int timeSize,
            out double y0, out double dy, out double dOrder, bool dBOn = true)
        {
            // Rows are output time or RPM steps, and columns are the kept order bins.
            double[,] outArr = new double[timeSize, orderSpectrogramComplex.GetLength(1)];

            double maxTime = orderSpectrogramTimes.Last() - orderSpectrogramTimes[0];
            double dTime = maxTime / timeSize;

            double minRPM = orderSpectruogramRPMs.Min();
            double maxRPM = orderSpectruogramRPMs.Max();
            double dRPM = (maxRPM - minRPM) / timeSize;

            // Frame numbers serve as y values, so interpolating time or RPM against them gives a
            // fractional frame index, which is rounded to the nearest frame.
            double[] tmpd = new double[orderSpectrogramTimes.Length];
            for (int i = 0; i < orderSpectrogramTimes.Length; i++)
            {
                tmpd[i] = i;
            }

            // In dB this factor appears as the added 3, because 20·log10(√2) ≈ 3.01.
            double peakToRms = Math.Sqrt(2);

            int idx = 0;
            for (int i = 0; i < timeSize; i++)
            {
                if (mappingType == OrderSpectrogramType.Time)
                {
                    idx = (int)Math.Round(ZendaRio.JY.Mathematics.Interpolation.Interpolate_Linear(orderSpectrogramTimes, tmpd, orderSpectrogramTimes[0] + i * dTime));
                }
                else
                {
                    idx = (int)Math.Round(ZendaRio.JY.Mathematics.Interpolation.Interpolate_Linear(orderSpectruogramRPMs, tmpd, i * dRPM + minRPM));
                }

                for (int j = 0; j < orderSpectrogramComplex.GetLength(1); j++)
                {
                    // A row whose nearest frame falls outside the spectrogram stays zero.
                    if (idx >= 0 && idx < orderSpectrogramComplex.GetLength(0))
                    {
                        // Row i is written to timeSize − 1 − i, so the first output row holds the
                        // largest time or RPM and y0 belongs to the last row.
                        if (dBOn)
                            outArr[timeSize - 1 - i, j] = 3d + 20 * Math.Log10(orderSpectrogramComplex[idx, j].Magnitude);
                        else
                            outArr[timeSize - 1 - i, j] = peakToRms * orderSpectrogramComplex[idx, j].Magnitude;
                    }
                }
            }

            if (mappingType == OrderSpectrogramType.Time)
            {
                y0 = orderSpectrogramTimes[0];
                dy = dTime;
            }
            else
            {
                y0 = minRPM;
                dy = dRPM;
            }

            // Column j stands for order j × dOrder.
            dOrder = orderSpectrogramOrderStep;

            return outArr;

        }

        /// <summary>
        /// orders需要从小到大顺序排列
        /// </summary>
        public void ExtractOrders(double[] orders, ref double[][] ordersAmplitudes, ref double[][] ordersPhases)
        {
            // Null or empty orders return without touching the ref arrays.
            if (orders is null || orders.Length == 0)
                return;

            // Highest order held in the spectrogram is the last kept bin times the order step.
            double maxOrderDetect = (orderSpectrogramComplex.GetLength(1) - 1) * orderSpectrogramOrderStep;

            if (orders.Max() > maxOrderDetect)
            {
                throw new Exception("提取的阶次超出范围，当前数据最高阶次 " + maxOrderDetect.ToString());
            }

            // Both ref arrays are replaced, with one row per requested order and one value per
            // frame.
            ordersAmplitudes = new double[orders.Length][];
            ordersPhases = new double[orders.Length][];

            double peakToRms = Math.Sqrt(2);
            for (int i = 0; i < orders.Length; i++)
            {
                ordersAmplitudes[i] = new double[orderSpectrogramComplex.GetLength(0)];
                ordersPhases[i] = new double[orderSpectrogramComplex.GetLength(0)];

                // Each order is read from its nearest bin; the maximum order reads the last kept bin.
                int idx = (int)Math.Round(orders[i] / orderSpectrogramOrderStep);

                for (int _j = 0; _j < orderSpectrogramComplex.GetLength(0); _j++)
                {
                    // The phase is the bin angle in radians from Complex.Phase and is not scaled.
                    ordersAmplitudes[i][_j] = peakToRms * orderSpectrogramComplex[_j, idx].Magnitude;
                    ordersPhases[i][_j] = orderSpectrogramComplex[_j, idx].Phase;
                }
            }

        }
    }
}
