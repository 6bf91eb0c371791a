namespace ZendaRio.JY.DSP.Measurements
{
    /// <summary>
    /// Specifies the unit for onset reference level and end reference level.
    /// </summary>
    public enum PulseReferenceUnit
    {
        /// <summary>
        /// normalized pulse level.
        /// </summary>
        Percentage = 0,

        /// <summary>
        /// Absolute voltage.
        /// </summary>
        Absolute = 1,
    }
}
