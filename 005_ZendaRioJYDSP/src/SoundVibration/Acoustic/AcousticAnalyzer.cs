using System;

namespace ZendaRio.JY.DSP.SoundVibration.Acoustic
{
    public class AcousticAnalyzer
    {
        FrequencyWeightingFilter _weightingFilter;
        FrequencyWeightingFilter _impulsiveWeightingFilter;
        OctaveAnalyzer _octaveBandAnalyzer;

        TimeWeightingFilter _overallTimeWeighting;
        TimeWeightingFilter _overallImpulsiveTimeWeighting;
        TimeWeightingFilter _unweightedTimeWeighting;

        OctaveAnalysisResult[] _nthOctaveResults;

        bool _calculateOverall;
        bool _calculateUnFreqweightedOverall;
        bool _calculateImpulsiveOverall;

        public int NumOfChannels { get; private set; }
        public double SampleRate { get; private set; }
        public FrequencyWeightingFilter FrequencyWeightingFilter { get => _weightingFilter; }
        public OctaveAnalyzer OctaveBandAnalyzer { get => _octaveBandAnalyzer; }

        /// <summary>
        /// Acoustic analyzer for Nth-octave analysis.
        /// </summary>
        /// <param name="numOfChannels">Number of input channels.</param>
        /// <param name="octaveDesignType">Design type for octave band filters. Default value is OctaveType.ThirdOctave.</param>
        /// <param name="sampleRate">Input signal sample rate. Default value is 51200 Samples/s.</param>
        public AcousticAnalyzer(int numOfChannels, double sampleRate = 51200, OctaveType octaveDesignType = OctaveType.ThirdOctave)
        {
            NumOfChannels = numOfChannels;
            SampleRate = sampleRate;
            // The weighting and octave filters are designed only for sample rates from 48 kHz to
            // 204.8 kHz.
            if (sampleRate < 48000 || sampleRate > 204800)
                throw new Exception("采样率必须为48000Hz~204800Hz之间");

            InitAnalyzer(numOfChannels, sampleRate, octaveDesignType);
        }
        void InitAnalyzer(int numOfChannels, double sampleRate = 51200, OctaveType octaveDesignType = OctaveType.ThirdOctave)
        {
            _weightingFilter = new FrequencyWeightingFilter(sampleRate);
            _impulsiveWeightingFilter = new FrequencyWeightingFilter(sampleRate);
            _octaveBandAnalyzer = new OctaveAnalyzer(octaveDesignType, sampleRate);

            // Every time-weighting filter takes the sample period and is sized for all channels
            // before first use.
            _overallTimeWeighting = new TimeWeightingFilter((1.0 / sampleRate), TimeWeightingType.Slow);
            _overallTimeWeighting.Config(numOfChannels);
            _overallImpulsiveTimeWeighting = new TimeWeightingFilter((1.0 / sampleRate), TimeWeightingType.Impulsive);
            _overallImpulsiveTimeWeighting.Config(numOfChannels);
            _unweightedTimeWeighting = new TimeWeightingFilter((1.0 / sampleRate), TimeWeightingType.Slow);
            _unweightedTimeWeighting.Config(numOfChannels);

            // Per-channel results are preallocated with one level per octave band centre
            // frequency.
            _nthOctaveResults = new OctaveAnalysisResult[numOfChannels];
            for (int i = 0; i < numOfChannels; i++)
            {
                _nthOctaveResults[i] = new OctaveAnalysisResult();
                _nthOctaveResults[i].OctaveLevels = new double[_octaveBandAnalyzer.Frequencies.Fm.Length];

            }
        }

        /// <summary>
        /// This stays null until SetChannelSensitivities is called. The unweighted overall level
        /// dereferences it.
        /// </summary>
        double[] actualSensitivities;
        /// <summary>
        /// Configure input signal sensitivities. Linear values, in mV/Pa.
        /// </summary>
        /// <param name="sensitivities">Sensitivities for each input channel.</param>
        /// <param name="calibrations_dB">Calibration levels at 2kHz over the input channels</param>
        public void SetChannelSensitivities(double[] sensitivities, double[] calibrations_dB = null)
        {
            if (NumOfChannels != sensitivities.Length)
            {
                throw new Exception("灵敏度数量与通道数量不匹配");
            }
            actualSensitivities = new double[sensitivities.Length];
            for (int _i = 0; _i < sensitivities.Length; _i++)
            {
                //从mV/Pa转换为Pa/V
                actualSensitivities[_i] = 1e3 / sensitivities[_i];
            }
            if (calibrations_dB != null && calibrations_dB.Length == NumOfChannels)
            {
                for (int i = 0; i < NumOfChannels; i++)
                {
                    // Calibration in dB multiplies the scale by 10^(dB/20). It is applied only
                    // when one value per channel is given, otherwise it is ignored.
                    actualSensitivities[i] = actualSensitivities[i] * Math.Pow(10, (calibrations_dB[i] / 20.0));
                }
            }
            // Sensitivities go to per-channel processors, so SetFrequencyWeighting must be called
            // first, and calling it again later resets the gains to 1.
            _weightingFilter.SetChannelSensitivities(actualSensitivities);
            _impulsiveWeightingFilter.SetChannelSensitivities(actualSensitivities);
        }

        /// <summary>
        /// Set type of frequency weighting.
        /// </summary>
        /// <param name="frequencyWeighting">FrequencyWeightingType</param>
        public void SetFrequencyWeighting(FrequencyWeightingType frequencyWeighting)
        {
            // Config rebuilds the processors, which discards earlier sensitivities and filter
            // state.
            _weightingFilter.Config(NumOfChannels, frequencyWeighting);
            _impulsiveWeightingFilter.Config(NumOfChannels, frequencyWeighting);
        }

        /// <summary>
        /// Set type of time weightings for octave analysis.
        /// </summary>
        /// <param name="timeWeighting">TimeWeightingType.Slow or TimeWeightingType.Fast</param>
        public void SetTimeWeightings(TimeWeightingType timeWeighting)
        {
            _overallTimeWeighting.Type = timeWeighting;
            _unweightedTimeWeighting.Type = timeWeighting;
            // The impulsive overall time weighting is left unchanged here.
            _octaveBandAnalyzer.Config(NumOfChannels, timeWeighting);
        }

        /// <summary>
        /// Configure output contents to the parameters of "calculate..."
        /// </summary>
        /// <param name="calculateOverall">Configure whether to do overall level calculation by A-weighting time weighting SLOW.</param>
        /// <param name="calculateImpulsiveOverall">Configure whether to do overall level calculation by A-weighting time weighting FAST.</param>
        /// <param name="calculateUnFreqweightedOverall">Configure whether to do overall level calculation by time weighting SLOW.</param>
        public void EnableOverallLevels(bool calculateOverall = true, bool calculateImpulsiveOverall = false, bool calculateUnFreqweightedOverall = false)
        {
            _calculateOverall = calculateOverall;
            _calculateImpulsiveOverall = calculateImpulsiveOverall;
            _calculateUnFreqweightedOverall = calculateUnFreqweightedOverall;
        }
        /// <summary>
        /// Get nominal center frequencies of configured octave type.
        /// </summary>
        /// <returns>Nominal center frequencies</returns>
        public double[] GetNthOctaveNominalCenterFrequencies()
        {
            return _octaveBandAnalyzer.Frequencies.NominalFm;
        }

        /// <summary>
        /// Get preferred center frequencies of configured octave type.
        /// </summary>
        /// <returns>Preferred center frequencies</returns>
        public double[] GetNthOctaveCenterFrequencies()
        {
            return _octaveBandAnalyzer.Frequencies.Fm;
        }

        /// <summary>
        /// Get proper process length for Process().
        /// </summary>
        /// <param name="wishedBlockTime_Sec">Wished length of input signal. Default value is 0.1s.</param>
        /// <returns>Length in data points</returns>
        public int GetElementaryProcessLength(double wishedBlockTime_Sec = 0.1)
        {
            // Block length rounds up to a multiple of 1024 samples, e.g. 0.1 s at 51200 Hz → 5120.
            return (int)Math.Ceiling(wishedBlockTime_Sec * SampleRate / 1024) * 1024;
        }
        /// <summary>
        /// Octave Analysis process of single channel input signal.
        /// </summary>
        /// <param name="inputSignal">Length is fixed to Math.Ceil(SampleRate * wishedBlockTime_Sec / 1024) * 1024, wishedBlockTime_Sec = 0.1s and SampleRate=51200 Sample/s, then length is 5120.</param>
        /// <param name="result">Results contain overall levels and all Nth-octave levels.</param>
        public void Process(double[] inputSignal, ref OctaveAnalysisResult result)
        {
            double[,] _arrRef = new double[inputSignal.Length, 1];
            // A single channel is copied into an N×1 array. BlockCopy works on bytes, so the
            // length is samples × 8. This overload only matches an analyzer configured for one
            // channel.
            System.Buffer.BlockCopy(inputSignal, 0, _arrRef, 0, inputSignal.Length * 8);
            if (result == null)
            {
                result = new OctaveAnalysisResult();
            }
            OctaveAnalysisResult[] _resArr = new OctaveAnalysisResult[] { result };
            Process(_arrRef, ref _resArr);
        }

        double[][] inputBuffer;
        double[][] weightedBuffer;
        /// <summary>
        /// Process of multichannel input signals.
        /// </summary>
        /// <param name="inputSignals">The first dimension is sample index, the second dimension is channel number.</param>
        /// <param name="results">Results contain overall levels and all Nth-octave levels for each channel.</param>
        public void Process(double[,] inputSignals, ref OctaveAnalysisResult[] results)
        {
            if (inputSignals.GetLength(1) != NumOfChannels)
                throw new System.Exception("输入信号数量与通道数量不匹配");
            #region    缓冲区生成
            int numOfSample = inputSignals.GetLength(0);
            // Buffers are reused between calls and are reallocated only when the block length or
            // channel count changes.
            if (inputBuffer == null || inputBuffer.Length != NumOfChannels || inputBuffer[0].Length != numOfSample)
            {
                inputBuffer = new double[NumOfChannels][];
                weightedBuffer = new double[NumOfChannels][];

                for (int i = 0; i < NumOfChannels; i++)
                {
                    inputBuffer[i] = new double[numOfSample];
                    weightedBuffer[i] = new double[numOfSample];
                }
            }

            //将二维数组拆分为一维数据，方便并行
            for (int i = 0; i < NumOfChannels; i++)
            {
                for (int j = 0; j < numOfSample; j++)
                {
                    // The input is transposed from sample-major to per-channel rows.
                    inputBuffer[i][j] = inputSignals[j, i];
                }
            }

            #endregion
            #region //分析处理
            if (_calculateUnFreqweightedOverall)
            {
                _unweightedTimeWeighting.Process(inputBuffer);
                for (int i = 0; i < NumOfChannels; i++)
                {
                    // The unweighted path is not frequency-weighted, so sensitivity is applied
                    // here. A zero level gives −∞ dB, and 2e-5 Pa is the reference pressure.
                    _nthOctaveResults[i].OverallUnweightedLevel = 20.0 * Math.Log10(_unweightedTimeWeighting.ResultLevel[i] * actualSensitivities[i] / 2e-5);
                }
            }

            // The weighted buffer already includes the sensitivity gain, so the weighted levels
            // below divide only by the 20 µPa reference.
            _weightingFilter.Process(inputBuffer, ref weightedBuffer);

            if (_calculateImpulsiveOverall)
            {
                _overallImpulsiveTimeWeighting.Process(weightedBuffer);

                for (int i = 0; i < NumOfChannels; i++)
                {
                    _nthOctaveResults[i].OverallLevelImpulsive = 20.0 * Math.Log10(_overallImpulsiveTimeWeighting.ResultLevel[i] / 2e-5);
                }
            }

            if (_calculateOverall)
            {
                _overallTimeWeighting.Process(weightedBuffer);

                for (int i = 0; i < NumOfChannels; i++)
                {
                    _nthOctaveResults[i].OverallLevel = 20.0 * Math.Log10(_overallTimeWeighting.ResultLevel[i] / 2e-5);
                }
            }

            _octaveBandAnalyzer.Process(weightedBuffer);

            for (int i = 0; i < NumOfChannels; i++)
            {
                // A new array is allocated on every call, so results never share storage with the
                // caller.
                _nthOctaveResults[i].OctaveLevels = new double[_octaveBandAnalyzer.Frequencies.Fm.Length];

                for (int j = 0; j < _octaveBandAnalyzer.Frequencies.Fm.Length; j++)
                {
                    _nthOctaveResults[i].OctaveLevels[j] = 20.0 * Math.Log10(_octaveBandAnalyzer.GetOctaveResult(i, j) / 2e-5);
                }
            }
            #endregion

            #region  //设置后处理交互接口
            //与用户交互
            if (results == null || results.Length != NumOfChannels)
            {
                results = new OctaveAnalysisResult[NumOfChannels];
            }

            for (int i = 0; i < NumOfChannels; i++)
            {
                if (results[i] == null)
                {
                    results[i] = new OctaveAnalysisResult();
                }

                // Overall levels that are not enabled keep their last computed value, or 0 if
                // never computed.
                results[i].OverallLevel = _nthOctaveResults[i].OverallLevel;
                results[i].OverallLevelImpulsive = _nthOctaveResults[i].OverallLevelImpulsive;
                results[i].OverallUnweightedLevel = _nthOctaveResults[i].OverallUnweightedLevel;

                int rltLen = _nthOctaveResults[i].OctaveLevels.Length;
                if (results[i].OctaveLevels == null ||
                    results[i].OctaveLevels.Length != rltLen)
                {
                    results[i].OctaveLevels = new double[rltLen];
                }
                Array.Copy(_nthOctaveResults[i].OctaveLevels, results[i].OctaveLevels, rltLen);
            }
            #endregion
        }
    }

    public class OctaveAnalysisResult
    {
        public double[] OctaveLevels;

        public double OverallLevel;

        public double OverallLevelImpulsive;

        /// <summary>
        /// Overall non-weighted level, impulsive and unweighted overall levels might equals 0 if actual numeric value smaller than "eps".
        /// </summary>
        public double OverallUnweightedLevel;
    }
}
