using ZendaRio.JY.DSP.Utility;

namespace ZendaRio.JY.DSP.Fundamental
{
    /// <summary>
    /// Window coefficients.
    /// </summary>
    public static class Window
    {
        /// <summary>
        /// Fills window with window.Length periodic coefficients of the given type.
        /// </summary>
        /// <param name="gain">Coherent gain, the mean coefficient.</param>
        /// <param name="enbw">Equivalent noise bandwidth in bins.</param>
        public static void GetWindow(WindowType windowType, ref double[] window, out double gain, out double enbw)
        {
            window = Windows.GetCoefficients(windowType, window.Length);
            (gain, enbw) = Windows.WindowProperties(window);
        }
    }
}
