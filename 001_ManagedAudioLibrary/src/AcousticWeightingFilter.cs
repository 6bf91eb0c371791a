using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace ManagedAudioLibrary
{
    /// <summary>
    /// Base for weighting filters. Each owns one native object, null until a subclass sets it, and
    /// deleted once by Dispose.
    /// </summary>
    public abstract unsafe class AcousticWeightingFilter : IUnmanagedHandler, IDisposable
    {
        protected void* nativeObject;

        #region 生命週期
        public AcousticWeightingFilter() { nativeObject = null; }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool bIsDisposing)
        {
            // With false nothing is released. Only an explicit Dispose frees the native object.
            if (bIsDisposing)
                ReleaseUnmanagedResource();
        }
        private void ReleaseUnmanagedResource()
        {
            if (nativeObject != null)
            {
                NativeMethods.delete(nativeObject);
                // Cleared so a repeated Dispose never deletes it twice.
                nativeObject = null;
            }
        }
        #endregion

        #region IUnmanagedHandler
        /// <summary>
        /// Returns IntPtr.Zero before the native object exists and after Dispose.
        /// </summary>
        public virtual IntPtr GetNativePtr()
        {
            return new IntPtr(nativeObject);
        }
        #endregion

        #region methods
        public abstract void filter(UInt32 spectrumLength, double sampleRate, double[] powerSpectrum, double[] wtPowerSpectrum);
        #endregion
    }

    public class NoWeightingFilter : AcousticWeightingFilter
    {
        /// <summary>
        /// Copies the power spectrum unweighted.
        /// </summary>
        public override void filter(UInt32 spectrumLength, double sampleRate, double[] powerSpectrum, double[] wtPowerSpectrum)
        {
            AcousticWeightingUtility.Weight(spectrumLength, sampleRate, powerSpectrum, wtPowerSpectrum, f => 1.0);
        }

        /// <summary>
        /// Lets the finally run even when native code raises a corrupted-state exception, so the
        /// base release is not skipped.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool bIsDisposing)
        {
            if (bIsDisposing == false)
                base.Dispose(false);
            else
            {
                // An empty try with the release in finally keeps a thread abort from cutting the
                // release off part way.
                try { }
                finally { base.Dispose(true); }
            }
        }
    }

    public class AWeightingFilter : AcousticWeightingFilter
    {
        /// <summary>
        /// Applies the IEC 61672 A weighting to a power spectrum (see AcousticWeightingUtility.Weight
        /// for the bin spacing).
        /// </summary>
        public override void filter(UInt32 spectrumLength, double sampleRate, double[] powerSpectrum, double[] wtPowerSpectrum)
        {
            AcousticWeightingUtility.Weight(spectrumLength, sampleRate, powerSpectrum, wtPowerSpectrum, AcousticWeightingUtility.A);
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool bIsDisposing)
        {
            if (bIsDisposing == false)
                base.Dispose(false);
            else
            {
                try { }
                finally { base.Dispose(true); }
            }
        }
    }

    public class BWeightingFilter : AcousticWeightingFilter
    {
        /// <summary>
        /// Applies the IEC 61672 B weighting to a power spectrum (see AcousticWeightingUtility.Weight
        /// for the bin spacing).
        /// </summary>
        public override void filter(UInt32 spectrumLength, double sampleRate, double[] powerSpectrum, double[] wtPowerSpectrum)
        {
            AcousticWeightingUtility.Weight(spectrumLength, sampleRate, powerSpectrum, wtPowerSpectrum, AcousticWeightingUtility.B);
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool bIsDisposing)
        {
            if (bIsDisposing == false)
                base.Dispose(false);
            else
            {
                try { }
                finally { base.Dispose(true); }
            }
        }
    }

    public class CWeightingFilter : AcousticWeightingFilter
    {
        /// <summary>
        /// Applies the IEC 61672 C weighting to a power spectrum (see AcousticWeightingUtility.Weight
        /// for the bin spacing).
        /// </summary>
        public override void filter(UInt32 spectrumLength, double sampleRate, double[] powerSpectrum, double[] wtPowerSpectrum)
        {
            AcousticWeightingUtility.Weight(spectrumLength, sampleRate, powerSpectrum, wtPowerSpectrum, AcousticWeightingUtility.C);
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool bIsDisposing)
        {
            if (bIsDisposing == false)
                base.Dispose(false);
            else
            {
                try { }
                finally { base.Dispose(true); }
            }
        }
    }

    /// <summary>
    /// The IEC 61672 A, B and C weighting curves in their analytic form (poles at 20.6, 107.7,
    /// 737.9 and 12194 Hz, and 158.5 Hz for B), as squared magnitudes normalised to 1 at 1 kHz.
    /// </summary>
    public class AcousticWeightingUtility
    {
        internal static double A(double f) { return Normalised(f, g => C2(g) * g * g / ((g + 107.7 * 107.7) * (g + 737.9 * 737.9))); }
        internal static double B(double f) { return Normalised(f, g => C2(g) * g / (g + 158.5 * 158.5)); }
        internal static double C(double f) { return Normalised(f, C2); }

        /// <summary>
        /// Squared magnitude of the C curve before normalisation, at f² = g.
        /// </summary>
        private static double C2(double g)
        {
            double c = 12194.0 * 12194.0 * g / ((g + 20.6 * 20.6) * (g + 12194.0 * 12194.0));
            return c * c;
        }

        private static double Normalised(double f, Func<double, double> squaredMagnitude)
        {
            return squaredMagnitude(f * f) / squaredMagnitude(1000.0 * 1000.0);
        }

        /// <summary>
        /// wtPowerSpectrum[i] = powerSpectrum[i] * gain(f_i) for the first spectrumLength bins, with
        /// f_i = i * sampleRate / (2 * spectrumLength): the spectrum is taken as the lower half of an
        /// FFT of 2 * spectrumLength points, from DC up to one bin below sampleRate / 2.
        /// </summary>
        internal static void Weight(UInt32 spectrumLength, double sampleRate, double[] powerSpectrum, double[] wtPowerSpectrum, Func<double, double> gain)
        {
            double df = sampleRate / (2.0 * spectrumLength);
            for (int i = 0; i < spectrumLength; i++)
                wtPowerSpectrum[i] = powerSpectrum[i] * gain(i * df);
        }
    }
}
