namespace ZendaRio.JY.Sensors.TEDS.CalibrationTEDS
{
    /// <summary>
    /// Defines a frequency point.
    /// </summary>
    public class IEEEFreqRespTablePoint
    {
        internal IEEEFreqRespTablePoint(double freq, double ampl)
        {
            Frequency = freq;
            Amplitude = ampl;
        }

        /// <summary>
        /// The x-coordinate of the frequency point, unit in Hz.
        /// </summary>
        public double Frequency { get; private set; }

        /// <summary>
        /// The y-coordinate of the frequency point, unit in %.
        /// </summary>
        public double Amplitude { get; private set; }
    }
}
