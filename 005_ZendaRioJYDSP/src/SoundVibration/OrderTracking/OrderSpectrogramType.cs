namespace ZendaRio.JY.DSP.SoundVibration.OrderTracking
{
    /// <summary>
    /// Axis onto which the order spectrogram is mapped.
    /// </summary>
    public enum OrderSpectrogramType
    {
        /// <summary>
        /// Time axis.
        /// </summary>
        Time,
        /// <summary>
        /// Shaft speed (RPM) axis.
        /// </summary>
        RPM,
    }
}
