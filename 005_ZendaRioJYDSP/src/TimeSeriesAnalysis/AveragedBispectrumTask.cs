/*
 * Averages bispectrum magnitudes over a stream of equal-length frames. Process computes each
 * frame's complex bispectrum through Bispecrtum.GetBispectrum and adds its magnitude into a
 * running sum. GetAveragedBispectrum divides that sum by the frame count and can convert the
 * result to dB. The first frame after construction or Reset fixes the frame length, matrix size
 * and frequency axis, and later frames must match it.
 */
using ZendaRio.JY.DSP.Fundamental;
using System;
using System.Numerics;

namespace ZendaRio.JY.DSP.TimeSeriesAnalysis
{
    public class AveragedBispectrumTask
    {
        Complex[,] _B;//双谱计算结果
        /// <summary>
        /// Summed magnitudes sit in the real part and the imaginary parts stay zero, so Magnitude
        /// later returns the sum itself.
        /// </summary>
        Complex[,] _cumulativeB;//双谱平均结果
        int _cumulationCount;//样本累加次数
        WindowType _windowType;//加窗类型
        int _spectrumLength;//双谱谱线数
        /// <summary>
        /// Set by the first frame. GetFrequencyBins reads it, so Process has to run first.
        /// </summary>
        int _waveformLength;//输入数据长度

        public WindowType WindowType
        {
            get
            {
                return _windowType;
            }

            set
            {
                _windowType = value;
            }
        }

        public int CumulationCount
        {
            get
            {
                return _cumulationCount;
            }
        }

        public AveragedBispectrumTask(WindowType windowType)
        {
            _windowType = windowType;
            Reset();
            _cumulationCount = 0;
        }

        /// <summary>
        /// Clears only the running sum and the count. The next Process call reads the frame length
        /// again and reallocates the matrices.
        /// </summary>
        public void Reset()
        {
            _cumulativeB = null;
            _cumulationCount = 0;
        }

        public void Process(double[] x)
        {
            if (x == null || x.Length == 0)
                throw new ArgumentException("双谱计算输入数据长度必须>0");
            if (_cumulationCount == 0)
            {
                _waveformLength = x.Length;
                // One-sided spectrum length: 1024 samples give 513 lines and a 513 by 513 matrix.
                _spectrumLength = x.Length / 2 + 1;
                _cumulativeB = new Complex[_spectrumLength, _spectrumLength];
                _B = new Complex[_spectrumLength, _spectrumLength];
            }
            else
            {
                if (_waveformLength != x.Length)
                    throw new ArgumentException("双谱计算输入数据长度必须保持一致不变");
            }
            Bispecrtum.GetBispectrum(x, _windowType, ref _B);
            for (int i = 0; i < _spectrumLength; i++)
            {
                for (int j = 0; j < _spectrumLength; j++)
                {
                    // Magnitudes are added rather than complex values, so frames whose phases
                    // differ do not cancel.
                    _cumulativeB[i, j] += _B[i, j].Magnitude;
                }
            }
            _cumulationCount++;
        }
        /// <summary>
        /// 获取平均频谱
        /// </summary>
        /// <param name="dBOn">是否将计算的双谱矩阵平均值转换为dB</param>
        /// <param name="avgBispectrum">输出平均频谱</param>
        public void GetAveragedBispectrum(bool dBOn, ref double[,] avgBispectrum)
        {
            if (_cumulationCount > 0)
            {
                // The caller's matrix is reused when its size fits; otherwise a new one is
                // assigned through ref.
                if (avgBispectrum == null || avgBispectrum.GetLength(0) != _spectrumLength || 
                    avgBispectrum.GetLength(1) != _spectrumLength)
                    avgBispectrum = new double[_spectrumLength, _spectrumLength];
                for (int i = 0; i < _spectrumLength; i++)
                {
                    for (int j = 0; j < _spectrumLength; j++)
                    {
                        avgBispectrum[i, j] = _cumulativeB[i,j].Magnitude / _cumulationCount;
                        if (dBOn)
                        {
                            //处理极小值，避免出现-Infinity
                            if (avgBispectrum[i, j] < 1e-15)
                                avgBispectrum[i, j] = 1e-15;
                            avgBispectrum[i, j] = 10 * Math.Log10(avgBispectrum[i, j]);
                        }
                    }
                }
            }
            else
            {
                // With no frames processed, the output is null.
                avgBispectrum = null;
            }
        }
        /// <summary>
        /// 计算并输出当前平均频谱
        /// </summary>
        /// <param name="x">输入数据</param>
        /// <param name="dBOn">是否将计算的双谱矩阵平均值转换为dB</param>
        /// <param name="avgBispectrum">输出平均频谱矩阵</param>
        public void GetAveragedBispectrum(double[] x, bool dBOn, ref double[,] avgBispectrum)
        {
            // Adds x to the average before reading it, so each call raises the count by one.
            Process(x);
            GetAveragedBispectrum(dBOn, ref avgBispectrum);
        }
        /// <summary>
        /// 获取频谱矩阵频率轴
        /// </summary>
        /// <param name="sampleRate"></param>
        /// <returns></returns>
        public double[] GetFrequencyBins(double sampleRate)
        {
            double[] frequencyBins = null;
            Bispecrtum.GetFrequencyBins(sampleRate, _waveformLength, out frequencyBins);
            return frequencyBins;
        }
    }
}
