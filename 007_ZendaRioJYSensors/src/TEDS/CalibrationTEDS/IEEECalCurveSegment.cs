using System.Collections.Generic;

namespace ZendaRio.JY.Sensors.TEDS.CalibrationTEDS
{
    /// <summary>
    /// Defines a polynomial segment that describes the correction that is to be applied by the transducer to its mechanical or electric result over a specified range of its domain binding.
    /// </summary>
    public class IEEECalCurveSegment
    {
        /// <summary>
        /// This list comes from the caller and is kept as is; AddTerm changes it in place.
        /// </summary>
        List<IEEECalCurvePolynomialTerm> _terms;

        internal IEEECalCurveSegment(double pieceStart, List<IEEECalCurvePolynomialTerm> terms)
        {
            PieceStart = pieceStart;
            _terms = terms;
        }

        /// <summary>
        /// Gets the start value (x-coordinate) of the sample domain binding range.
        /// </summary>
        /// <remarks>
        /// If CalCurve_Poly_N is the Nth polynomial, its domain binding range is:
        ///     [CalCurve_PieceStart_N,CalCurve_PieceStart_(N+1))
        /// For example, if N=3 and there are a total of 6 polynomials
        ///   CalCurve_Poly_2: [CalCurve_PieceStart_2, Calcurve_PieceStart_3)
        ///   CalCurve_Poly_3: [CalCurve_PieceStart_3, Calcurve_PieceStart_4)
        ///   CalCurve_Poly_4: [CalCurve_PieceStart_4, Calcurve_PieceStart_5)
        /// </remarks>
        public double PieceStart { get; private set; }

        /// <summary>
        /// Gets the array of the polynomial terms. 
        /// </summary>
        /// <remarks>
        /// Contain the real-valued polynomial power/coefficients that define a range of values for the correction curve.
        /// the domain and range values that this correction polynomial shall have are [0.0 .. 100.0]%, regardless of the CalSet class attribute.
        /// </remarks>
        public IEEECalCurvePolynomialTerm[] PolyTerms
        {
            get
            {
                // Returns a copy; only AddTerm changes the stored terms.
                return _terms.ToArray();
            }
        }

        /// <summary>
        /// The IEEECalCurveTEDS constructor calls this while it parses, in the order the terms
        /// appear.
        /// </summary>
        internal void AddTerm(IEEECalCurvePolynomialTerm term)
        {
            _terms.Add(term);
        }
    }
}
