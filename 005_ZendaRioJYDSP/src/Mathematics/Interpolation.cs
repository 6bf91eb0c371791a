using MathNet.Numerics.Interpolation;

namespace ZendaRio.JY.Mathematics
{
    /// <summary>
    /// Point interpolation over MathNet.Numerics. The interpolant built for a pair of arrays is
    /// kept and reused while the same (x, y) arrays are passed again, so callers that evaluate one
    /// curve sample by sample build it once; changing the contents of those arrays in between is
    /// not detected.
    /// </summary>
    public static class Interpolation
    {
        static (double[] x, double[] y, IInterpolation f) _spline;
        static (double[] x, double[] y, IInterpolation f) _linear;

        /// <summary>
        /// Natural cubic spline through (x, y), evaluated at xq.
        /// </summary>
        public static double Interpolate_CubicSpline(double[] x, double[] y, double xq)
        {
            var c = _spline;
            if (c.x != x || c.y != y)
                _spline = c = (x, y, CubicSpline.InterpolateNatural(x, y));
            return c.f.Interpolate(xq);
        }

        /// <summary>
        /// Piecewise linear interpolation through (x, y) at xq; outside x the end segments are
        /// extended.
        /// </summary>
        public static double Interpolate_Linear(double[] x, double[] y, double xq)
        {
            var c = _linear;
            if (c.x != x || c.y != y)
                _linear = c = (x, y, LinearSpline.Interpolate(x, y));
            return c.f.Interpolate(xq);
        }
    }
}
