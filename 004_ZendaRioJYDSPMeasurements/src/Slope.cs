namespace ZendaRio.JY.DSP.Measurements
{
    /// <summary>
    /// Specifies the edge polarity.
    /// </summary>
    public enum Slope
    {
        /// <summary>
        /// Rising edge.
        /// </summary>
        RisingEdge = 1,

        /// <summary>
        /// Falling edge.
        /// </summary>
        FallingEdge = -1,
    }
}
