using ZendaRio.JY.DSP.Utility.Filter1D;
using System;

namespace ZendaRio.JY.DSP.SoundVibration.Acoustic
{
    /// <summary>
    /// 1/n-octave band analyzer (IEC 61260, base 10): a Butterworth band-pass per band, run block
    /// by block with kept state, followed by a time weighting per band and channel.
    /// </summary>
    public class OctaveAnalyzer
    {
        // Nominal mid-band mantissas of the 1/3-octave series (IEC 61260).
        static readonly double[] NominalMantissa = { 1, 1.25, 1.6, 2, 2.5, 3.15, 4, 5, 6.3, 8 };

        double _sampleRate;
        double[][,] _bandSOS;
        double[][][,] _bandStates;
        TimeWeightingFilter[] _bandWeightings;
        TimeWeightingType _timeWeighting = TimeWeightingType.Slow;

        /// <summary>
        /// Mid-band frequencies of the analyzed bands.
        /// </summary>
        public OctaveFrequencies Frequencies { get; private set; }

        /// <param name="octaveType">Band width, 1/1 or 1/3 octave.</param>
        /// <param name="sampleRate">Input sample rate. Only bands whose upper edge is below half of it are kept.</param>
        public OctaveAnalyzer(OctaveType octaveType, double sampleRate)
        {
            _sampleRate = sampleRate;
            int b = octaveType == OctaveType.Octave ? 1 : 3;
            double G = Math.Pow(10, 0.3);
            // Band indices x give fm = 1000·G^(x/b), from the 20 Hz (1/3) or 31.5 Hz (1/1) band up to 20 kHz.
            int xMin = (int)Math.Ceiling(b * Math.Log10(19.9 / 1000) / 0.3);
            int xMax = (int)Math.Floor(b * Math.Log10(20200.0 / 1000) / 0.3);
            while (xMax >= xMin && 1000 * Math.Pow(G, (xMax + 0.5) / b) >= sampleRate / 2)
                xMax--;
            int n = xMax - xMin + 1;
            Frequencies = new OctaveFrequencies { Fm = new double[n], NominalFm = new double[n] };
            _bandSOS = new double[n][,];
            for (int i = 0; i < n; i++)
            {
                int x = xMin + i;
                double fm = 1000 * Math.Pow(G, (double)x / b);
                Frequencies.Fm[i] = fm;
                // The position in the 1/3-octave series picks the nominal label, e.g. 31.62 Hz → 31.5 Hz.
                int k = x * 3 / b;
                int decade = (int)Math.Floor(k / 10.0);
                Frequencies.NominalFm[i] = Math.Round(NominalMantissa[k - 10 * decade] * Math.Pow(10, 3 + decade), 3);
                double[] edges = { fm * Math.Pow(G, -0.5 / b), fm * Math.Pow(G, 0.5 / b) };
                _bandSOS[i] = IIRDesign.SOSDesign(3, edges, double.NaN, double.NaN, IIRBandType.Bandpass, IIRDesignMethod.Butterworth, sampleRate);
            }
        }

        /// <summary>
        /// Sizes the analyzer for numOfChannels channels with the given time weighting and resets
        /// all filter states.
        /// </summary>
        public void Config(int numOfChannels, TimeWeightingType timeWeighting)
        {
            _timeWeighting = timeWeighting;
            int n = _bandSOS.Length;
            _bandStates = new double[n][][,];
            _bandWeightings = new TimeWeightingFilter[n];
            for (int i = 0; i < n; i++)
            {
                _bandStates[i] = new double[numOfChannels][,];
                for (int ch = 0; ch < numOfChannels; ch++)
                    _bandStates[i][ch] = new double[_bandSOS[i].GetLength(0), 2];
                _bandWeightings[i] = new TimeWeightingFilter(1.0 / _sampleRate, timeWeighting);
                _bandWeightings[i].Config(numOfChannels);
            }
        }

        /// <summary>
        /// Filters one block, inputSignal[channel][sample], into all bands and updates their
        /// time-weighted levels.
        /// </summary>
        public void Process(double[][] inputSignal)
        {
            if (_bandStates == null || _bandStates.Length == 0 || _bandStates[0].Length != inputSignal.Length)
                Config(inputSignal.Length, _timeWeighting);
            double[][] bandSignal = new double[inputSignal.Length][];
            for (int i = 0; i < _bandSOS.Length; i++)
            {
                for (int ch = 0; ch < inputSignal.Length; ch++)
                    (bandSignal[ch], _bandStates[i][ch]) = IIRFiltering.SOSFilter(_bandSOS[i], inputSignal[ch], _bandStates[i][ch]);
                _bandWeightings[i].Process(bandSignal);
            }
        }

        /// <summary>
        /// Time-weighted RMS of one band and channel after the last block, in input units.
        /// </summary>
        public double GetOctaveResult(int channel, int band)
        {
            return _bandWeightings[band].ResultLevel[channel];
        }
    }

    /// <summary>
    /// Mid-band frequencies of an octave analysis.
    /// </summary>
    public class OctaveFrequencies
    {
        /// <summary>
        /// Exact mid-band frequencies, 1000·10^(0.3·x/b) Hz.
        /// </summary>
        public double[] Fm;
        /// <summary>
        /// Nominal mid-band frequencies used as labels (25, 31.5, 40, … Hz).
        /// </summary>
        public double[] NominalFm;
    }
}
