namespace ZendaRio.JY.Sensors.TEDS.CalibrationTEDS
{
    /// <summary>
    /// Defines a term in a polynomial.
    /// </summary>
    public class IEEECalCurvePolynomialTerm
    {
        /// <summary>
        /// Power is a double, so non-integer powers are kept as given.
        /// </summary>
        internal IEEECalCurvePolynomialTerm(double power, double coef)
        {
            Power = power;
            Coef = coef;
        }

        /// <summary>
        /// The degree of ith coefficient (usually increasing order).
        /// </summary>
        public double Power { get; private set; }

        /// <summary>
        /// Coef[i] is the ith polynomial coefficient.
        /// </summary>
        public double Coef { get; private set; }
    }
}
