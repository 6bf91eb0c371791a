namespace ZendaRio.JY.DSP.Measurements
{
    /// <summary>
    /// Specifies the edge polarity.
    /// </summary>
    public enum EdgePolarity
    {
        /// <summary>
        /// Rising edge.
        /// </summary>
        Rising = 0,

        /// <summary>
        /// Falling edge.
        /// </summary>
        Falling = 1,


    }
}
