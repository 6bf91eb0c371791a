/*
 * Estimates bicoherence over a stream of equal-length frames. For every bin pair (i, j), Process
 * takes the frame's one-sided FFT and forms the product X(i)X(j), the spectrum value at bin i+j,
 * and the bispectrum. It adds the complex bispectrum and the squared magnitudes of both factors
 * into running sums. GetBicoherence divides the magnitude of the averaged bispectrum by the square
 * root of the two mean powers. The first frame after Reset fixes the frame length and the matrix
 * size, and later frames must match it.
 */
using ZendaRio.JY.DSP.Fundamental;
using System;
using System.Numerics;

namespace ZendaRio.JY.DSP.TimeSeriesAnalysis
{
    public class BicoherenceTask
    {
        Complex[,] _B;//双谱计算结果
        /// <summary>
        /// Per-frame product X(i)·X(j).
        /// </summary>
        Complex[,] _X1X2;
        /// <summary>
        /// Per-frame spectrum value at bin i+j, or at its mirror when i+j lies past the last bin.
        /// </summary>
        Complex[,] _X12;
        double[,] _cumulativeX1X2Sqr;
        double[,] _cumulativeX12Sqr;
        double[,] _cumulativeBSqr;
        /// <summary>
        /// A complex sum, so bispectrum phases that vary from frame to frame partly cancel, while a
        /// steady phase coupling keeps adding up.
        /// </summary>
        Complex[,] _cumulativeB;//双谱平均结果
        int _cumulationCount;//样本累加次数
        WindowType _windowType;//加窗类型
        int _spectrumLength;//双谱谱线数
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

        public BicoherenceTask(WindowType windowType)
        {
            _windowType = windowType;
            Reset();
        }

        public void Reset()
        {
            _cumulativeB = null;
            _cumulativeBSqr = null;
            _cumulativeX12Sqr = null;
            _cumulativeX1X2Sqr = null;
            _cumulationCount = 0;
        }

        public void Process(double[] x)
        {
            if (x == null || x.Length == 0)
                throw new ArgumentException("双谱计算输入数据长度必须>0");
            if (_cumulationCount == 0)
            {
                _waveformLength = x.Length;
                _spectrumLength = x.Length / 2 + 1;
                _cumulativeB = new Complex[_spectrumLength, _spectrumLength];
                _cumulativeBSqr = new double[_spectrumLength, _spectrumLength];
                _cumulativeX12Sqr = new double[_spectrumLength, _spectrumLength];
                _cumulativeX1X2Sqr = new double[_spectrumLength, _spectrumLength];
                _B = new Complex[_spectrumLength, _spectrumLength];
                _X1X2 = new Complex[_spectrumLength, _spectrumLength];
                _X12 = new Complex[_spectrumLength, _spectrumLength];
            }
            else
            {
                if (_waveformLength != x.Length)
                    throw new ArgumentException("双谱计算输入数据长度必须保持一致不变");
            }
            GetBispectrumWithComponentss(x, _windowType, ref _B, ref _X1X2, ref _X12);
            for (int i = 0; i < _spectrumLength; i++)
            {
                for (int j = 0; j < _spectrumLength; j++)
                {
                    _cumulativeB[i, j] += _B[i, j];
                    // z·conj(z) is |z|² with zero imaginary part, so its real part is the squared
                    // magnitude.
                    _cumulativeBSqr[i, j] += (_B[i, j] * (Complex.Conjugate(_B[i, j]))).Real;
                    _cumulativeX1X2Sqr[i, j] += (_X1X2[i, j] * (Complex.Conjugate(_X1X2[i, j]))).Real;
                    _cumulativeX12Sqr[i, j] += (_X12[i, j] * (Complex.Conjugate(_X12[i, j]))).Real;
                }
            }
            _cumulationCount++;
        }
        /// <summary>
        /// 获取平均双谱和
        /// </summary>
        /// <param name="dBOn">是否将计算的双谱矩阵平均值转换为dB</param>
        /// <param name="bicoherence">输出相干函数矩阵</param>
        public void GetBicoherence(bool dBOn, ref double[,] bicoherence)
        {
            // With no frames processed, the output matrix is left as it was passed in.
            if (_cumulationCount > 0)
            {
                if (bicoherence == null || bicoherence.GetLength(0) != _spectrumLength || bicoherence.GetLength(1) != _spectrumLength)
                    bicoherence = new double[_spectrumLength, _spectrumLength];
                for (int i = 0; i < _spectrumLength; i++)
                {
                    for (int j = 0; j < _spectrumLength; j++)
                    {
                        // Computes |mean B| / sqrt(mean|X(i)X(j)|² · mean|X(i+j)|²). Since |B|
                        // equals |X(i)X(j)|·|X(i+j)|, the Cauchy–Schwarz inequality keeps the
                        // result between 0 and 1. It reaches 1 only when B keeps the same phase
                        // across frames and the two factors keep a fixed magnitude ratio.
                        bicoherence[i, j] = _cumulativeB[i, j].Magnitude / _cumulationCount /
                                            Math.Sqrt(_cumulativeX1X2Sqr[i, j] / _cumulationCount *
                                            _cumulativeX12Sqr[i, j] / _cumulationCount);
                        if (dBOn)
                        {
                            //处理极小值，避免出现-Infinity
                            if (bicoherence[i, j] < 1e-15)
                                bicoherence[i, j] = 1e-15;
                            bicoherence[i, j] = 10 * Math.Log10(bicoherence[i, j]);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 计算并输出当前双谱相干
        /// </summary>
        /// <param name="x">输入数据</param>
        /// <param name="dBOn">是否将计算的双谱矩阵平均值转换为dB</param>
        /// <param name="bicoherence">输出相干函数矩阵</param>
        public void GetBicoherence(double[] x, bool dBOn, ref double[,] bicoherence)
        {
            // Adds x before computing, so each call raises the count by one.
            Process(x);
            GetBicoherence(dBOn, ref bicoherence);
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

        /// <summary>
        /// Uses the same per-bin arithmetic as Bispecrtum.GetBispectrum, and also returns the two
        /// factors that GetBicoherence divides by.
        /// </summary>
        private void GetBispectrumWithComponentss(double[] x, WindowType windowType, ref Complex[,] bispectrum,
                                                    ref Complex[,] spectrumX1X2, ref Complex[,] spectrum12)
        {
            Complex[] spectrum = new Complex[x.Length / 2 + 1];
            Spectrum.AdvanceComplexFFT(x, windowType, ref spectrum);
            int spectrumLength = spectrum.Length;
            int dataLength = x.Length;
            if (bispectrum == null || bispectrum.GetLength(0) != spectrumLength ||
                bispectrum.GetLength(1) != spectrumLength)
            {
                // All three matrices are reallocated together, but only the bispectrum's size is
                // checked.
                bispectrum = new Complex[spectrumLength, spectrumLength];
                spectrumX1X2 = new Complex[spectrumLength, spectrumLength];
                spectrum12 = new Complex[spectrumLength, spectrumLength];
            }
            int index = 0;
            for (int i = 0; i < spectrumLength; i++)
            {
                for (int j = 0; j < spectrumLength; j++)
                {
                    spectrumX1X2[i, j] = spectrum[i] * spectrum[j];
                    index = i + j;
                    if (index >= spectrumLength)
                    {
                        // For real input, X(N − k) is the conjugate of X(k), so a bin past the
                        // one-sided range is read from its mirror without conjugating. For N = 8
                        // the bins run 0 to 4, and i = j = 3 gives 6, which is read as bin 2.
                        index = dataLength - index;
                        bispectrum[i, j] = spectrumX1X2[i, j] * spectrum[index];
                    }
                    else
                    {
                        bispectrum[i, j] = spectrumX1X2[i, j] * Complex.Conjugate(spectrum[index]);
                    }
                    spectrum12[i, j] = spectrum[index];
                }
            }
        }
    }
}
