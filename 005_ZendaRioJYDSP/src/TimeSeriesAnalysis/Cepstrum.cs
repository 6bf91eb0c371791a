/*
 * Computes real, short-time and complex cepstra. RealCepstrum windows a frame, zero-pads it, takes
 * the log of the scaled amplitude spectrum and transforms it back. ShortTimeCepstrumTransform
 * repeats this on sliding frames to build a time-by-quefrency matrix. ForwardCepstrumTransform and
 * InverseCepstrumTransform form a pair: the forward step keeps the log magnitude and the unwrapped
 * phase minus a linear trend, and returns the trend's end values as dc and nyquist. The inverse
 * step needs those two values to restore the trend and rebuild the signal.
 */
using ZendaRio.JY.DSP.Fundamental;
using System;

namespace ZendaRio.JY.DSP.TimeSeriesAnalysis
{
    /// <summary>
    /// 倒谱函数，https://en.wikipedia.org/wiki/Cepstrum
    /// </summary>
    public static class Cepstrum
    {
        /// <summary>
        /// 对给定的单帧信号，计算其实数倒频
        /// </summary>
        /// <param name="x">输入单帧信号</param>
        /// <param name="window">计算使用的窗类型</param>
        /// <param name="cepstrum">输出倒频结果</param>
        public static void RealCepstrum(double[] x, WindowType window, ref double[] cepstrum)
        {
            int dataLength = x.Length;
            // Sized to the frame so GetWindow returns one coefficient per sample, together with
            // gain and enbw.
            double[] win = new double[dataLength];
            double gain = 0, enbw = 0;
            Window.GetWindow(window, ref win, out gain, out enbw);
            // A 256-sample frame becomes 512 points with a zero tail, which gives 257 spectrum
            // bins.
            int fftPoints = dataLength * 2;//零填充以保证更精准的插值
            double[] xWindowed = new double[fftPoints];
            for (int i = 0; i < dataLength; i++)
            {
                xWindowed[i] = x[i] * win[i];
            }
            System.Numerics.Complex[] spec = new System.Numerics.Complex[fftPoints / 2 + 1];
            BasicFFT.RealFFT(xWindowed, ref spec);
            double mag = 0;
            // Each magnitude is scaled by 2/enbw before the log is taken.
            double coe = 2.0 / enbw;
            for (int i = 0; i < spec.Length; i++)
            {
                mag = spec[i].Magnitude * coe;
                // Adding 1e-10 to tiny magnitudes keeps the natural log finite at zero bins.
                if (mag < 1e-10)
                    mag = mag + 1e-10;
                mag = Math.Log(mag);
                // Only the log magnitude is kept and the phase is set to zero, which makes the
                // result a real cepstrum.
                spec[i] = new System.Numerics.Complex(mag, 0);
            }
            double[] cepDouble = new double[fftPoints];
            BasicFFT.RealIFFT(spec, ref cepDouble);
            // Only the first N of the 2N inverse samples are kept, and cepstrum is replaced by a
            // new array through ref.
            cepstrum = new double[dataLength];
            for (int i = 0; i < dataLength; i++)
            {
                cepstrum[i] = cepDouble[i];
            }
        }
        /// <summary>
        /// 短时倒频变换，返回时间-倒频矩阵
        /// </summary>
        /// <param name="x">输入信号</param>
        /// <param name="sampleRate">输入信号采样率</param>
        /// <param name="windowLength">窗长度</param>
        public static void ShortTimeCepstrumTransform(double[] x, double sampleRate, int windowLength, 
                                                    int timeStepLength, ref double[,] cepstrogram,
                                                    out double outputTimeStep, out double outputQueFrequencyStep,
                                                    WindowType window = WindowType.FlatTopWindow, bool dBOn = true)
        {
            // Frames are counted with integer division. 1000 samples with window 256 and step 128
            // give 744/128 = 5, plus 1, so 6 frames starting at 0, 128, … 640. The signal should
            // be at least windowLength long.
            int numOfFrames = (x.Length - windowLength) / timeStepLength + 1;
            int cepstrumLength = windowLength;
            cepstrogram = new double[numOfFrames, cepstrumLength];
            double[] frame = new double[windowLength];
            double[] frameCepstrum = new double[cepstrumLength];
            for (int i = 0; i < numOfFrames; i++)
            {
                int startIndex = i * timeStepLength;
                Array.Copy(x, startIndex, frame, 0, windowLength);
                // RealCepstrum gives frameCepstrum a new array on each frame.
                RealCepstrum(frame, window, ref frameCepstrum);
                for (int j = 0; j < frameCepstrum.Length; j++)
                {
                    // The dB form takes the absolute value first, because cepstrum values can be
                    // negative.
                    if (dBOn)
                        cepstrogram[i, j] = 20 * Math.Log10(Math.Abs(frameCepstrum[j]));
                    else
                        cepstrogram[i, j] = frameCepstrum[j];
                }
            }
            // The time step is the spacing in seconds between frame starts. The quefrency step is
            // one sample period, because a cepstrum index is a lag in samples.
            outputTimeStep = timeStepLength / sampleRate;
            outputQueFrequencyStep = 1.0 / sampleRate;
        }

        /// <summary>
        /// 正向倒频——解卷云处理
        /// </summary>
        /// <param name="x">输入的时域信号</param>
        /// <param name="cepstrum">解卷云(时域)</param>
        /// <param name="dc">输出信号的DC分量</param>
        /// <param name="nyquist">输出信号的Nyquist频点的相位</param>
        public static void ForwardCepstrumTransform(double[] x, ref double[] cepstrum, out double dc, out double nyquist)
        {
            int dataLength = x.Length;
            int spectrumLength = dataLength / 2 + 1;
            //先计算信号的单边线性复频谱
            System.Numerics.Complex[] spectrum = new System.Numerics.Complex[spectrumLength];
            // No window is applied here, unlike in RealCepstrum.
            BasicFFT.RealFFT(x, ref spectrum);
            double[] magn = new double[spectrumLength];
            double[] phase = new double[spectrumLength];
            double[] nonLinearPhase = new double[spectrumLength];
            double twopi = 2.0 * Math.PI;
            for (int i = 0; i < spectrumLength; i++)
            {
                magn[i] = spectrum[i].Magnitude;
                if (magn[i] < 1e-10)
                    magn[i] = magn[i] + 1e-10;
                phase[i] = spectrum[i].Phase;
                //计算非线性相位的修正
                if (i > 0)
                {
                    // Each phase is moved by whole turns until it lies within π of the previous,
                    // already unwrapped phase, so the phase curve has no 2π jumps.
                    while (phase[i] - phase[i - 1] > Math.PI)
                    {
                        phase[i] = phase[i] - twopi;
                    }
                    while (phase[i] - phase[i - 1] < -Math.PI)
                    {
                        phase[i] = phase[i] + twopi;
                    }
                }
            }
            //幅值求对数
            for (int i = 0; i < spectrumLength; i++)
            {
                magn[i] = Math.Log(magn[i]);
            }
            dc = phase[0]; //信号的零相位
            double delta = 0;
            // The linear trend runs from bin 0 to the last bin. For N = 8, delta = (phase[4] −
            // phase[0]) / 4, so the adjusted phase is zero at both ends.
            if (dataLength % 2 == 0)
            {
                nyquist = phase[dataLength / 2];  //偶数个数据点，最后一个为谐波对象
                delta = (nyquist - dc) / (dataLength / 2);
            }
            else
            {
                nyquist = phase[dataLength / 2]; //奇数个数据点，nyquist不存在，倒数第二个点作为近似
                delta = (nyquist - dc) / (dataLength / 2 + 0.5);
            }
            for (int i = 0; i < spectrumLength; i++)
            {
                nonLinearPhase[i] = phase[i] - i * delta - dc;
            }
            //y本身有回绕，可以认为nonLinearPhase是一个非线性的相位移动过程
            System.Numerics.Complex[] z = new System.Numerics.Complex[spectrumLength];
            for (int i = 0; i < spectrumLength; i++)
            {
                // The real part holds the log magnitude and the imaginary part the adjusted phase,
                // which together form the log of the spectrum with the linear phase removed.
                z[i] = new System.Numerics.Complex(magn[i], nonLinearPhase[i]);
            }
            //IFFT
            double[] cepDouble = new double[dataLength];
            // The inverse real FFT of this log spectrum gives the complex cepstrum.
            BasicFFT.RealIFFT(z, ref cepDouble);
            cepstrum = new double[dataLength];
            for (int i = 0; i < dataLength; i++)
            {
                cepstrum[i] = cepDouble[i];
            }
        }

        /// <summary>
        /// 逆倒频变换——用解卷云重合成信号
        /// </summary>
        /// <param name="cepstrum">输入解卷云(时域)</param>
        /// <param name="x">重合成信号</param>
        public static void InverseCepstrumTransform(double[] cepstrum, double dc, double nyquist, ref double[] x)
        {
            int dataLength = cepstrum.Length;
            int spectrumLength = dataLength / 2 + 1;
            //先计算信号的单边线性复频谱
            System.Numerics.Complex[] spectrum = new System.Numerics.Complex[spectrumLength];
            // A forward FFT of the cepstrum recovers the log magnitude in the real part and the
            // adjusted phase in the imaginary part.
            BasicFFT.RealFFT(cepstrum, ref spectrum);
            double[] magn = new double[spectrumLength];
            double[] phase = new double[spectrumLength];
            // The slope is rebuilt over N/2 bins, which for odd N equals the forward's N/2 + 0.5
            // because N/2.0 keeps the half.
            double delta = (nyquist - dc) / (dataLength / 2.0);
            double temp = 0.0;
            double m = 0.0;
            for (int i = 0; i < spectrumLength; i++)
            {
                // Adds back the dc offset and the linear slope that the forward step removed.
                temp = spectrum[i].Imaginary + dc + delta * i;
                magn[i] = spectrum[i].Real;
                phase[i] = temp;
                // Exponentiating the log magnitude restores the amplitude.
                m = Math.Exp(spectrum[i].Real);
                spectrum[i] = System.Numerics.Complex.FromPolarCoordinates(m, temp);
            }
            double[] xDouble = new double[dataLength];
            BasicFFT.RealIFFT(spectrum, ref xDouble);
            // The caller's array is reused when it has the right length.
            if (x == null || x.Length != dataLength)
                x = new double[dataLength];
            for (int i = 0; i < dataLength; i++)
            {
                x[i] = xDouble[i];
            }
        }
    }
}
