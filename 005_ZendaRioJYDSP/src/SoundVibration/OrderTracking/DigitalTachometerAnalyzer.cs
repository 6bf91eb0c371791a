/*
 * Cleans a list of measured tachometer edge times and turns them into a speed curve. Analyze drops
 * an edge when bridging over it fits the running interval better than keeping it. It then keeps
 * every decimationFactor-th edge as TachoSpeedTime and derives TachoSpeedRPM from central
 * differences of those times. The speed arrays stay null until Analyze runs.
 */
using System;
using System.Collections.Generic;

namespace ZendaRio.JY.DSP.SoundVibration.OrderTracking
{
    /// <summary>
    /// 处理实测光电转速脉冲数据
    /// 数据分析宗旨：测速信号电平不同于正常数字信号，存在延时与一定抖动，模拟数字脉冲信号产生后可减小误差
    /// </summary>
    public class DigitalTachometerAnalyzer
    {
        /// <summary>
        /// 测速信号上升沿电平抬起时间tevent
        /// </summary>
        double[] rawEdgeTimes;

        public double[] TachoSpeedTime { get; private set; }
        public double[] TachoSpeedRPM { get; private set; }

        /// <summary>
        /// 每圈脉冲数
        /// </summary>
        public double PulsePerRevolution { set; get; }

        public DigitalTachometerAnalyzer(double[] TachoEdgeTimes, double ppRevolution = 1)
        {
            // Cloned, so later changes to the caller's array do not alter the analysis.
            rawEdgeTimes = (double[])TachoEdgeTimes.Clone();
            PulsePerRevolution = ppRevolution;
        }

        
        /// <summary>
        /// 根据设定间隔抽取出统一间隔的测速信号数组
        /// </summary>
        public void Analyze(double ppRevolutionAfterDecimation, int decimationFactor = 1)
        {
            //数据判读与补全
            int nAddedEvents = 0;    //判读处数据补全信号次数
            double dt_current = 0;
            double dt1 = 0;
            double dt2 = 0;

            List<double> ed = new List<double>();

            for (int i = 0; i < rawEdgeTimes.Length; i++)
            {
                //首尾处
                if (i==0)
                {
                    ed.Add(rawEdgeTimes[i]);
                    // The reference interval starts as the first edge interval.
                    dt_current = rawEdgeTimes.Length > 1 ? rawEdgeTimes[1] - rawEdgeTimes[0] : 0;
                }
                else if (i< rawEdgeTimes.Length-1)
                {
                    // dt1 keeps edge i, and dt2 bridges it by going straight to edge i+1;
                    // whichever is nearer the reference wins. Example: with a reference of 10 ms
                    // and edges at 0, 10, 13 and 20 ms, edge 13 gives dt1 = 3 and dt2 = 10, so 13
                    // is dropped and 20 is kept.
                    dt1 = rawEdgeTimes[i] - rawEdgeTimes[i - 1];
                    dt2 = rawEdgeTimes[i + 1] - rawEdgeTimes[i - 1];
                    //数据缺失处
                    if (Math.Abs(dt1 - dt_current) > Math.Abs(dt2 - dt_current))
                    {
                        //跳过该事件，连接下一个事件
                        i = i + 1;
                        ed.Add(rawEdgeTimes[i]);
                        dt_current = dt2;
                        nAddedEvents = nAddedEvents + 1;
                    }
                    else
                    {
                        ed.Add(rawEdgeTimes[i]);
                        dt_current = dt1;
                    }
                }
                else
                {
                    dt1 = rawEdgeTimes[i] - rawEdgeTimes[i-1];
                    ed.Add(rawEdgeTimes[i]);
                    dt_current = dt1;
                }

            }

            // Integer division drops a trailing partial group; the kept edges are 0, d, 2d and so
            // on.
            int TachoResultLen = ed.Count / decimationFactor;

            TachoSpeedTime = new double[TachoResultLen];

            for (int i = 0; i < TachoResultLen; i++)
            {
                TachoSpeedTime[i] = ed[i * decimationFactor];
            }


            //抽取结果
            double[] dt_ref = new double[TachoResultLen - 1];
            for (int i = 0; i < TachoResultLen - 1; i++)
            {
                dt_ref[i] = TachoSpeedTime[i + 1] - TachoSpeedTime[i];
            }

            PulsePerRevolution = ppRevolutionAfterDecimation;

            if (TachoSpeedTime.Length < 5)
            {
                throw new Exception("测速器数据不足5圈，无法处理");
            }

            TachoSpeedRPM = new double[TachoSpeedTime.Length];

            for (int i = 1; i < TachoSpeedTime.Length - 1; i++)
            {
                // Edges i−1 and i+1 are two pulses, or 2/PulsePerRevolution revolutions, apart.
                // Example: one pulse per revolution and a 0.04 s gap give 60 × 2 / 0.04 = 3000
                // RPM.
                TachoSpeedRPM[i] = 60d * (2 / PulsePerRevolution) / (TachoSpeedTime[i + 1] - TachoSpeedTime[i - 1]);
            }
            // End points lack a neighbour on one side and copy the adjacent speed.
            TachoSpeedRPM[0] = TachoSpeedRPM[1];
            TachoSpeedRPM[TachoSpeedTime.Length - 1] = TachoSpeedRPM[TachoSpeedTime.Length - 2];

        }

    }
}
