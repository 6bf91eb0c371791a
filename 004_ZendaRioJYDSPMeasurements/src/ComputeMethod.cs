namespace ZendaRio.JY.DSP.Measurements
{
    /// <summary>
    /// The method used to compute the high state and low state.
    /// </summary>
    public enum ComputeMethod
    {
        /// <summary>
        /// If the waveform has more than four transitions, Histogram method is used. Otherwise, Peak method is used.
        /// </summary>
        AutoSelect = 0,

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
