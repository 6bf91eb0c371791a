using System;

namespace ZendaRio.JY.DSP.SoundVibration.Acoustic
{
    /// <summary>
    /// Exponential time weighting (IEC 61672): a running mean square, kept across blocks, per
    /// channel.
    /// </summary>
    public class TimeWeightingFilter
    {
        double _dt;
        double[] _meanSquare;
        double[] _held;

        /// <summary>
        /// Time weighting type. Changing it keeps the running state.
        /// </summary>
        public TimeWeightingType Type { get; set; }

        /// <summary>
        /// Per-channel RMS at the end of the last processed block, in input units.
        /// </summary>
        public double[] ResultLevel { get; private set; }

        /// <param name="dt">Sample period in seconds.</param>
        /// <param name="type">Time weighting type.</param>
        public TimeWeightingFilter(double dt, TimeWeightingType type)
        {
            _dt = dt;
            Type = type;
        }

        /// <summary>
        /// Sizes the filter for numOfChannels channels and resets its state to rest.
        /// </summary>
        public void Config(int numOfChannels)
        {
            _meanSquare = new double[numOfChannels];
            _held = new double[numOfChannels];
            ResultLevel = new double[numOfChannels];
        }

        /// <summary>
        /// Processes one block, inputSignal[channel][sample].
        /// </summary>
        public void Process(double[][] inputSignal)
        {
            if (_meanSquare == null || _meanSquare.Length != inputSignal.Length)
                Config(inputSignal.Length);
            // Per-sample smoothing factor 1 - e^(-dt/τ). IMPULSE averages with 35 ms and then
            // holds the peak, which decays with 1.5 s.
            double tau = Type == TimeWeightingType.Slow ? 1.0 : Type == TimeWeightingType.Fast ? 0.125 : 0.035;
            double alpha = 1 - Math.Exp(-_dt / tau);
            double decay = Math.Exp(-_dt / 1.5);
            for (int ch = 0; ch < inputSignal.Length; ch++)
            {
                double ms = _meanSquare[ch], held = _held[ch];
                double[] x = inputSignal[ch];
                for (int i = 0; i < x.Length; i++)
                {
                    ms += (x[i] * x[i] - ms) * alpha;
                    held = Math.Max(ms, held * decay);
                }
                _meanSquare[ch] = ms;
                _held[ch] = held;
                ResultLevel[ch] = Math.Sqrt(Type == TimeWeightingType.Impulsive ? held : ms);
            }
        }
    }
}
