/*
 * Turns an analog tachometer waveform into a speed profile. Analyze picks a switching threshold
 * from short windows spread over the signal, timestamps each rising threshold crossing by linear
 * interpolation, drops crossings that come too soon after the one before, then converts the
 * spacing of crossings into RPM using the pulses per revolution. Results are held in
 * TachoSpeedTime and TachoSpeedRPM, which stay null until Analyze runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZendaRio.JY.DSP.SoundVibration.OrderTracking
{
    /// <summary>
    /// 模拟测速器信号分析器
    /// </summary>
    public class AnalogTachometerAnalyzer
    {
        /// <summary>
        /// 模拟测速器信号
        /// </summary>
        public double[] TachoWaveform { get; set; }
        /// <summary>
        /// 模拟测速器采样率
        /// </summary>
        public double TachoSampleRate { get; set; }
        /// <summary>
        /// 模拟测速器时间刻度
        /// </summary>
        public double[] TachoSpeedTime { get; private set; }
        /// <summary>
        /// 模拟测速器短时转速（RPM）
        /// </summary>
        public double[] TachoSpeedRPM { get; private set; }
        /// <summary>
        /// 模拟测速器脉冲每转
        /// </summary>
        public double PulsePerRevolution { get; set; }

        /// <summary>
        /// Crossing times in seconds, rebuilt on every Analyze call; TachoSpeedTime receives an
        /// array copy of it.
        /// </summary>
        private List<double> tachoTime;
        /// <summary>
        /// 构造模拟测速分析器
        /// </summary>
        /// <param name="tachoWaveform">模拟测速信号</param>
        /// <param name="tachoSampleRate">测速信号采样率</param>
        /// <param name="ppRevolution">测速器脉冲每转</param>
        public AnalogTachometerAnalyzer(double[] tachoWaveform, double tachoSampleRate, double ppRevolution = 1)
        {
            // Cloned so later edits to the caller's array do not change the waveform analysed
            // here.
            TachoWaveform = (double[])tachoWaveform.Clone();
            TachoSampleRate = tachoSampleRate;
            PulsePerRevolution = ppRevolution;
        }
        /// <summary>
        /// 执行测速分析
        /// </summary>
        /// <param name="ppRevolution">测速器脉冲每转</param>
        public void Analyze(double ppRevolution)
        {
            // The value passed here replaces the one given to the constructor.
            PulsePerRevolution = ppRevolution;
            int numOfSection = 5; //将波形分成5段
            // For 10000 samples: sections of 2000 and windows of 200 samples starting at 1000,
            // 3000, 5000, 7000 and 9000, near the middle of each fifth. With fewer than 50 samples
            // the window length is 0, and Max on an empty array throws.
            int halfSectionIndex = TachoWaveform.Length / numOfSection / 2; //波形的分割点
            int numOfSamplePerWindow = (int)(TachoWaveform.Length * 0.02);
            int numOfSamplePerSection = TachoWaveform.Length / numOfSection;//每段点数
            double[] data = new double[numOfSamplePerWindow];
            double[] maxValue = new double[numOfSection];
            double[] minValue = new double[numOfSection];
            //求分段中的最大最小值
            for (int i = 0; i < numOfSection; i++)
            {
                Array.Copy(TachoWaveform, halfSectionIndex + i * numOfSamplePerSection, data, 0, numOfSamplePerWindow);
                maxValue[i] = data.Max();
                minValue[i] = data.Min();
            }
            //最大最小值的中值
            var maxOfMins = minValue.Max();
            var minOfMaxes = maxValue.Min();
            // Midway between the highest window minimum and the lowest window maximum.
            var rev_thr = (maxOfMins + minOfMaxes) / 2;//确定转折点的阈值
            tachoTime = new List<double>();

            //检测转折点，用插值方法计算时间（查找信号从低于阈值变为高于阈值的稳定上升点）
            for (int i = 0; i < TachoWaveform.Length - 1; i++)
            {
                if (TachoWaveform[i] < rev_thr && TachoWaveform[i + 1] >= rev_thr)
                {
                    // Fractional crossing position: samples 0.2 and 0.8 around a 0.5 threshold at
                    // index i give i + 0.5, which is then divided by the sample rate to get
                    // seconds.
                    tachoTime.Add(((rev_thr - TachoWaveform[i]) / (TachoWaveform[i + 1] - TachoWaveform[i]) + i) / TachoSampleRate);
                }
            }

            //去除过近的点
            for (int i = tachoTime.Count - 1; i > 2; i--)
            {
                // Walking backward keeps removals from shifting indices not yet checked. Crossing
                // i is dropped when its gap is under 5% of the previous gap, e.g. 0.001 s after a
                // 0.1 s gap. The first three crossings are never checked.
                if (tachoTime[i] - tachoTime[i - 1] < (tachoTime[i - 1] - tachoTime[i - 2]) * 0.05)
                {
                    tachoTime.RemoveAt(i);
                }
            }

            TachoSpeedTime = tachoTime.ToArray();

            //检查信号是否足够长
            if (tachoTime.Count < 5)
                throw new Exception("测速器数据不足5圈，无法处理");
            //计算转速
            TachoSpeedRPM = new double[tachoTime.Count];
            for (int i = 1; i < tachoTime.Count - 1; i++)
            {
                // Central difference over two pulse intervals, which span 2/PPR revolutions. With
                // PPR 1 and crossings at 0.0, 0.1 and 0.2 s, 60·2/0.2 gives 600 RPM.
                TachoSpeedRPM[i] = 60.0 * (2 / PulsePerRevolution) / (tachoTime[i + 1] - tachoTime[i - 1]);
            }
            // The end points lack a neighbour on one side, so they copy the nearest computed
            // value.
            TachoSpeedRPM[0] = TachoSpeedRPM[1];
            TachoSpeedRPM[tachoTime.Count - 1] = TachoSpeedRPM[tachoTime.Count - 2];
        }
    }
}
