namespace ZendaRio.JY.DSP.Measurements
{
    /// <summary>
    /// Specifies the method to locate the high state and low state.
    /// </summary>
    public enum HighLowStateMethod
    {
        /// <summary>
        /// If the waveform has more than four transitions, Histogram method is used. Otherwise, Peak method is used.
        /// </summary>
        Auto = 0,

        /// <summary>
        /// Peak method.
        /// </summary>
        Peak = 1,

        /// <summary>
        /// Histogram method.
        /// </summary>
        Histogram = 2,
    }
}
