namespace ZendaRio.JY.DSP.Measurements
{
    /// <summary>
    /// Specifies the pulse polarity.
    /// </summary>
    public enum PulsePolarity
    {
        /// <summary>
        /// High pulse.
        /// </summary>
        High = 0,
        /// <summary>
        /// Low pulse.
        /// </summary>
        Low = 1,

    }
}
