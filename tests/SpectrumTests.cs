/*
 * Checks the DSP library's spectral code with xUnit facts on synthetic signals sampled at 1 kHz.
 * It covers window coefficients with their gain and noise bandwidth, distortion measures taken
 * from a signal or from its periodogram, and tone and band features. It also covers reassigned
 * periodograms, array helpers, and Fourier and chirp-z transforms. Sine builds the common test
 * tone and Psd turns a signal into a Kaiser-windowed periodogram, so many facts set the signal
 * form of a measure against its PSD form. Facts share no state beyond the constant sampling rate.
 */
using System;
using System.Linq;
using System.Numerics;
using Xunit;
using ZendaRio.JY.DSP;
using ZendaRio.JY.DSP.Utility;
using ZendaRio.JY.DSP.Utility.Filter1D.Transform;
using ZendaRio.JY.DSP.Utility.Spectrum;

public class SpectrumTests
{
    /// <summary>
    /// Sampling rate in Hz. With 1000-sample signals the DFT bins are 1 Hz apart, so 50 Hz and 150
    /// Hz fall exactly on bins.
    /// </summary>
    const double Fs = 1000;

    // 50 Hz unit sine plus a 0.01 third harmonic (THD -40 dB), 1000 samples at 1 kHz.
    static double[] Sine(double harmonic = 0.01, double f0 = 50, int n = 1000) =>
        Enumerable.Range(0, n).Select(i => Math.Sin(2 * Math.PI * f0 * i / Fs) + harmonic * Math.Sin(2 * Math.PI * 3 * f0 * i / Fs)).ToArray();

    /// <summary>
    /// Uses a Kaiser window of beta 38 across the whole signal, with nfft equal to its length, so
    /// there is no zero padding.
    /// </summary>
    static (double[] psd, double[] f) Psd(double[] x) => SpectralEstimation.Periodogram(x, Fs, Windows.Kaiser(x.Length, 38), x.Length);

    [Fact]
    public void Windows_CoefficientsAndProperties()
    {
        // Four Hann points end at 0.5 rather than 0, which is the periodic form.
        Assert.Equal(new[] { 0, 0.5, 1, 0.5 }, Windows.GetCoefficients(WindowType.Hann, 4).Select(v => Math.Round(v, 12)));
        // Scaling a ones signal doubles the Hann values, which matches Hann's coherent gain of
        // 0.5.
        Assert.Equal(new[] { 0, 1, 2, 1.0 }, Windows.ScaledWindow(new double[] { 1, 1, 1, 1 }, WindowType.Hanning).Select(v => Math.Round(v, 12)));
        Assert.Equal(Windows.GetCoefficients(WindowType.Hanning, 5, double.NaN, true), Windows.SymmetricWindow(new double[] { 1, 1, 1, 1, 1 }, WindowType.Hanning));
        // Hann's equivalent noise bandwidth is 1.5 bins.
        Assert.Equal(1.5, Windows.ENBW(Windows.Hann(1000)), 6);
        var (gain, enbw, _, _) = Windows.WindowProperties(WindowType.Hanning);
        var (gain2, enbw2) = Windows.WindowProperties(Windows.Hann(1000));
        // Both overloads agree: a coherent gain of 0.5 and an ENBW of 1.5.
        Assert.Equal((0.5, 1.5, 0.5, 1.5), (Math.Round(gain, 9), Math.Round(enbw, 9), Math.Round(gain2, 9), Math.Round(enbw2, 9)));
        Assert.Equal(Windows.Kaiser(9, 3.0, true), Windows.GetWindow(WindowType.Kaiser, 9, 3.0, true));
        // For 60 dB attenuation the beta is 0.1102 × 51.3 = 5.653.
        Assert.Equal(0.1102 * (60 - 8.7), Windows.Kaiser_beta(60), 12);
    }

    [Fact]
    public void ScaledWindow_Matrix_WindowsEachColumn()
    {
        var scaled = Windows.ScaledWindow(new double[,] { { 1, 1 }, { 1, 1 }, { 1, 1 }, { 1, 1 } }, WindowType.Hanning);
        // Each column is windowed on its own, so column 1 matches the single-vector result above.
        Assert.Equal(new[] { 0, 1, 2, 1.0 }, Enumerable.Range(0, 4).Select(i => Math.Round(scaled[i, 1], 12)));
    }

    [Fact]
    public void Distortion_MeasuresSineWithThirdHarmonic()
    {
        var x = Sine();
        // A 0.01 harmonic on a unit tone is 20·log10(0.01) = -40 dB. With no noise, SINAD is the
        // same 40 dB, and SNR, which leaves the harmonic out, lies far above 150.
        Assert.Equal(-40, Distortion.THD(x, Fs).THD, 3);
        Assert.Equal(40, Distortion.SINAD(x, Fs).SINAD, 3);
        Assert.True(Distortion.SNR(x, Fs).SNR > 150);
        var sfdr = Distortion.SFDR(x, Fs);
        // The largest spur is the third harmonic, at 3 × 50 = 150 Hz.
        Assert.Equal((40, 150), (Math.Round(sfdr.SFDR, 3), Math.Round(sfdr.Frequency, 3)));
        var (psd, f) = Psd(x);
        Assert.Equal(-40, Distortion.THD(psd.ToArray(), f).THD, 3);
        Assert.Equal(40, Distortion.SINAD(psd.ToArray(), f).SINAD, 3);
        Assert.Equal(40, Distortion.SFDR(psd.ToArray(), f).SFDR, 3);

        // Tones at 100 and 120 Hz pass through a small cubic term. Its third-order products land
        // at 2·100 - 120 = 80 Hz and 2·120 - 100 = 140 Hz.
        var two = Enumerable.Range(0, 1000).Select(i => Math.Sin(2 * Math.PI * 100 * i / Fs) + Math.Sin(2 * Math.PI * 120 * i / Fs)).Select(v => v + 0.001 * v * v * v).ToArray();
        var toi = Distortion.TOI(two, Fs);
        Assert.Equal(new[] { 80, 140.0 }, toi.HarmFreq.Select(v => Math.Round(v, 3)));
        Assert.InRange(Distortion.TOI(Psd(two).psd, Psd(two).f).TOI, 28.1, 28.4);

        var (f0, ratio, harmonics) = Distortion.HarmonicAnalyzer(x, Fs, 5);
        // Harmonic amplitudes are indexed by order: index 1 is the unit fundamental and index 3 is
        // the 0.01 third harmonic.
        Assert.Equal((50, 0.01, 1, 0.01), (Math.Round(f0, 6), Math.Round(ratio, 6), Math.Round(harmonics[1], 6), Math.Round(harmonics[3], 6)));
    }

    [Fact]
    public void Distortion_SignalForms_GiveAbsoluteLevelsOfPsdForms()
    {
        var x = Sine();
        var (psd, f) = Psd(x);
        // The signal forms report absolute levels. The unit sine's power of 0.5 is 10·log10(0.5) =
        // -3.0103 dB, and the harmonic's 0.00005 is -43.0103 dB.
        Assert.Equal(-3.0103, Distortion.THD(x, Fs).Harmonics[0], 3);
        Assert.Equal(Distortion.THD(psd, f).Harmonics[2], Distortion.THD(x, Fs).Harmonics[2], 6);
        Assert.Equal(-43.0103, Distortion.SINAD(x, Fs).Amplitude, 3);
        Assert.Equal(-43.0103, Distortion.SFDR(x, Fs).Amplitude, 3);
        // The SNR amplitudes of the two forms are compared only to one decimal.
        Assert.Equal(Distortion.SNR(psd, f).Amplitude, Distortion.SNR(x, Fs).Amplitude, 1);
        var two = Enumerable.Range(0, 1000).Select(i => Math.Sin(2 * Math.PI * 100 * i / Fs) + Math.Sin(2 * Math.PI * 120 * i / Fs)).Select(v => v + 0.001 * v * v * v).ToArray();
        Assert.Equal(Distortion.TOI(Psd(two).psd, Psd(two).f).TOI, Distortion.TOI(two, Fs).TOI, 6);
    }

    [Fact]
    public void ToneFromPsd_PeakOrSingleBinAtLastBin()
    {
        double[] f = { 0, 1, 2, 3 };
        // The tone peaks at the last bin, so the peak index and the stop index both stay at 3 and
        // do not run past the array.
        var nearLast = Distortion.GetToneFromPSD(new double[] { 0, 1, 2, 4 }, f, 1, 3);
        Assert.Equal((3, 3), (nearLast.index1, nearLast.fundStopIdx));
        var single = Distortion.GetToneFromPSD(new double[] { 1, 0, double.NaN, 4 }, f, 1);
        // Here the tone is taken from bin 3 alone: start and stop are both 3, and the amplitude is
        // that bin's value, 4.
        Assert.Equal((4, 3.0, 3, 3), (single.ampl, single.tone, single.fundStartIdx, single.fundStopIdx));
    }

    [Fact]
    public void SpectralFeature_ToneAndBandMeasures()
    {
        var x = Sine(0, 50.3);
        // 50.3 Hz falls between the 1 Hz bins, so the estimate has to interpolate to within 0.01
        // Hz.
        Assert.Equal(50.3, SpectralFeature.BunemanFrequency(x, Fs), 2);
        // A DC offset larger than the tone is not taken for the tone.
        Assert.Equal(50.3, SpectralFeature.BunemanFrequency(x.Select(v => v + 100).ToArray(), Fs), 2);
        var window = Windows.Kaiser(1000, 38);
        // Power-spectrum mode gives bin powers, not densities. The window's own ENBW is what
        // PeakPowerFrequency receives.
        var ps = SpectralEstimation.Periodogram(Sine(0), Fs, window, 1000, FrequencyRange.OneSided, ExportMode.PowerSpectrum).psd;
        var (power, freq) = SpectralFeature.PeakPowerFrequency(ps, 1, -1, 41, Windows.ENBW(window));
        // 0.5 is the mean square of the unit sine, found at 50 Hz.
        Assert.Equal((0.5, 50), (Math.Round(power, 4), Math.Round(freq, 4)));
        var tone = Sine(0);
        Assert.Equal(0.5, SpectralFeature.BandPower(tone, Fs, new double[] { 40, 60 }), 4);
        // 10 dBm is 0.5 V² across 50 Ω, which is 10 mW.
        Assert.Equal(10, SpectralFeature.BandPower(tone, Fs, new double[] { 40, 60 }, PowerUnits.dbm), 3);
        // With no band the mean square is still given in the units asked for.
        Assert.Equal(Math.Sqrt(0.5), SpectralFeature.BandPower(tone, Fs, null, PowerUnits.V), 4);
        var (psd, f) = Psd(tone);
        // The PSD form over the same band gives the same 0.5.
        Assert.Equal(0.5, SpectralFeature.BandPower(psd, f, new double[] { 40, 60 }), 4);
        Assert.Equal(50, SpectralFeature.MeanFreq(tone, Fs).meanFreq, 1);
        Assert.Equal(50, SpectralFeature.MeanFreq(tone, Fs, new double[] { 0, Fs / 2 }).meanFreq, 1);
        Assert.Equal(50, SpectralFeature.MedianFreq(tone, Fs), 1);
        var obw = SpectralFeature.OccupiedBandwidth(tone, Fs);
        // The tone keeps its occupied bandwidth under 2 Hz and its power bandwidth under 1 Hz,
        // with 50 Hz between the edges.
        Assert.True(obw.fBW < 2 && obw.leftBW < 50 && obw.rightBW > 50);
        var pbw = SpectralFeature.PowerBandwidth(tone, Fs);
        Assert.True(pbw.fBW < 1 && pbw.leftBW < 50 && pbw.rightBW > 50);
    }

    [Fact]
    public void ReassignedPeriodogram_ThreePointWindowAndChannels()
    {
        // A three-point window is one spline piece; reassignment moves power but keeps its total,
        // and the caller's window.
        double[] window = { 0.5, 1, 0.5 }, x = { 1, 2, 3 };
        var plain = SpectralEstimation.Periodogram(x, Fs, window, 3, FrequencyRange.TwoSided).psd;
        // Both runs use nfft 3 and a two-sided range, so the two sums cover the same bins.
        var moved = SpectralEstimation.Periodogram(x, Fs, window, 3, FrequencyRange.TwoSided, ExportMode.PowerSpectrumDensity, true).psd;
        Assert.Equal(plain.Sum(), moved.Sum(), 12);
        Assert.Equal(new[] { 0.5, 1, 0.5 }, window);

        // Each channel of a signal matrix is reassigned as if alone, nfft above its length.
        double[] a = Sine(0, 110, 64), b = Sine(0, 230, 64), hann = Windows.Hann(64);
        var m = new double[64, 2];
        for (int i = 0; i < 64; i++) { m[i, 0] = a[i]; m[i, 1] = b[i]; }
        // reassignedPxx has one column per channel. Each entry must match the single-vector run
        // within 1e-12.
        var both = SpectrumHelper.ComputePeriodogram(m, null, hann, 128, Fs, FrequencyRange.TwoSided, ExportMode.PowerSpectrumDensity, true).reassignedPxx;
        var ra = SpectrumHelper.ComputePeriodogram(a, null, hann, 128, Fs, FrequencyRange.TwoSided, ExportMode.PowerSpectrumDensity, true).reassignedPxx;
        var rb = SpectrumHelper.ComputePeriodogram(b, null, hann, 128, Fs, FrequencyRange.TwoSided, ExportMode.PowerSpectrumDensity, true).reassignedPxx;
        Assert.All(Enumerable.Range(0, 128), i => Assert.True((both[i, 0] - ra[i]).Magnitude < 1e-12 && (both[i, 1] - rb[i]).Magnitude < 1e-12));
    }

    [Fact]
    public void ArrayUtility_CallFormsOfItsCallers()
    {
        double[] v = { 3, 9, 1, 9 };
        // Max returns the value with its first index, so index 3, holding the second 9, is not
        // chosen. Min converts to a plain double and also exposes Index.
        var (max, index) = v.Max();
        double plain = v.Min();
        Assert.Equal((9, 1, 1, 2), (max, index, plain, v.Min().Index));
        Assert.Equal(new[] { 1, 2, 3 }, new[] { 3, 1, 2 }.Sort(SortDirection.Ascend).ordered);
        // The running sums are 1, 1 + 2, 3 + 4 and 7 + 0.
        Assert.Equal(new[] { 1, 3, 7, 7.0 }, new double[] { 1, 2, 4, 0 }.CumSum(reverse: false));
        // The duplicate 1s collapse and the remaining values come out ascending.
        Assert.Equal(new[] { 1.0, 2 }, new double[] { 1, 2, 1, 1 }.Unique(SetOrder.Ascend));
        var m = new[] { 1, 2 }.Replicate(2, Direction.Row);
        Assert.Equal(new[,] { { 1, 2 }, { 1, 2 } }, m);
        // Reshaping to one row joins the two rows in order.
        Assert.Equal(new[,] { { 1, 2, 1, 2 } }, m.Reshape(1, Direction.Row));
    }

    [Fact]
    public void ArrayUtility_Norm1_SumsMagnitudes()
    {
        // p = 1 is Σ|xi| (its doc): 3 + 4 + 1 + 2.
        Assert.Equal(10, new double[] { 3, -4, 1, -2 }.Norm(1));
        // Any other p also takes magnitudes: (3³ + 4³)^(1/3).
        Assert.Equal(Math.Pow(91, 1.0 / 3), new double[] { 3, -4 }.Norm(3), 12);
    }

    [Fact]
    public void ArrayUtility_SearchSortedRight_InsertsAfterEqualValues()
    {
        // Right-side insertion point is the first index with a greater value: after the two 2s, and before 5.
        Assert.Equal(new[] { 3, 4 }, ArrayUtility.SearchSorted(new double[] { 1, 2, 2, 3, 5 }, new double[] { 2, 4 }, SearchSide.Right));
    }

    [Fact]
    public void Fourier_MatlabScalingAndChirpZ()
    {
        // Forward pads the input to 4 points and does not scale: X[1] = 1 + 2·(-i) + 3·(-1) = -2 -
        // 2i. Inverse divides by 4 and returns the padded input.
        var X = Fourier.Forward(new double[] { 1, 2, 3 }, 4);
        Assert.True((X[0] - 6).Magnitude < 1e-12 && (X[1] - new Complex(-2, -2)).Magnitude < 1e-12);
        Assert.Equal(new[] { 1, 2, 3, 0.0 }, Fourier.Inverse(X).Select(c => Math.Round(c.Real, 12)));
        // Column 0, {1, 2}, transforms to 3 and -1; column 1, {5, 5}, transforms to 10 and 0.
        var cols = Fourier.Forward(new double[,] { { 1, 5 }, { 2, 5 } }, double.NaN, Direction.Column);
        Assert.Equal((new Complex(3, 0), new Complex(0, 0)), (cols[0, 0], cols[1, 1]));
        var x = new double[] { 1, -2, 0.5, 3 };
        // With W = e^(-0.1i) and A = e^(0.3i), point k is z = A·W^(-k) = e^((0.3 + 0.1k)i). That
        // is why the direct sum uses x[n]·e^(-(0.3 + 0.1k)in).
        var czt = Fourier.ChirpZ(x, Complex.Exp(-Complex.ImaginaryOne * 0.1), Complex.Exp(Complex.ImaginaryOne * 0.3), 5);
        for (int k = 0; k < 5; k++)
        {
            Complex direct = Enumerable.Range(0, 4).Select(n => x[n] * Complex.Exp(-Complex.ImaginaryOne * (0.3 + 0.1 * k) * n)).Aggregate(Complex.Add);
            Assert.True((czt[k] - direct).Magnitude < 1e-9);
        }
    }

    [Fact]
    public void DftAtFrequencyPoints_ChirpZMatchesDirectSum()
    {
        var x = Enumerable.Range(0, 16).Select(i => Math.Cos(0.7 * i) + 0.1 * i).ToArray();
        // The 1000 points start at 10 Hz and rise in 0.3 Hz steps to 309.7 Hz, so most fall
        // between the 62.5 Hz bins of a 16-sample DFT.
        var points = Enumerable.Range(0, 1000).Select(k => 10 + 0.3 * k).ToArray();
        var spectrum = SpectrumHelper.ComputeDFT(x, points, Fs);
        // Every 99th point, eleven in all, is checked against the direct DTFT sum to within 1e-6.
        for (int k = 0; k < points.Length; k += 99)
        {
            Complex direct = Enumerable.Range(0, 16).Select(n => x[n] * Complex.Exp(-2 * Math.PI * Complex.ImaginaryOne * points[k] * n / Fs)).Aggregate(Complex.Add);
            Assert.True((spectrum[k] - direct).Magnitude < 1e-6, $"{k}: {spectrum[k]} vs {direct}");
        }
    }
}
