using MathNet.Numerics.LinearAlgebra.Double;
using MathNet.Numerics.Statistics;
using System;
using System.Linq;

namespace ZendaRio.JY.DSP.Utility.Spectrum
{
    public static class Distortion
    {
        /// <summary>
        /// Harmonic analysis attempts to identify distortion components (primarily harmonics and uncorrelated noise) 
        /// in a sinusoidal signal by subtracting a sine wave from the experimental waveform.The analysis includes 
        /// determining the power, amplitude, and phase of relevant components and can be performed for multiple harmonics.
        /// </summary>
        /// <returns></returns>
        public static (double Fundamental, double NonHarmonicRatio, double[] Harmonics) HarmonicAnalyzer(double[] x,double sampleRate, int highestHarmonic=19, double approxFreq = double.NaN, double freqWidth = 5,
             bool stopSearchAtNyquist = true)
        {
            if (highestHarmonic < 1)
                throw new Exception("最高谐波次数必须为正整数");
            // 对x做han窗的fft加窗校正，并查找峰值
            var xSpectrum = SingleTone.FFTWithHanning(x, true, true);
            var N = x.Length;
            var (fund, fundAmplitude, fundPhase) = SingleTone.ExtractSingleToneFromHanSpectrum(xSpectrum, sampleRate, N, approxFreq, freqWidth);
            // a is the number of fundamental cycles in the record. Example: N = 1000, fund = 50 Hz
            // and sampleRate = 1000 give 50 cycles.
            var a = x.Length * fund / sampleRate;
            // 做出基波信号，进行fft
            var fundamentalWave = SinePattern(x.Length, fundAmplitude, fundPhase, a);
            var fundamentalSpectrum = SingleTone.FFTWithHanning(fundamentalWave, true, true);
            // 从xSpectrum中减去基波分量
            var residualSpectrum = ArrayUtility.Substract(xSpectrum, fundamentalSpectrum);
            if (stopSearchAtNyquist)
            {
                // With the Nyquist stop, the count is trimmed so harmonics 2…n stay below
                // sampleRate/2. Example: fund = 100 and sampleRate = 1000 give floor(5) − 1 = 4
                // entries, for harmonics 2 to 5. In both branches the value becomes the number of
                // harmonics above the fundamental.
                if (sampleRate / fund <= highestHarmonic * 2)
                {
                    highestHarmonic = (int)(Math.Floor(sampleRate / fund / 2) - 1);
                }
                else
                {
                    highestHarmonic = highestHarmonic - 1;
                }
            }
            else
            {
                highestHarmonic = highestHarmonic - 1;
            }

            // A fundamental above sampleRate/4 makes this length 0 or negative. Harmonics beyond
            // Nyquist are folded back into band by AliasingTracker.
            var harm = new double[highestHarmonic];
            for (var i = 0; i < highestHarmonic; i++)
            {
                var harmonicFreq = AliasingTracker(sampleRate, (i + 2) * fund);
                harm[i] = SingleTone.ExtractSingleToneFromHanSpectrum(residualSpectrum, sampleRate, N, harmonicFreq, 0).Amplitude;
            }

            var sum = ArrayUtility.Power(harm, 2).Sum();
            var nonharmonicRatio = Math.Sqrt(sum) / fundAmplitude; //用谐波幅值表示非谐波幅值比例
            // The returned array is the magnitude of bin 0 of the residual, then the fundamental
            // amplitude, then harmonics 2 through highestHarmonic.
            harm = ArrayUtility.BuildArray(ArrayUtility.BuildArray(new[] { residualSpectrum[0].Magnitude }, new[] { fundAmplitude }), harm);
            return (fund, nonharmonicRatio, harm);
        }

        /// <summary>
        /// Folds a frequency into the range 0 to sampleRate/2. Example: sampleRate = 1000 and 1300
        /// Hz give 0.3, which is 300 Hz, while 1700 Hz gives 0.7, which folds to 300 Hz.
        /// </summary>
        internal static double AliasingTracker(double sampleRate, double realFreq)
        {
            var n = ArrayUtility.Mod(realFreq / sampleRate, 1);
            return ((n <= 0.5) ? n : (1 - n)) * sampleRate;
        }

        //Generate sine wave
        internal static double[] SinePattern(int samples, double amplitude = 1.0, double phase = 0, double cycles = 1)
        {
            if (samples <= 0)
                return new double[] { };
            var t = new double[samples]; //Array to store time axis values
            var wave = new double[samples]; //Array to store waveform

            for (int i = 0; i < samples; i++)
            {
                // The phase is in degrees, and cycles may be fractional, so the wave need not end
                // on a whole period.
                t[i] = 2 * Math.PI * cycles * i / samples + (Math.PI * phase / 180);

                wave[i] = amplitude * Math.Sin(t[i]);
            }
            return wave;
        }

        /// <summary>
        /// Calculate the spurious-free dynamic range (SFDR) of a single-tone signal.
        /// </summary>
        /// <param name="x">Signal for which to compute SFDR, specified as a vector in the time domain.</param>
        /// <param name="sampleRate">Number of samples per second of x, in hertz, specified as a positive scalar.</param>
        /// <param name="minSpurDistance">Minimum distance in frequency between the fundamental and an allowable spur</param>
        /// <returns></returns>
        public static (double SFDR, double Amplitude, double Frequency) SFDR(double[] x, double sampleRate = 1.0, int minSpurDistance = 0)
        {
            var w = Windows.Kaiser(x.Length, 38, false);
            var enbw = Windows.ENBW(w, sampleRate);
            var (pxx, freqVector) = SpectralEstimation.Periodogram(x, sampleRate, w, x.Length, FrequencyRange.OneSided, ExportMode.PowerSpectrumDensity, false);
            // Doubling bin 0 keeps the DC lobe the largest near 0 Hz, so the first search masks it
            // before the fundamental is sought.
            pxx[0] = 2 * pxx[0];

            var (_, _, _, dcStartIdx, dcStopIdx) = GetToneFromPSD(pxx, freqVector, enbw, 0);

            //Zero-out the DC component from the PSD
            if (dcStartIdx != -1 && dcStopIdx != -1)
            {
                for (var i = dcStartIdx; i <= dcStopIdx; i++)
                    pxx[i] = 0;
            }

            //GetTone from PSD /without/ DC
            var (fundPower, fundFreq, _, fundStartIdx, fundStopIdx) = GetToneFromPSD(pxx, freqVector, enbw, double.NaN);

            //Zero-out the fundamental from the PSD
            if (fundStartIdx != -1 && fundStopIdx != -1)
            {
                for (var i = fundStartIdx; i <= fundStopIdx; i++)
                    pxx[i] = 0;
            }

            //Zero-out all the samples within the min spur distance of the fundamental
            for (var i = 0; i < pxx.Length; i++)
            {
                // minSpurDistance is in hertz even though it is an int. Bins inside that distance
                // cannot be chosen as the spur.
                if (Math.Abs(freqVector[i] - fundFreq) < minSpurDistance)
                    pxx[i] = 0;
            }

            //Calculate the SFDR and it's associate frequency values
            var (_, spurIdx) = pxx.Max();
            var spurTone = GetToneFromPSD(pxx, freqVector, enbw, freqVector[spurIdx]);
            var spurPower = spurTone.ampl;

            // Both terms are powers, so 10·log10 gives the ratio in dB.
            var sfdr = 10 * Math.Log10(fundPower / spurPower);
            var spurPowerDb = 10 * Math.Log10(spurPower);
            var spurFreq = spurTone.tone;


            return (sfdr, spurPowerDb, spurFreq);
        }

        /// <summary>if the spectrum is calculated by YOUR FFT, use this method </summary>
        /// <param name="spectrum">power spectrum</param>
        /// <param name="f">frequency vector</param>
        /// <param name="minSpurDistance"></param>
        /// <returns></returns>
        public static (double SFDR, double Amplitude, double Frequency) SFDR(double[] spectrum, double[] f, int minSpurDistance = 0)
        {
            if (f[0] != 0)
                throw new Exception("必须为单边功率谱");
            // The caller's spectrum is modified in place, both by the DC doubling and by all the
            // zeroing below.
            spectrum[0] *= 2;
            // The end of DC is the first rising step of the spectrum. Every bin up to that point
            // is treated as DC skirt and zeroed.
            var dcStopIdx = Array.FindIndex(spectrum.Diff(), num => num > 0);
            if (dcStopIdx != -1)//some dc value found,zero-out the DC
            {
                for (var i = 0; i <= dcStopIdx; i++)
                    spectrum[i] = 0;
            }

            var (fundSpecAmplitude, fundIdx) = spectrum.Max();
            var fundFreq = f[fundIdx];

            // The fundamental's lobe extends left to the last falling step before the peak and
            // right to just before the first rise after it. If no such step exists, the lobe runs
            // to the edge.
            int fundStartIdx = Array.FindLastIndex(spectrum.SubArray(0, fundIdx).Diff(), i => i < 0);   // fund-based search
            var fundStopIdx = fundIdx +
                Array.FindIndex(spectrum.SubArray(fundIdx, spectrum.Length - fundIdx).Diff(), i => i > 0) - 1;
            if (fundStartIdx == -1)
                fundStartIdx = 0;
            if (fundStopIdx == -1)
                fundStopIdx = spectrum.Length - 1;

            // The mask grows to at least ±minSpurDistance Hz around the fundamental, but never
            // shrinks below the lobe itself.
            var spurStartIdx = Array.FindLastIndex(f, num => num <= (fundFreq - minSpurDistance));
            var spurStopIdx = Array.FindIndex(f, num => (fundFreq + minSpurDistance) < num);
            if ((spurStartIdx != -1) && (spurStartIdx < fundStartIdx))
                fundStartIdx = spurStartIdx;
            if ((spurStopIdx != -1) && (spurStopIdx > fundStopIdx))
                fundStopIdx = spurStopIdx;

            for (var i = fundStartIdx; i <= fundStopIdx; i++)
                spectrum[i] = 0;//Remove the fundamental from search range

            var (spurSpecAmplitude, spurIdx) = spectrum.Max();

            var sfdr = 10 * Math.Log10(fundSpecAmplitude / spurSpecAmplitude);
            spurSpecAmplitude = 10 * Math.Log10(spurSpecAmplitude);
            var spurFreq = f[spurIdx];

            return (sfdr, spurSpecAmplitude, spurFreq);
        }


        /// <summary>
        /// Calculate the signal-to-noise and distortion ratio (SINAD) of a single-tone signal.
        /// </summary>
        /// <param name="x">Signal for signal x specified as a vector in the time domain.</param>
        /// <param name="sampleRate">Number of samples per second of x, in hertz, specified as a positive scalar.</param>
        /// <returns></returns>
        public static (double SINAD, double Amplitude) SINAD(double[] x, double sampleRate = 1.0)
        {
            double xMean = x.Mean();
            // Removing the mean before windowing keeps DC leakage from spreading into the noise
            // estimate.
            x = x.Select(num => num - xMean).ToArray();
            var w = Windows.Kaiser(x.Length, 38, false);//The computations are based on the kaiser window
            var enbw = Windows.ENBW(w, sampleRate);

            var (pxx, freqVector) = SpectralEstimation.Periodogram(x, sampleRate, w, x.Length, FrequencyRange.OneSided, ExportMode.PowerSpectrumDensity, false);
            return ComputeSINAD(pxx, freqVector, enbw);
        }

        public static (double SINAD, double Amplitude) SINAD(double[] psd, double[] f)
        {
            if (f[0] != 0)
                throw new Exception("必须为单边功率谱");
            // The mean frequency step stands in for the window's equivalent noise bandwidth when
            // the window is unknown.
            var enbw = f.Diff().Mean();
            return ComputeSINAD(psd, f, enbw);
        }

        internal static (double SINAD, double Amplitude) ComputeSINAD(double[] psd, double[] w, double rbw)
        {
            // Doubling DC modifies the caller's array. The public overloads that take a PSD pass
            // it directly.
            psd[0] *= 2;

            //First, find DC (if it exists), compute the fundamental, and mask
            //out both of them. Compute the estimated noise density from the
            //remainder of the spectrum.
            var (_, _, _, dcStartIdx, dcStopIdx) = GetToneFromPSD(psd, w, rbw, 0);

            if (dcStartIdx != -1 && dcStopIdx != -1)
            {
                for (var i = dcStartIdx; i <= dcStopIdx; i++)
                    psd[i] = 0;
            }

            //Compute the noise estimate. Use the median of the PSD to ignore outliers.
            var (fundPower, _, _, fundStartIdx, fundStopIdx) = GetToneFromPSD(psd, w, rbw, double.NaN); //Power of the fundamental

            if (fundStartIdx != -1 && fundStopIdx != -1)
            {
                for (var i = fundStartIdx; i <= fundStopIdx; i++)
                    psd[i] = 0;
            }

            // Only bins that were not masked feed the median. If every bin was masked, the median
            // is taken over an empty set.
            var estimatedNoiseDensity = psd.Where(num => num > 0).ToArray().Median();

            psd = psd.Select(num =>
            {
                if (num == 0)
                    return estimatedNoiseDensity;
                return num;
            }).ToArray();

            var noise = SpectralFeature.BandPower(psd, w, null, PowerUnits.V2, 50);

            var sinad = 10 * Math.Log10(fundPower / noise);
            noise = 10 * Math.Log10(noise);

            return (sinad, noise);
        }

        /// <summary>
        /// Calculate the <paramref name="signal-to-noise"/> ratio of a single-tone signal.
        /// </summary>
        /// <param name="x">Signal for which to compute <paramref name="SNR"/>, specified as a vector in the time domain.</param>
        /// <param name="sampleRate"></param>
        /// <param name="nHarm">Number of harmonics to include in the noise calculation, specified as a positive integer.</param>
        /// <param name="omitAliases">Alias setting indicator, specified as the logical value false or true.</param>
        /// <returns></returns>
        public static (double SNR, double Amplitude) SNR(double[] x, double sampleRate = 1.0, int nHarm = 6, bool omitAliases = false)
        {
            double xMean = x.Mean();
            x = x.Select(num => num - xMean).ToArray();
            var w = Windows.Kaiser(x.Length, 38, false);//The computations are based on the kaiser window
            var enbw = Windows.ENBW(w, sampleRate);

            var (pxx, freqVector) = SpectralEstimation.Periodogram(x, sampleRate, w, x.Length, FrequencyRange.OneSided, ExportMode.PowerSpectrumDensity, false);

            var aliasFs = omitAliases ? sampleRate : double.NaN;
            return ComputeSNR(pxx, freqVector, enbw, nHarm, aliasFs);
        }

        public static (double SNR, double Amplitude) SNR(double[] psd,double[] f, int nHarm=6, bool omitAliases = false)
        {
            if (f[0] != 0)
                throw new Exception("必须为单边功率谱");
            // The resolution bandwidth is the mean bin spacing, with no window correction.
            var rbw = f.Diff().Mean();
            double aliasFs;
            if (omitAliases)
                aliasFs = 2 * f.Last();
            else
                aliasFs = double.NaN;
            return ComputeSNR(psd, f, rbw, nHarm, aliasFs);
        }

        internal static (double SNR, double Amplitude) ComputeSNR(double[] pxx, double[] w, double rbw, int nHarm, double aliasFs )
        {
            // A copy is kept before any masking, because the noise floor is later limited bin by
            // bin to the untouched spectrum.
            var originPSD = new double[pxx.Length];
            Array.Copy(pxx, originPSD, pxx.Length);
            var hpower = Enumerable.Repeat(double.NaN, nHarm).ToArray(); //Amplitudes of harmonics
            var hfreq = Enumerable.Repeat(double.NaN, nHarm).ToArray(); //Frequencies of harmonics
            var hmask = new double[nHarm, 2];
            pxx[0] = 2 * pxx[0];
            
            var (_, _, _, dcStartIdx, dcStopIdx) = GetToneFromPSD(pxx, w, rbw, 0);

            //Remove the DC component, if found, and compute the fundamental for the mask
            if (dcStartIdx != -1 && dcStopIdx != -1)
            {
                for (var i = dcStartIdx; i <= dcStopIdx; i++)
                    pxx[i] = 0;
            }
            //Amplitude and frequency of the fundamental
            var (fundPower, fundFreq, fundamental, fundStartIndex, fundStopIndex) = GetToneFromPSD(pxx, w, rbw, double.NaN);

            if (fundamental != -1)
            {
                hpower[0] = 10 * Math.Log10(pxx[fundamental]);
                hfreq[0] = w[fundamental];
            }
            if (fundStartIndex != -1 && fundStopIndex != -1)
            {
                for (var i = fundStartIndex; i <= fundStopIndex; i++)
                    pxx[i] = 0;
            }

            hmask[0, 0] = fundStartIndex;
            hmask[0, 1] = fundStopIndex;

            //Remove the DC and fundamental components and compute the harmonics
            //if the fundamental is present. Search the alias bins, too.
            for (var k = 2; k <= nHarm; k++)
            {
                var krfreq = k * fundFreq;
                if (!double.IsNaN(aliasFs))
                {
                    // With aliasing enabled, harmonic k folds into the first Nyquist zone.
                    // Example: with aliasFs = 1000 and a fundamental at 300 Hz, k = 3 gives 900
                    // mod 1000 = 900, which folds to 100 Hz.
                    krfreq = ArrayUtility.Mod(k * fundFreq, aliasFs);
                    if (krfreq > aliasFs / 2)
                        krfreq = (aliasFs - krfreq);
                }

                var (toneAmplitude2, tone2, harmIdx, harmStartIdx, harmStopIdx) = GetToneFromPSD(pxx, w, rbw, krfreq);

                if (harmIdx != -1)
                {
                    hpower[k - 1] = 10 * Math.Log10(pxx[harmIdx]);
                    hfreq[k - 1] = w[harmIdx];
                }

                if (!double.IsNaN(toneAmplitude2))
                {
                    if (harmStartIdx != -1 && harmStopIdx != -1)
                    {
                        for (var i = harmStartIdx; i <= harmStopIdx; i++)
                            pxx[i] = 0;
                    }
                    hmask[k - 1, 0] = harmStartIdx;
                    hmask[k - 1, 1] = harmStopIdx;
                }
            }

            // The noise density is the median of the unmasked bins, which ignores remaining spurs.
            // Zeroed DC, fundamental and harmonic bins are then replaced by this estimate, so the
            // band power covers the whole span.
            var estimatedNoiseDensity = pxx.Where(num => num > 0).ToArray().Median();

            pxx = pxx.Select(num =>
            {
                if (num == 0)
                    return estimatedNoiseDensity;
                return num;
            }).ToArray();
            // Each bin is capped at its original value, so filling zeroed masks with the median
            // never raises a bin above the power it had before masking.
            pxx = pxx.Zip(originPSD, (a, b) => Math.Min(a, b)).ToArray(); 

            var noise = SpectralFeature.BandPower(pxx, w, null, PowerUnits.V2, 50);
            return ( 10 * Math.Log10(fundPower / noise), 10 * Math.Log10(noise));
        }

        /// <summary>
        /// Calculate the total harmonic distortion (THD) of a sinusoidal signal.
        /// </summary>
        /// <param name="x"> Signal for which to compute THD, specified as a vector in the time domain.</param>
        /// <param name="sampleRate"></param>
        /// <param name="nHarm"></param>
        /// <param name="omitAliases"></param>
        /// <returns></returns>
        public static (double THD, double[] Harmonics, double[] Fundamental) THD(double[] x, double sampleRate = 1.0, int nHarm = 6, bool omitAliases = false)
        {

            double xMean = x.Mean();
            x = x.Select(num => num - xMean).ToArray();
            var w = Windows.Kaiser(x.Length, 38, false);//The computations are based on the kaiser window
            var enbw = Windows.ENBW(w, sampleRate);

            var (pxx, freqVector) = SpectralEstimation.Periodogram(x, sampleRate, w, x.Length, FrequencyRange.OneSided, ExportMode.PowerSpectrumDensity, false);
            var aliasFs = omitAliases ? sampleRate : double.NaN;
            return ComputeTHD(pxx, freqVector, enbw, nHarm, aliasFs);

        }

        public static (double THD, double[] Harmonics, double[] Fundamental) THD(double[] psd, double[] f, int nHarm = 6, bool omitAliases = false)
        {
            if (f[0] != 0)
                throw new Exception("必须为单边功率谱");
            var rbw = f.Diff().Mean();
            double aliasFs;
            if (omitAliases)
                aliasFs = 2 * f.Last();
            else
                aliasFs = double.NaN;
            return ComputeTHD(psd, f, rbw, nHarm, aliasFs);
        }
        internal static (double THD, double[] Harmonics, double[] Fundamental) ComputeTHD(double[] pxx, double[] w, double rbw, int nHarm, double aliasFs)
        {
            double[] originPSD = new double[pxx.Length];
            Array.Copy(pxx, originPSD, pxx.Length);
            var hpower = Enumerable.Repeat(double.NaN, nHarm).ToArray();  //Powers of harmonics
            var htone = Enumerable.Repeat(double.NaN, nHarm).ToArray(); //Tone frequencies of harmonics
            var hmask = new double[nHarm, 2];
            var hfreq = Enumerable.Repeat(double.NaN, nHarm).ToArray(); //Frequencies of harmonics
            var hamps = Enumerable.Repeat(double.NaN, nHarm).ToArray();

            //Remove the DC component, if found, and compute the fundamental for the mask. 
            //The noise floor is ignored for this calculation.
            pxx[0] = 2 * pxx[0];
            var (_, _, _, dcStartIdx, dcStopIdx) = GetToneFromPSD(pxx, w, rbw, 0);

            if (dcStartIdx != -1 && dcStopIdx != -1)
            {
                for (var i = dcStartIdx; i <= dcStopIdx; i++)
                    pxx[i] = 0;
            }

            //Get the fundamental (it's needed for the THD denominator): its amplitude and frequency.
            var (fundPower, fundFreq, fundamental, fundStartIdx, fundStopIdx) = GetToneFromPSD(pxx, w, rbw);

            if (fundamental != -1)
            {
                hamps[0] = 10 * Math.Log10(pxx[fundamental]);
                hfreq[0] = w[fundamental];
            }
            hpower[0] = fundPower;
            htone[0] = fundFreq;
            hmask[0, 0] = fundStartIdx;
            hmask[0, 1] = fundStopIdx;

            var totalHarmonicPower = 0.0;

            //Compute the harmonics 2:nHarm
            //if the fundamental is present. Search the alias bins, too.
            for (var k = 2; k <= nHarm; k++)
            {
                var krfreq = k * fundFreq;
                if (!double.IsNaN(aliasFs))
                {
                    krfreq = ArrayUtility.Mod(k * fundFreq, aliasFs);
                    if (krfreq > aliasFs / 2)
                        krfreq = (aliasFs - krfreq);
                }
                var (ampl, tone2, harmIdx, harmStartIdx, harmStopIdx) = GetToneFromPSD(pxx, w, rbw, krfreq);
                hpower[k - 1] = ampl;
                htone[k - 1] = tone2;
                if (harmIdx != -1)
                {
                    hamps[k - 1] = 10 * Math.Log10(pxx[harmIdx]);
                    hfreq[k - 1] = w[harmIdx];
                }

                if (!double.IsNaN(hpower[k - 1]))
                {
                    totalHarmonicPower += hpower[k - 1];
                    hmask[k - 1, 0] = harmStartIdx;
                    hmask[k - 1, 1] = harmStopIdx;
                }
            }
            //Compute the THD
            var THD = 10 * Math.Log10(totalHarmonicPower / fundPower);

            // Entries that were never found stay NaN after the dB conversion.
            hpower = hpower.Select(num => 10 * Math.Log10(num)).ToArray();//Convert harmonic powers to dB

            return (THD, hpower, htone);
        }

        /// <summary>
        /// Calculate the third-order intercept (TOI) metric for a multi-tone signal consisting of two sine waves with closely-spaced frequencies.
        /// </summary>
        /// <param name="x">Signal, for which to compute the <paramref name="TOI"/>, specified as a vector in the time domain.</param>
        /// <param name="sampleRate">Number of samples per second of x, in hertz, specified as a positive scalar</param>
        /// <returns></returns>
        public static (double TOI, double[] FundamDBM, double[] FundamFreq, double[] HarmDBM, double[] HarmFreq) TOI(double[] x, double sampleRate = 1.0)
        {

            x = ArrayUtility.Substract(x, x.Mean());

            var w = Windows.Kaiser(x.Length, 38, false);//The computations are based on the kaiser window
            var enbw = Windows.ENBW(w, sampleRate);
            var (pxx, freqVector) = SpectralEstimation.Periodogram(x, sampleRate, w, x.Length, FrequencyRange.OneSided, ExportMode.PowerSpectrumDensity, false);
            return ComputeTOI(pxx, freqVector, enbw);
        }

        public static (double TOI, double[] FundamDBM, double[] FundamFreq, double[] HarmDBM, double[] HarmFreq) TOI(double[] psd, double[] f)
        {
            if (f[0] != 0)
                throw new Exception("必须为单边功率谱密度");
            var rbw = f.Diff().Mean();
            return ComputeTOI(psd, f, rbw);

        }

        internal static (double TOI, double[] FundamDBM, double[] FundamFreq, double[] HarmDBM, double[] HarmFreq) ComputeTOI(double[] psd, double[] f, double rbw)
        {
            // Works on a copy, so unlike the other Compute methods the caller's PSD is not
            // modified.
            var pxx = psd.ToArray();
            //Two top-level peaks are expected (and required). One each for the fundamentals, as well as
            //two third-order products. Closely spaced peaks will not be properly identified and will result
            //in measurement errors.
            pxx[0] *= 2;//Remove the DC component, if found, then compute the fundamental for the mask.
            var (_, _, _, dcStartIndex, dcStopIndex) = GetToneFromPSD(pxx, f, rbw, 0);

            if (dcStartIndex != -1 && dcStopIndex != -1)
            {
                for (var i = dcStartIndex; i <= dcStopIndex; i++)
                    pxx[i] = 0;
            }
            var fundamPower = new double[2]; //Powers of the fundamentals
            var fundamFreq = new double[2]; //Frequencies of the fundamentals
            var fundamPeakDB = new double[2];
            var fundamPeakFreq = new double[2];

            int fundIndex, fundStartIndex, fundStopIndex;
            (fundamPower[0], fundamFreq[0], fundIndex, fundStartIndex, fundStopIndex) = GetToneFromPSD(pxx, f, rbw, double.NaN);
            if (fundIndex != -1)
            {
                fundamPeakDB[0] = 10 * Math.Log10(pxx[fundIndex]);
                fundamPeakFreq[0] = f[fundIndex];
            }

            double[] mask;

            if (fundStartIndex != -1 && fundStopIndex != -1)
            {
                // The first fundamental's lobe is saved before it is zeroed, so the spectrum can
                // be put back after the second tone is found.
                mask = pxx.SubArray(fundStartIndex, fundStopIndex - fundStartIndex + 1);
                for (var i = fundStartIndex; i <= fundStopIndex; i++)
                    pxx[i] = 0;
            }
            else
            {
                mask = new double[] { };
            }

            (fundamPower[1], fundamFreq[1], fundIndex, _, _) = GetToneFromPSD(pxx, f, rbw, double.NaN);
            if (fundIndex != -1)
            {
                fundamPeakDB[1] = 10 * Math.Log10(pxx[fundIndex]);
                fundamPeakFreq[1] = f[fundIndex];
            }

            //Restore the first fundamental
            if (fundStartIndex != -1 && fundStopIndex != -1)
            {
                for (var i = fundStartIndex; i <= fundStopIndex; i++)
                    pxx[i] = mask[i - fundStartIndex];
            }

            //Make sure the frequencies are sorted
            if (fundamFreq[1] < fundamFreq[0])
            {
                //swap the frequencies
                (fundamFreq[0], fundamFreq[1]) = (fundamFreq[1], fundamFreq[0]);
                (fundamPower[0], fundamPower[1]) = (fundamPower[1], fundamPower[0]);

                //swap the peak elements.
                (fundamPeakDB[0], fundamPeakDB[1]) = (fundamPeakDB[1], fundamPeakDB[0]);
                (fundamPeakFreq[0], fundamPeakFreq[1]) = (fundamPeakFreq[1], fundamPeakFreq[0]);
            }
            var harmPower = new double[2]; //Powers of the third-order products
            var harmonicThirdOrderFrequncies = new double[2];
            var harmPeakDB = new double[2];
            var harmPeakFreq = new double[2];

            int harmIndex;
            (harmPower[0], harmonicThirdOrderFrequncies[0], harmIndex, _, _) = GetToneFromPSD(pxx, f, rbw, 2 * fundamFreq[0] - fundamFreq[1]);
            if (harmIndex != -1)
            {
                harmPeakDB[0] = 10 * Math.Log10(pxx[harmIndex]);
                harmPeakFreq[0] = f[harmIndex];
            }
            (harmPower[1], harmonicThirdOrderFrequncies[1], harmIndex, _, _) = GetToneFromPSD(pxx, f, rbw, 2 * fundamFreq[1] - fundamFreq[0]);
            if (harmIndex != -1)
            {
                harmPeakDB[1] = 10 * Math.Log10(pxx[harmIndex]);
                harmPeakFreq[1] = f[harmIndex];
            }

            if (dcStopIndex != -1)
            {
                // A lower intermodulation product that is missing, or that lands at or below the
                // top of the DC lobe, is discarded so DC leakage is not counted as a product.
                if (double.IsNaN(harmonicThirdOrderFrequncies[0]) || harmonicThirdOrderFrequncies[0] <= f[dcStopIndex])
                {
                    harmPower[0] = double.NaN;//Remove low-frequency harmonic products
                    harmonicThirdOrderFrequncies[0] = double.NaN;
                }
            }

            fundamPower = Conversion.PowerTodB(fundamPower);
            harmPower = Conversion.PowerTodB(harmPower);

            var fundamMean = fundamPower.Mean();
            var diff = fundamPower.Mean() - harmPower.Mean();
            //Estimate the TOI from to the intercept of the two fundamentals and two harmonics.
            return (fundamMean + diff / 2, fundamPower, fundamFreq, harmPower, harmonicThirdOrderFrequncies);
        }


        /// <summary>
        /// Finds one tone in a one-sided PSD and returns its integrated power, centroid frequency,
        /// peak bin and the inclusive lobe bounds. A NaN toneFreq means the global maximum is used.
        /// A frequency outside f returns NaN values with all indices -1. The psd array is read,
        /// never written.
        /// </summary>
        internal static (double ampl, double tone, int index1, int fundStartIdx, int fundStopIdx) GetToneFromPSD(double[] psd, double[] f, double rbw, double toneFreq = double.NaN)
        {
            int index1;
            // Find the fundamental and possible DC component.
            if (double.IsNaN(toneFreq))
                (_, index1) = psd.Max();//Find the largest PSD value
            else if (f[0] <= toneFreq && toneFreq <= f.Last())
            {
                (_, index1) = f.Select(num => Math.Abs(num - toneFreq)).ToArray().Min();
                // After the bin nearest the requested frequency is found, the largest value among
                // it and its two neighbours is taken as the peak, allowing for one bin of
                // frequency error.
                var minIdx = Math.Max(0, index1 - 1);
                var maxIDx = Math.Min(index1 + 1, f.Length - 1);
                (_, var trueIdx) = psd.SubArray(minIdx, maxIDx + 1 - minIdx).Max();
                index1 = minIdx + trueIdx;
            }

            else
                return (double.NaN, double.NaN, -1, -1, -1);

            var fundStartIdx = index1 - 1;
            var fundStopIdx = index1 + 1;

            // Walks left from the peak while the spectrum keeps rising toward it, so the tone's
            // extent ends at the first local minimum on that side. The index may reach -1 and is
            // corrected by the increment below.
            while (fundStartIdx >= 0 && psd[fundStartIdx] <= psd[fundStartIdx + 1])
                fundStartIdx--;

            // Walks right from the peak while the spectrum keeps falling. Example: with bins
            // 1,4,9,3,2,5 and a peak at index 2, the stop index ends at 5 and is decremented back
            // to 4, the local minimum.
            while (fundStopIdx < psd.Length && psd[fundStopIdx - 1] >= psd[fundStopIdx])
                fundStopIdx++;

            // Undoes the last step of each walk, so both indices lie inside the array and bound
            // the tone's lobe inclusively.
            fundStartIdx++;
            fundStopIdx--;

            var search1 = f.SubArray(fundStartIdx, fundStopIdx + 1 - fundStartIdx);

            var search2 = psd.SubArray(fundStartIdx, fundStopIdx + 1 - fundStartIdx);

            // The tone frequency is the power-weighted centroid of the lobe. Example: bins at 10
            // and 11 Hz with powers 1 and 3 give (10+33)/4 = 10.75 Hz.
            var tone = ArrayUtility.Multiply(search1, search2).Sum() / search2.Sum(); //Compute the frequency of the spur or fundamental

            double ampl;// Compute the approximate "power ratio" of the spur or fundamental. 

            if (fundStartIdx < fundStopIdx)//If the spur has multiple points, then add them for the spur amplitude.
                ampl = SpectralFeature.BandPower(search2, search1, null, PowerUnits.V2, 50);
            else// Otherwise, make approximate and remove some trailing spur energy
            {
                if (fundStopIdx > 0 && fundStopIdx < psd.Length - 1)//Make sure fundStopIdx isn't at either edge of the vector.
                    ampl = psd[fundStopIdx] * (f[fundStopIdx + 1] - f[fundStopIdx - 1]) / 2.0;
                else
                    ampl = psd[fundStopIdx] * f.Diff().Mean();
            }

            // The peak bin's density times the resolution bandwidth sets a floor on the reported
            // power. When the summed band falls below it, the peak bin's frequency replaces the
            // weighted centroid.
            if (ampl < rbw * psd[index1])
            {
                ampl = rbw * psd[index1];
                tone = f[index1];
            }

            return (ampl, tone, index1, fundStartIdx, fundStopIdx);

        }
    }
}
