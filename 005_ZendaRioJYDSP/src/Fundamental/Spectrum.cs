using ZendaRio.JY.DSP.Utility;
using System.Numerics;

namespace ZendaRio.JY.DSP.Fundamental
{
    /// <summary>
    /// Windowed spectra.
    /// </summary>
    public static class Spectrum
    {
        /// <summary>
        /// Unscaled DFT of x after a periodic window of unit coherent gain (amplitude corrected,
        /// not energy corrected). Fills the first spectrum.Length bins.
        /// </summary>
        public static void AdvanceComplexFFT(double[] x, WindowType windowType, ref Complex[] spectrum)
        {
            BasicFFT.RealFFT(Windows.ScaledWindow(x, windowType), ref spectrum);
        }
    }
}
