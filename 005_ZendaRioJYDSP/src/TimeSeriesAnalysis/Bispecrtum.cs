using ZendaRio.JY.DSP.Fundamental;
using System;
using System.Numerics;

namespace ZendaRio.JY.DSP.TimeSeriesAnalysis
{
    /// <summary>
    /// Static helpers for single-frame bispectra. The class name is spelled "Bispecrtum", and
    /// AveragedBispectrumTask and BicoherenceTask call it by that spelling.
    /// </summary>
    public static class Bispecrtum
    {
        /// <summary>
        /// 计算单帧数据的双谱。双谱矩阵的每一行对应单一频率分量，每一列对应单一频率相位耦合系数。
        /// </summary>
        /// <param name="x">输入待计算信号</param>
        /// <param name="sampleRate">信号采样率</param>
        /// <param name="windowType">矩形窗 = 1,        //矩形同步窗，不进行幅值修正
        ///汉宁窗 = 2,        //汉宁窗，进行幅值修正，不进行能量修正
        ///平顶窗 = 3,       //平顶窗，进行幅值修正，不进行能量修正，用于高精度幅值读取
        ///布莱克曼窗,   //具有最低的泄露,但是主瓣最宽
        ///布莱克曼哈里斯, //更平滑的主瓣,但幅值精度不如平顶窗  
        ///蒙塔诺洪窗    //特性介于布莱克曼哈里斯窗和平顶窗之间  
        ///BartlettWindow=7,	// Triangular with nulls at end
        ///ChebyshevWindow = 8, //在过渡区域反复连续衰减后又上升的特性，在通带与阻带特性较好。
        ///ConfinedGaussian = 9,
        ///DolphChebyshevWindow = 10, //多奇夫-修比雪夫窗的频谱旁瓣电平保持一定值，在主瓣宽度相同的条件下，频谱的旁瓣电平最低
        ///GaussianWindow = 11,
        ///TaylorWindow = 12 //Taylor窗的主瓣宽度是给定的，因而具有最好的主瓣附近旁瓣电平的特性，其主瓣分辨率比Dolph窗较差
        /// </param>
        /// <param name="dBOn">是否将计算的双谱矩阵值转换为dB</param>
        /// <param name="bispectrum">双谱矩阵</param>
        /// <param name="frequencyBins">双谱矩阵对应的频率刻度</param>
        public static void GetBispectrum(double[] x, double sampleRate, WindowType windowType, bool dBOn, ref double[,] bispectrum, ref double[] frequencyBins)
        {
            // Frequency bins depend only on x.Length and sampleRate, so they match the matrix size
            // of x.Length / 2 + 1 for any input.
            GetBispectrum(x, windowType, dBOn, ref bispectrum);
            GetFrequencyBins(sampleRate, x.Length, out frequencyBins);
        }
        /// <summary>
        /// 计算单帧数据的双谱。双谱矩阵的每一行对应单一频率分量，每一列对应单一频率相位耦合系数。
        /// </summary>
        /// <param name="x">输入待计算信号</param>
        /// <param name="windowType">矩形窗 = 1,        //矩形同步窗，不进行幅值修正
        ///汉宁窗 = 2,        //汉宁窗，进行幅值修正，不进行能量修正
        ///平顶窗 = 3,       //平顶窗，进行幅值修正，不进行能量修正，用于高精度幅值读取
        ///布莱克曼窗,   //具有最低的泄露,但是主瓣最宽
        ///布莱克曼哈里斯, //更平滑的主瓣,但幅值精度不如平顶窗  
        ///蒙塔诺洪窗    //特性介于布莱克曼哈里斯窗和平顶窗之间  
        ///BartlettWindow=7,	// Triangular with nulls at end
        ///ChebyshevWindow = 8, //在过渡区域反复连续衰减后又上升的特性，在通带与阻带特性较好。
        ///ConfinedGaussian = 9,
        ///DolphChebyshevWindow = 10, //多奇夫-修比雪夫窗的频谱旁瓣电平保持一定值，在主瓣宽度相同的条件下，频谱的旁瓣电平最低
        ///GaussianWindow = 11,
        ///TaylorWindow = 12 //Taylor窗的主瓣宽度是给定的，因而具有最好的主瓣附近旁瓣电平的特性，其主瓣分辨率比Dolph窗较差
        /// </param>
        /// <param name="dBOn">是否将计算的双谱矩阵值转换为dB</param>
        /// <param name="bispectrum">双谱矩阵</param>
        public static void GetBispectrum(double[] x, WindowType windowType, bool dBOn, ref double[,] bispectrum)
        {
            Complex[,] dataBFFT = null;
            GetBispectrum(x, windowType, ref dataBFFT);
            // An empty or null complex result makes the output null, so callers must check the
            // output before indexing it.
            if (dataBFFT != null && dataBFFT.Length > 0)
            {
                // The caller's array is reused when its shape already matches, so repeated calls
                // on the same frame length do not allocate.
                if (bispectrum == null || bispectrum.GetLength(0) != dataBFFT.GetLength(0) || 
                    bispectrum.GetLength(1) != dataBFFT.GetLength(1))
                    bispectrum = new double[dataBFFT.GetLength(0), dataBFFT.GetLength(1)];
                for (int i = 0; i < dataBFFT.GetLength(0); i++)
                {
                    for (int j = 0; j < dataBFFT.GetLength(1); j++)
                    {
                        bispectrum[i, j] = dataBFFT[i, j].Magnitude;
                        if (dBOn)
                        {
                            // A zero magnitude gives -Infinity here, because unlike the averaged
                            // tasks this path does not clamp to 1e-15 first.
                            bispectrum[i, j] = 10 * Math.Log10(bispectrum[i, j]);
                        }
                    }
                }
            }
            else
                bispectrum = null;
        }
        /// <summary>
        /// 计算单帧数据的双谱（结果为复数）。双谱矩阵的每一行对应单一频率分量，每一列对应单一频率相位耦合系数。
        /// </summary>
        /// <param name="x">输入待计算信号</param>
        /// <param name="windowType">矩形窗 = 1,        //矩形同步窗，不进行幅值修正
        ///汉宁窗 = 2,        //汉宁窗，进行幅值修正，不进行能量修正
        ///平顶窗 = 3,       //平顶窗，进行幅值修正，不进行能量修正，用于高精度幅值读取
        ///布莱克曼窗,   //具有最低的泄露,但是主瓣最宽
        ///布莱克曼哈里斯, //更平滑的主瓣,但幅值精度不如平顶窗  
        ///蒙塔诺洪窗    //特性介于布莱克曼哈里斯窗和平顶窗之间  
        ///BartlettWindow=7,	// Triangular with nulls at end
        ///ChebyshevWindow = 8, //在过渡区域反复连续衰减后又上升的特性，在通带与阻带特性较好。
        ///ConfinedGaussian = 9,
        ///DolphChebyshevWindow = 10, //多奇夫-修比雪夫窗的频谱旁瓣电平保持一定值，在主瓣宽度相同的条件下，频谱的旁瓣电平最低
        ///GaussianWindow = 11,
        ///TaylorWindow = 12 //Taylor窗的主瓣宽度是给定的，因而具有最好的主瓣附近旁瓣电平的特性，其主瓣分辨率比Dolph窗较差
        /// </param>
        /// <param name="bispectrum">双谱矩阵（复数）</param>
        public static void GetBispectrum(double[] x, WindowType windowType, ref Complex[,] bispectrum)
        {
            // One-sided spectrum: with N = 1024 samples there are 513 bins, 0 through Nyquist.
            Complex[] spectrum = new Complex[x.Length / 2 + 1];
            Spectrum.AdvanceComplexFFT(x, windowType, ref spectrum);
            int spectrumLength = spectrum.Length;
            int dataLength = x.Length;
            if (bispectrum == null || bispectrum.GetLength(0) != spectrumLength ||
                bispectrum.GetLength(1) != spectrumLength)
                bispectrum = new Complex[spectrumLength, spectrumLength];
            int index = 0;
            for (int i = 0; i < spectrumLength; i++)
            {
                for (int j = 0; j < spectrumLength; j++)
                {
                    index = i + j;
                    // The sum bin i + j lies beyond the one-sided spectrum. For real input X[N -
                    // k] = conj(X[k]), so the bin at N - (i + j) is used unconjugated. Example:
                    // with N = 8 (5 bins), i = 3 and j = 4 give index 7, mirrored to 1.
                    if (index >= spectrumLength)
                    {
                        index = dataLength - index;
                        bispectrum[i, j] = spectrum[i] * spectrum[j] * spectrum[index];
                    }
                    else
                    {
                        // Standard bispectrum term X(f1)·X(f2)·X*(f1 + f2).
                        bispectrum[i, j] = spectrum[i] * spectrum[j] * Complex.Conjugate(spectrum[index]);
                    }
                }
            }
        }
        /// <summary>
        /// 获取双谱矩阵对应的频率刻度
        /// </summary>
        /// <param name="sampleRate">数据采样率</param>
        /// <param name="waveformLength">数据点数，在这里主要用来确定双谱矩阵的范围（频率阶数）</param>
        /// <param name="frequencyBins">输出的频率刻度</param>
        public static void GetFrequencyBins(double sampleRate, int waveformLength, out double[] frequencyBins)
        {
            // The axis has N / 2 + 1 entries, matching the bispectrum rows and columns. Example:
            // fs = 1000 and N = 1000 give 501 bins at 1 Hz spacing.
            frequencyBins = new double[waveformLength / 2 + 1];
            // Integer N in the denominator converts to double, so df is fractional. N = 0 gives
            // Infinity.
            double df = sampleRate / waveformLength;
            for (int i = 0; i < frequencyBins.Length; i++)
            {
                frequencyBins[i] = i * df;
            }
        }
        /// <summary>
        /// 获取双谱频谱步进值
        /// </summary>
        /// <param name="sampleRate">数据采样率</param>
        /// <param name="waveformLength">数据点数</param>
        /// <returns></returns>
        public static double GetFrequencyStep(double sampleRate, int waveformLength)
        {
            return sampleRate / waveformLength;
        }
    }
}
