using MathNet.Numerics.Interpolation;
using System;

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
        static Tuple<double[], double[], IInterpolation> _spline = Tuple.Create<double[], double[], IInterpolation>(null, null, null);
        static Tuple<double[], double[], IInterpolation> _linear = _spline;

        /// <summary>
        /// Natural cubic spline through (x, y), evaluated at xq.
        /// </summary>
        public static double Interpolate_CubicSpline(double[] x, double[] y, double xq)
        {
            var c = _spline;
            if (c.Item1 != x || c.Item2 != y)
                _spline = c = Tuple.Create(x, y, (IInterpolation)CubicSpline.InterpolateNatural(x, y));
            return c.Item3.Interpolate(xq);
        }

        /// <summary>
        /// Piecewise linear interpolation through (x, y) at xq; outside x the end segments are
        /// extended.
        /// </summary>
        public static double Interpolate_Linear(double[] x, double[] y, double xq)
        {
            var c = _linear;
            if (c.Item1 != x || c.Item2 != y)
                _linear = c = Tuple.Create(x, y, (IInterpolation)LinearSpline.Interpolate(x, y));
            return c.Item3.Interpolate(xq);
        }
    }
}
