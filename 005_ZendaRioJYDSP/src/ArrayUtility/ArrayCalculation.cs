namespace ZendaRio.JY.ArrayUtility
{
    /// <summary>
    /// Array arithmetic used by the DSP classes, over the Spectrum array library.
    /// </summary>
    public static class ArrayCalculation
    {
        /// <summary>
        /// Multiplies every element of x by scale, in place.
        /// </summary>
        public static void MultiplyScale(double[] x, double scale)
        {
            global::ZendaRio.JY.DSP.Utility.Spectrum.ArrayUtility.Multiply(ref x, scale);
        }
    }
}
