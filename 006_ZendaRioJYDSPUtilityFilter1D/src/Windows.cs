using System;

namespace ZendaRio.JY.DSP.Utility.Window1D
{
    // Only imported by FilterHelper.cs; the windows come from part 002 through the class below.
}

namespace ZendaRio.JY.DSP.Utility.Filter1D
{
    /// <summary>
    /// Window coefficients for the FIR designs: part 002's Windows under the names this part calls.
    /// </summary>
    internal static class Windows
    {
        /// <summary>Part 002's Windows.GetCoefficients (same parameter order).</summary>
        internal static double[] GetWindow(WindowType type, int n, double windowParam, bool symmetric)
        {
            return Spectrum.Windows.GetCoefficients(type, n, windowParam, symmetric);
        }

        /// <summary>Kaiser's beta for a stopband attenuation in dB.</summary>
        internal static double Kaiser_beta(double attenuationDb)
        {
            if (attenuationDb > 50)
            {
                return 0.1102 * (attenuationDb - 8.7);
            }
            if (attenuationDb > 21)
            {
                return 0.5842 * Math.Pow(attenuationDb - 21, 0.4) + 0.07886 * (attenuationDb - 21);
            }
            return 0;
        }
    }
}
