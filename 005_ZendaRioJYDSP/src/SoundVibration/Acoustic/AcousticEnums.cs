namespace ZendaRio.JY.DSP.SoundVibration.Acoustic
{
    /// <summary>
    /// Frequency weighting of a sound level (IEC 61672).
    /// </summary>
    public enum FrequencyWeightingType
    {
        /// <summary>
        /// A-weighting.
        /// </summary>
        A,
        /// <summary>
        /// B-weighting.
        /// </summary>
        B,
        /// <summary>
        /// C-weighting.
        /// </summary>
        C,
        /// <summary>
        /// No weighting, the signal passes unchanged.
        /// </summary>
        Z,
    }

    /// <summary>
    /// Exponential time weighting of a sound level.
    /// </summary>
    public enum TimeWeightingType
    {
        /// <summary>
        /// SLOW, time constant 1 s.
        /// </summary>
        Slow,
        /// <summary>
        /// FAST, time constant 0.125 s.
        /// </summary>
        Fast,
        /// <summary>
        /// IMPULSE, 35 ms for a rising level and 1.5 s for a falling one.
        /// </summary>
        Impulsive,
    }

    /// <summary>
    /// Bandwidth of the octave band filters (IEC 61260, base 10).
    /// </summary>
    public enum OctaveType
    {
        /// <summary>
        /// 1/1-octave bands.
        /// </summary>
        Octave,
        /// <summary>
        /// 1/3-octave bands.
        /// </summary>
        ThirdOctave,
    }
}
