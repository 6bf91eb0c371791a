namespace ZendaRio.JY.Sensors.TEDS.CalibrationTEDS
{
    /// <summary>
    /// Defines a calibration point.
    /// </summary>
    public class IEEECalTablePoint
    {
        internal IEEECalTablePoint(double domainValue, double rangeValue)
        {
            DomainValue = domainValue;
            RangeValue = rangeValue;
        }

        /// <summary>
        /// The x-coordinate of the calibration point.
        /// </summary>
        /// <remarks>All calibration points are normalized to the range [0.0 .. 100.0]%.</remarks>
        public double DomainValue { get; private set; }

        /// <summary>
        /// The y-coordinate of the calibration point.
        /// </summary>
        /// <remarks>All calibration points are normalized to the range [0.0 .. 100.0]%.</remarks>
        public double RangeValue { get; private set; }
    }
}
