namespace ZendaRio.JY.DSP.Measurements
{
    /// <summary>
    /// Information about the overshoot and undershoot of a transition.
    /// </summary>
    public class TransitionInfo
    {
        /// <summary>
        /// The undershoot percentage.
        /// </summary>
        public double Undershoot
        {
            // Values are percentages, not fractions, so a tenth of the amplitude is stored as 10.
            get;set;
        }

        /// <summary>
        /// The overshoot percentage.
        /// </summary>
        public double Overshoot
        {
            // Same percentage scale as Undershoot; nothing here bounds or checks the value.
            get;set;
        }
    }


}
