using ZendaRio.JY.DSP.Utility.Filter1D.Transform;
using System;
using System.Numerics;

namespace ZendaRio.JY.DSP.Fundamental
{
    /// <summary>
    /// FFT of real signals: forward unscaled, inverse scaled by 1/N.
    /// </summary>
    public static class BasicFFT
    {
        /// <summary>
        /// One-sided spectrum of x: fills the first spectrum.Length bins (N/2 + 1 for the whole
        /// one-sided spectrum) of the unscaled DFT.
        /// </summary>
        public static void RealFFT(double[] x, ref Complex[] spectrum)
        {
            Complex[] full = Fourier.Forward(x);
            if (spectrum == null)
                spectrum = new Complex[x.Length / 2 + 1];
            Array.Copy(full, spectrum, Math.Min(spectrum.Length, full.Length));
        }

        /// <summary>
        /// Real signal of length x.Length from its one-sided spectrum: the spectrum is extended
        /// with its conjugate mirror, inverse transformed with 1/N scaling and the real part kept.
        /// </summary>
        public static void RealIFFT(Complex[] spectrum, ref double[] x)
        {
            int n = x.Length;
            Complex[] full = new Complex[n];
            for (int k = 0; k < spectrum.Length && k <= n / 2; k++)
            {
                full[k] = spectrum[k];
                if (k > 0 && n - k > n / 2)
                    full[n - k] = Complex.Conjugate(spectrum[k]);
            }
            full = Fourier.Inverse(full);
            for (int i = 0; i < n; i++)
                x[i] = full[i].Real;
        }
    }
}
