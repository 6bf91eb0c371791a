/*
 * Counts fatigue cycles in a signal by rainflow counting. Analysis reduces the signal to its
 * turning points, runs the four-point stack method to pair them into full cycles and leftover half
 * cycles, converts the cycles' sample indices to seconds, and bins the cycle counts into a
 * mean-by-range matrix with its bin edges. The indices of the turning points are returned as well.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZendaRio.JY.DSP.SoundVibration
{
    public static class RainflowCounter
    {
        public static RainflowResult Analysis(double[] signal, double sampleRate = 1.0, int numOfBins = 16)
        {
            // Three samples give ExtractPeaksValleys at least one interior point to test.
            if (signal == null || signal.Length < 3)
            {
                throw new ArgumentException("信号长度必须≥3");
            }

            List<double> pvVals = new List<double>();
            List<int> pvIdx = new List<int>();
            ExtractPeaksValleys(signal, pvVals, pvIdx);

            List<RainflowCycle> cyclesList = new List<RainflowCycle>();
            // Cycles hold sample indices until the loop below divides them by the sample rate.
            RainflowASTMStandard(pvVals, pvIdx, cyclesList);

            for (int i =0 ; i < cyclesList.Count; i++)
            {
                cyclesList[i].StartTime /= sampleRate;
                cyclesList[i].StopTime /= sampleRate;
            }

            double[,] rmMatrix;
            double[] rangeBins;
            double[] meanBins;
            ComputeMatrix(cyclesList, out rmMatrix, out rangeBins, out meanBins, numOfBins);

            RainflowResult result = new RainflowResult
            {
                Cycles = cyclesList.ToArray(),
                PeakValleyIndices = pvIdx.ToArray(),
                RainflowMatrix = rmMatrix,
                RangeBins = rangeBins,
                MeanBins = meanBins,
            };
            return result;
        }

        private static void ComputeMatrix(List<RainflowCycle> cycles,
                                         out double[,] matrix,
                                         out double[] rangeBins,
                                         out double[] meanBins,
                                         int nBins = 16)
        {
            // Rows index mean bins and columns index range bins; each edge array has nBins + 1
            // entries.
            matrix = new double[nBins, nBins];
            rangeBins = new double[nBins + 1];
            meanBins = new double[nBins + 1];

            // With no cycles, the matrix and both edge arrays stay all zero.
            if (cycles.Count == 0) return;

            double maxRange = 0.0;
            double minMean = double.MaxValue;
            double maxMean = double.MinValue;
            foreach (var c in cycles)
            {
                if (c.Range > maxRange) maxRange = c.Range;
                if (c.Mean < minMean) minMean = c.Mean;
                if (c.Mean > maxMean) maxMean = c.Mean;
            }
            // A zero largest range or zero mean span is replaced by 1, so the bin division cannot
            // divide by zero. For example, if every cycle has mean 2, the 16 mean bins have edges
            // 2, 2.0625, … 3.
            if (maxRange == 0) maxRange = 1.0;
            double meanSpan = maxMean - minMean;
            if (meanSpan == 0) meanSpan = 1.0;

            for (int i = 0; i <= nBins; i++)
            {
                // Range edges start at zero rather than at the smallest range, while mean edges
                // run exactly from the smallest mean to the largest.
                rangeBins[i] = maxRange * i / nBins;
                meanBins[i] = minMean + meanSpan * i / nBins;
            }

            foreach (var c in cycles)
            {
                // A value lands in bin floor(value / width). With maxRange 10 and 16 bins, range 3
                // gives 4.8, so bin 4. Range 10 gives 16, which is clamped to the last bin, 15, so
                // the largest cycle is still counted.
                int rIdx = (int)(c.Range / maxRange * nBins);
                int mIdx = (int)((c.Mean - minMean) / meanSpan * nBins);
                if (rIdx >= nBins) rIdx = nBins - 1;
                if (mIdx >= nBins) mIdx = nBins - 1;
                if (rIdx < 0) rIdx = 0;
                if (mIdx < 0) mIdx = 0;
                // Adds the cycle's count, so a full cycle weighs 1 and a half cycle 0.5.
                matrix[mIdx, rIdx] += c.Count;
            }
        }

        /// <summary>
        /// Keeps the first and last samples plus each strict local maximum or minimum. For 0, 2, 2,
        /// 1, 3 the values kept are 0, 2, 1, 3 at indices 0, 2, 3, 4.
        /// </summary>
        private static void ExtractPeaksValleys(double[] sig, List<double> outVals, List<int> outIdx)
        {
            outVals.Clear();
            outIdx.Clear();
            int n = sig.Length;
            outVals.Add(sig[0]);
            outIdx.Add(0);
            double a = sig[0];
            for (int i = 1; i < n - 1; i++)
            {
                double b = sig[i], c = sig[i + 1];
                // A run of equal samples is one turning point, at its last sample, judged against
                // the values before and after the run (a holds the value before it).
                if (b == c) continue;
                if ((b > a && b > c) || (b < a && b < c))
                {
                    outVals.Add(b);
                    outIdx.Add(i);
                }
                a = b;
            }
            outVals.Add(sig[n - 1]);
            outIdx.Add(n - 1);
        }

        /// <summary>
        /// Pairs a turning-point value with its sample index so cycles can report where they start
        /// and stop.
        /// </summary>
        private class Point
        {
            public double Val;
            public int Idx;
            public Point(double val, int idx)
            {
                Val = val;
                Idx = idx;
            }
        }

        private static void RainflowASTMStandard(List<double> pv, List<int> idx,
                                                List<RainflowCycle> cycles)
        {
            List<Point> stack = new List<Point>();
            for (int i = 0; i < pv.Count; i++)
            {
                stack.Add(new Point(pv[i], idx[i]));
                while (stack.Count >= 4)
                {
                    int S = stack.Count;
                    var p0 = stack[S - 4];
                    var p1 = stack[S - 3];
                    var p2 = stack[S - 2];
                    var p3 = stack[S - 1];

                    double R0 = Math.Abs(p1.Val - p0.Val);
                    double R1 = Math.Abs(p2.Val - p1.Val);
                    double R2 = Math.Abs(p3.Val - p2.Val);

                    // When the middle range is no larger than both neighbours, p1 and p2 close a
                    // full cycle and are removed, joining p0 to p3. For 0, 5, 3, 6 the ranges are
                    // 5, 2 and 3, so a cycle of range 2 and mean 4 is counted and the stack
                    // becomes 0, 6. The while loop then rechecks the new top four.
                    if (R1 <= R0 && R1 <= R2)
                    {
                        AddCycle(cycles, 1, R1, (p1.Val + p2.Val) * 0.5, p1.Idx, p2.Idx);
                        stack.RemoveAt(S - 2);
                        // Removing S - 2 first keeps index S - 3 pointing at p1.
                        stack.RemoveAt(S - 3);
                    }
                    else
                    {
                        break;
                    }
                }
            }
            // Whatever is left on the stack is the residue, and each adjacent pair in it counts as
            // a half cycle.
            for (int i = 0; i < stack.Count - 1; i++)
            {
                var p1 = stack[i];
                var p2 = stack[i + 1];
                double R = Math.Abs(p2.Val - p1.Val);
                double mean = (p1.Val + p2.Val) * 0.5;
                AddCycle(cycles, 0.5, R, mean, p1.Idx, p2.Idx);
            }
        }

        private static void AddCycle(List<RainflowCycle> cycles, double count, double range, double mean, int s, int e)
        {
            // Start and stop are ordered so StartTime is never greater than StopTime.
            int ss = Math.Min(s, e);
            int ee = Math.Max(s, e);
            var cycle = new RainflowCycle
            {
                Count = count,
                Range = range,
                Mean = mean,
                StartTime = ss,
                StopTime = ee,
            };
            cycles.Add(cycle);
        }
    }

    public class RainflowResult
    {
        public RainflowCycle[] Cycles { get; set; }
        public double[,] RainflowMatrix { get; set; }
        public double[] RangeBins { get; set; }
        public double[] MeanBins { get; set; }
        public int[] PeakValleyIndices { get; set; }

        /// <summary>
        /// Every field defaults to an empty array except Cycles, which is null until Analysis fills
        /// it.
        /// </summary>
        public RainflowResult()
        {
            Cycles = null;
            RainflowMatrix = new double[0, 0];
            RangeBins = new double[0];
            MeanBins = new double[0];
            PeakValleyIndices = new int[0];
        }
    }
    /// <summary>
    /// 单个雨流循环
    /// </summary>
    public class RainflowCycle
    {
        public double Count;
        public double Range;
        public double Mean;
        public double StartTime;
        public double StopTime;

        public RainflowCycle() { }
    }
}
