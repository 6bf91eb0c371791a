namespace ZendaRio.JY.DSP.Measurements
{
    /// <summary>
    /// Specifies the unit for low state and high state.
    /// </summary>
    public enum LevelUnit
    {
        /// <summary>
        /// Absolute voltage.
        /// </summary>
        Absolute = 0,

        /// <summary>
        /// Normalized voltage.
        /// </summary>
        Percent = 1,
    }
}
