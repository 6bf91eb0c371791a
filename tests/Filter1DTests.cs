/*
 * These tests exercise the one-dimensional filter library and ExpressFilter. They check results
 * against reference coefficients, against properties such as unity DC gain, symmetry and stopband
 * depth, or against a second route to the same result. Examples of such pairs are chunked versus
 * whole filtering, SOS versus transfer function and FFT versus direct convolution. Design edges
 * and Gain frequencies are normalized so that 1 is Nyquist, while Sine takes cycles per sample.
 * Butter4 and TwoTone are shared fixtures built once for the class.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Xunit;
using ZendaRio.JY.DSP;
using ZendaRio.JY.DSP.Utility.Filter1D;

public class Filter1DTests
{
    /// <summary>
    /// Returns the magnitude at one normalized frequency. For example, Butter4 at its 0.2 cutoff
    /// gives √0.5.
    /// </summary>
    static double Gain(double[] b, double[] a, double f) => IIRAnalysis.FrequencyResponse(b, a, new[] { f })[0].Magnitude;
    static double Gain(double[] b, double f) => FIRAnalysis.FrequencyResponse(b, new[] { f })[0].Magnitude;
    /// <summary>
    /// The frequency is in cycles per sample. Shift offsets the sample index by a fraction, which
    /// lets a decimated output be compared with a sine that starts at a later input sample.
    /// </summary>
    static double[] Sine(int n, double f, double shift = 0) => Enumerable.Range(0, n).Select(i => Math.Sin(2 * Math.PI * f * (i + shift))).ToArray();
    static double MaxDiff(double[] p, double[] q) => p.Zip(q, (u, v) => Math.Abs(u - v)).Max();
    /// <summary>
    /// Zip stops at the shorter array, so the lengths are compared first; a failure message lists
    /// the actual values.
    /// </summary>
    static void Near(double[] expected, double[] actual, double tol)
    {
        Assert.Equal(expected.Length, actual.Length);
        Assert.True(MaxDiff(expected, actual) < tol, string.Join(" ", actual));
    }

    /// <summary>
    /// A fourth-order Butterworth lowpass with its cutoff at 0.2 of Nyquist, which is 0.1 cycles
    /// per sample.
    /// </summary>
    static readonly (double[] b, double[] a) Butter4 = IIRDesign.Butter(4, new[] { 0.2 });
    /// <summary>
    /// The 0.02 cycles-per-sample tone (0.04 of Nyquist) lies in Butter4's passband, and the 0.4
    /// tone (0.8 of Nyquist) lies deep in its stopband.
    /// </summary>
    static readonly double[] TwoTone = Sine(200, 0.02).Zip(Sine(200, 0.4), (p, q) => p + q).ToArray();

    [Fact]
    public void FirDesignsMeetTheirBands()
    {
        // An order of 30 yields 31 taps. The lowpass must have unity DC gain and less than 0.01
        // gain at 0.6.
        var win = FIRDesign.Window(30, new[] { 0.3 }, WindowType.Hamming, double.NaN, FIRBandType.Lowpass);
        Assert.Equal(31, win.Length);
        Assert.InRange(Gain(win, 0), 0.999, 1.001);
        Assert.True(Gain(win, 0.6) < 0.01);
        // Edge pairs with gains 1,1,0,0 describe a passband from 0 to 0.3 and a stopband from 0.4
        // to 1.
        var ls = FIRDesign.LeastSquare(30, new[] { 0, 0.3, 0.4, 1.0 }, new double[] { 1, 1, 0, 0 });
        Assert.InRange(Gain(ls, 0), 0.99, 1.01);
        Assert.True(Gain(ls, 0.7) < 0.01);
        var fs = FIRDesign.FrequencySampling(30, new[] { 0, 0.3, 0.4, 1.0 }, new double[] { 1, 1, 0, 0 });
        Assert.InRange(Gain(fs, 0), 0.99, 1.01);
        Assert.True(Gain(fs, 0.7) < 0.01);
        // A highpass sampled at 1 kHz: order 31 becomes 32, an odd length that passes Nyquist.
        var fsHigh = FIRDesign.FrequencySampling(31, new[] { 0, 300, 400, 500.0 }, new double[] { 0, 0, 1, 1 }, WindowType.Hamming, double.NaN, 1000);
        Assert.Equal(33, fsHigh.Length);
        Assert.InRange(Gain(fsHigh, 1), 0.99, 1.01);

        // The four estimated values feed Window directly. Ripples are 0.01 in the passband and
        // 0.001 in the stopband, so a stopband gain under 0.0011 is close to the specification.
        var (n, wn, beta, type) = FIRDesign.KaiseOrd(new[] { 0.2, 0.3 }, new double[] { 1, 0 }, new[] { 0.01, 0.001 });
        var kaiser = FIRDesign.Window(n, wn, WindowType.Kaiser, beta, type);
        Assert.Equal(FIRBandType.Lowpass, type);
        Assert.InRange(Gain(kaiser, 0), 0.99, 1.01);
        Assert.True(Gain(kaiser, 0.35) < 0.0011);
        // The order, edges, amplitudes and weights from FIRPMOrd feed ParksMcClellan unchanged;
        // the passband may deviate up to 0.015 from 1.
        var (order, fo, ao, w) = FIRDesign.FIRPMOrd(new[] { 0.2, 0.3 }, new double[] { 1, 0 }, new[] { 0.01, 0.001 });
        var pm = FIRDesign.ParksMcClellan(order, fo, ao, w);
        Assert.InRange(Gain(pm, 0.1), 0.985, 1.015);
        Assert.True(Gain(pm, 0.35) < 0.0015);
        // A highpass needs an even order (odd length) for its gain at Nyquist.
        Assert.Equal(52, FIRDesign.FIRPMOrd(new[] { 0.2, 0.3 }, new double[] { 0, 1 }, new[] { 0.001, 0.01 }).Item1);
        // Ripples in dB are converted without touching the caller's array, so a second call agrees.
        double[] ripplesDb = { 40, 1 };
        int first = FIRDesign.KaiseOrd(new[] { 0.2, 0.3 }, new double[] { 0, 1 }, ripplesDb, 2, RippleScale.dB).Item1;
        Assert.Equal(first, FIRDesign.KaiseOrd(new[] { 0.2, 0.3 }, new double[] { 0, 1 }, ripplesDb, 2, RippleScale.dB).Item1);
        Assert.Equal(new double[] { 40, 1 }, ripplesDb);

        // Gaussian taps summing to 1 give unity DC gain, and the taps must read the same reversed.
        var gauss = FIRDesign.GaussDesign(0.3, 3, 4);
        Assert.Equal(1, gauss.Sum(), 9);
        Assert.Equal(gauss, gauss.Reverse().ToArray());
        // A raised-cosine pulse with 4 samples per symbol should cross zero at whole symbol
        // offsets from its peak; indices 4 and 12 are the points checked.
        var rcos = FIRDesign.RaisedCosine(0.5, 4, 4, RCosShape.Normal);
        Assert.Equal(0, rcos[4], 9);
        Assert.Equal(0, rcos[12], 9);
        // The middle row holds the 5-point quadratic smoothing weights (-3, 12, 17, 12, -3)/35.
        Near(new[] { -3, 12, 17, 12, -3 }.Select(v => v / 35.0).ToArray(), FIRDesign.Sgolay(2, 5, null).Row(2).ToArray(), 1e-12);
    }

    [Fact]
    public void IirDesignsMatchReferenceAndConvertBetweenForms()
    {
        var (b, a) = Butter4;
        // Reference Butterworth coefficients checked to 1e-7.
        Near(new[] { 0.0048243, 0.0192974, 0.0289461, 0.0192974, 0.0048243 }, b, 1e-7);
        Near(new[] { 1, -2.3695130, 2.3139884, -1.0546654, 0.1873795 }, a, 1e-7);
        // A Butterworth design is 3 dB down, at √0.5, exactly at its cutoff.
        Assert.Equal(Math.Sqrt(0.5), Gain(b, a, 0.2), 9);

        var c1 = IIRDesign.Cheby1(4, new[] { 0.3 }, 1);
        Assert.Equal(Math.Pow(10, -1 / 20.0), Gain(c1.b, c1.a, 0), 6);
        var c2 = IIRDesign.Cheby2(4, new[] { 0.3 }, 40);
        Assert.True(Gain(c2.b, c2.a, 0.6) < 0.01);
        var el = IIRDesign.Ellip(4, new[] { 0.3 }, 1, 40);
        Assert.True(Gain(el.b, el.a, 0.6) < 0.01);
        // The Bessel design passes NaN for both ripple arguments and must keep unity DC gain.
        var be = IIRDesign.TransferFunction(4, new[] { 0.3 }, double.NaN, double.NaN, IIRBandType.Lowpass, IIRDesignMethod.Bessel);
        Assert.Equal(1, Gain(be.b, be.a, 0), 9);
        // A bandstop between 0.3 and 0.5 must cut its centre at 0.4 below 0.001.
        var bs = IIRDesign.Butter(3, new[] { 0.3, 0.5 }, IIRBandType.Bandstop);
        Assert.True(Gain(bs.b, bs.a, 0.4) < 0.001);

        // Edges alone: wp inside ws is a bandpass.
        var bp = IIRDesign.TransferFunction(new[] { 0.3, 0.5 }, new[] { 0.2, 0.6 }, 1, 40);
        Assert.InRange(Gain(bp.b, bp.a, 0.4), 0.99, 1.01);
        Assert.True(Gain(bp.b, bp.a, 0.1) < 0.01 && Gain(bp.b, bp.a, 0.8) < 0.01);
        // A Butterworth filter with 1 dB ripple at 0.2 and 40 dB attenuation at 0.3 needs order
        // 12.
        Assert.Equal(12, IIRDesign.OrderEstimation(new[] { 0.2 }, new[] { 0.3 }, 1, 40, IIRDesignMethod.Butterworth).order);

        // Converting to zeros, poles and gain and back must reproduce Butter4 to 1e-12.
        var (z, p, k) = IIRDesign.tf2zpk(b, a);
        var tf = IIRDesign.zpk2tf(z, p, k);
        Near(b, tf.b, 1e-12);
        Near(a, tf.a, 1e-12);
        // A notch at 0.4 with width 0.05 must null that frequency and keep unity gain at DC.
        var notch = IIRDesign.IIRNotch(0.4, 0.05);
        Assert.True(Gain(notch.b, notch.a, 0.4) < 1e-9);
        Assert.InRange(Gain(notch.b, notch.a, 0), 0.999, 1.001);
        var peak = IIRDesign.IIRPeak(0.4, 0.05);
        Assert.Equal(1, Gain(peak.b, peak.a, 0.4), 9);
        // 1/(s+1) with fs 2 becomes (z+1)/(4(z−1)+(z+1)), which is (1+z⁻¹)/(5−3z⁻¹), so b is [0.2,
        // 0.2] and a is [1, −0.6].
        var bil = IIRDesign.Bilinear(new double[] { 1 }, new double[] { 1, 1 }, 2);
        Near(new[] { 0.2, 0.2 }, bil.b, 1e-12);
        Near(new[] { 1, -0.6 }, bil.a, 1e-12);
        // Replacing s by 2/s in 1/(s+1) gives s/(s+2), so b is [1, 0] and a is [1, 2].
        var hp = IIRDesign.Lp2Hp(new double[] { 1 }, new double[] { 1, 1 }, 2);
        Near(new double[] { 1, 0 }, hp.b, 1e-12);
        Near(new double[] { 1, 2 }, hp.a, 1e-12);
    }

    [Fact]
    public void AnalysisGivesResponsesDelayAndPhase()
    {
        var (b, a) = Butter4;
        // With fs 1000 and 8 points, the bins are 500/8 = 62.5 Hz apart, starting at DC where the
        // gain is 1.
        var (h, f) = IIRAnalysis.FrequencyResponse(b, a, 1000.0, 8);
        Assert.Equal(62.5, f[1], 9);
        Assert.Equal(1, h[0].Magnitude, 9);
        // The Bode magnitude must equal 20·log10 of the magnitude of the complex response at the
        // same bin.
        var (mag, phi, fb) = IIRAnalysis.Bode(b, a, 1000.0, 8);
        Assert.Equal(20 * Math.Log10(h[2].Magnitude), mag[2], 9);
        // With fs 2.0 the frequencies are normalized; Butter4 delays DC by just over 4 samples.
        var (delay, wf) = IIRAnalysis.GroupDelay(b, a, 2.0, 8);
        Assert.InRange(delay[0], 4.0, 4.05);
        // The symmetric 5-tap filter delays by 2 samples, so its phase is −2πw when fs is 2. At
        // w[3] = 0.375 that is −0.75π.
        var (phase, w) = FIRAnalysis.PhaseResponse(new double[] { 1, 2, 3, 2, 1 }, 2.0, 8);
        Assert.Equal(-2 * Math.PI * w[3], phase[3], 9);
        var (hr, ww, _) = IIRAnalysis.ZeroPhaseResponse(b, a, 2.0, 8);
        Assert.Equal(h[3].Magnitude, hr[3], 6);

        // Poles on the unit circle ring on: five periods of the slowest, and a double pole at 0.9
        // beside them decays over twice 93 samples.
        Assert.Equal(20, IIRAnalysis.ImpulseResponseLength(new double[] { 1 }, new double[] { 1, 0, 1 }));
        Assert.Equal(186, IIRAnalysis.ImpulseResponseLength(new double[] { 1 }, new double[] { 1, -1.8, 1.81, -1.8, 0.81 }));

        // With a[0] equal to 1 the first output equals b[0]; the test expects a time step of 0.5
        // with these default arguments.
        var (imp, t) = IIRAnalysis.ImpulseResponse(b, a);
        Assert.Equal(b[0], imp[0], 12);
        Assert.Equal(0.5, t[1], 12);
        // The step response settles to the DC gain of 1.
        Assert.Equal(1, IIRAnalysis.StepResponse(b, a).Item1.Last(), 3);
        // An FIR step response is the running sum of the taps: 1, 1+2, 1+2+3.
        Assert.Equal(new double[] { 1, 3, 6 }, FIRAnalysis.StepResponse(new double[] { 1, 2, 3 }).outs);
    }

    [Fact]
    public void IirAndFirFilteringAgreeAcrossForms()
    {
        var (b, a) = Butter4;
        var x = TwoTone;
        var y = IIRFiltering.IIRFilter(b, a, x);
        // Filtering the first 90 samples, then the rest from the returned state, must equal one
        // pass over the whole signal.
        var (y1, z) = IIRFiltering.IIRFilter(b, a, x.Take(90).ToArray(), (double[])null);
        var (y2, _) = IIRFiltering.IIRFilter(b, a, x.Skip(90).ToArray(), z);
        Near(y, y1.Concat(y2).ToArray(), 1e-12);
        // The SOS form of the same design gives the same output.
        Near(y, IIRFiltering.SOSFilter(IIRDesign.SOSDesign(4, new[] { 0.2 }), x), 1e-12);
        // Rows are samples and columns are channels. Column 1 is twice column 0, so each output
        // row must keep that ratio.
        var multi = IIRFiltering.IIRFilter(b, a, new double[,] { { 1, 2 }, { 0, 0 }, { 0, 0 } });
        Assert.Equal(2 * multi[2, 0], multi[2, 1], 12);
        // Zero-phase: the low tone comes out without lag, the high tone removed.
        Near(Sine(200, 0.02).Skip(40).Take(120).ToArray(), IIRFiltering.ZeroPhaseFilter(b, a, x).Skip(40).Take(120).ToArray(), 1e-3);
        // The output matches a causal three-sample mean: y[2] = (0+0+3)/3 = 1, and the 3 leaves
        // the window by y[5].
        Assert.Equal(new double[] { 0, 0, 1, 1, 1, 0 }, IIRFiltering.SmoothingFilter(new double[] { 0, 0, 3, 0, 0, 0 }, 1000));
        // Exponential smoothing of a constant 1 converges to 1.
        Assert.Equal(1, IIRFiltering.SmoothingFilter(Enumerable.Repeat(1.0, 2000).ToArray(), 1000, SmoothingType.Exponential).Last(), 6);

        var fir = FIRDesign.Window(30, new[] { 0.2 }, WindowType.Hamming, double.NaN, FIRBandType.Lowpass);
        var yf = FIRFiltering.FIRFilter(fir, x);
        // FFT filtering must equal direct convolution truncated to the input length.
        Near(yf, FIRFiltering.FFTFilter(fir, x), 1e-12);
        // The split at 77, chosen apart from the IIR split at 90, must also reproduce the
        // whole-signal output from the carried state.
        var (f1, zf) = FIRFiltering.FIRFilter(fir, x.Take(77).ToArray(), (double[])null);
        Near(yf, f1.Concat(FIRFiltering.FIRFilter(fir, x.Skip(77).ToArray(), zf).Item1).ToArray(), 1e-12);
        var quad = Enumerable.Range(0, 30).Select(i => 0.5 * i * i - 3 * i + 1.0).ToArray();
        // A cubic fit over 11 points reproduces a quadratic exactly, ends included.
        Near(quad, FIRFiltering.SgolayFilter(quad, 3, 11), 1e-9);
    }

    [Fact]
    public void MultirateChangesTheSampleRate()
    {
        // Factor 3 with offset 1 puts each input sample at position 1 of its group of three.
        Assert.Equal(new double[] { 0, 1, 0, 0, 2, 0, 0, 3, 0 }, Multirate.Upsample(new double[] { 1, 2, 3 }, 3, 1));
        // Factor 3 with offset 1 keeps x[1] and x[4], which are 2 and 5.
        Assert.Equal(new double[] { 2, 5 }, Multirate.Downsample(new double[] { 1, 2, 3, 4, 5, 6, 7 }, 3, 1));
        Assert.Equal((3, 2), Multirate.RationalFraction(1.5));
        var x = Sine(400, 0.01);
        // Resampling by 3/2 turns 100 samples into 150 and scales 0.01 cycles per sample to
        // 0.01·2/3; ten samples at each end are skipped.
        var up = Multirate.Resample(x.Take(100).ToArray(), 3, 2);
        Near(Sine(150, 0.01 * 2 / 3).Skip(10).Take(130).ToArray(), up.Skip(10).Take(130).ToArray(), 1e-3);
        // IIR decimation keeps x[3], x[7], ...; FIR decimation undoes the filter delay.
        Near(Sine(100, 0.04, 0.75).Skip(5).Take(90).ToArray(), Multirate.Decimate(x, 4).Skip(5).Take(90).ToArray(), 0.01);
        Near(Sine(100, 0.04).Skip(5).Take(90).ToArray(), Multirate.Decimate(x, 4, AntialiasingFilterType.FIR).Skip(5).Take(90).ToArray(), 0.01);
        // Interpolating by 4 turns 100 samples at 0.02 into 400 samples at 0.005.
        Near(Sine(400, 0.005).Skip(20).Take(340).ToArray(), Multirate.Interpolate(Sine(100, 0.02), 4).Skip(20).Take(340).ToArray(), 1e-3);
        // Factor 2 with one neighbour yields the linear-interpolation kernel [0.5, 1, 0.5].
        Assert.Equal(new[] { 0.5, 1, 0.5 }, Multirate.FIRInterpolation(2, 1));

        var resampler = new ArbitraryResampler(0.4, 60);
        var s = Sine(200, 0.05);
        // The value between samples at t = 100.37 must match the true sine within 2e-3.
        Assert.InRange(resampler.InterpolateX(100.37, s, 1.0) - Math.Sin(2 * Math.PI * 0.05 * 100.37), -2e-3, 2e-3);
    }

    [Fact]
    public void IntegrateDifferentiateAndExploreFilters()
    {
        // A null state starts fresh. The same state passed by ref carries the running sum into the
        // next call.
        double[] state = null;
        // Integrating 1 at fs 1000 rises 0.001 per sample, and the next call continues from
        // ramp[999].
        var ramp = SpecialFiltering.Integrate(Enumerable.Repeat(1.0, 1000).ToArray(), 1000, 0, BandwidthOption.WideBand, ref state);
        Assert.Equal(0.001, ramp[999] - ramp[998], 9);
        var next = SpecialFiltering.Integrate(new[] { 1.0 }, 1000, 0, BandwidthOption.WideBand, ref state);
        Assert.Equal(ramp[999] + 0.001, next[0], 9);
        state = null;
        // The ramp 2·i/1000 sampled at 1000 Hz has a slope of 2 per second.
        var slope = SpecialFiltering.Differentiate(Enumerable.Range(0, 100).Select(i => 2.0 * i / 1000).ToArray(), 1000, BandwidthOption.NarrowBand, ref state);
        Assert.Equal(2, slope[50], 9);

        var (b, a) = Butter4;
        // Five denominator coefficients give order 4.
        Assert.Equal(4, FilterExploration.FilterOrder(b, a));
        Assert.False(FilterExploration.IsFIR(a));
        Assert.True(FilterExploration.IsFIR(new double[] { 1 }));
        Assert.True(FilterExploration.IsStable(b, a));
        // The pole of 1 − 2z⁻¹ is at 2, outside the unit circle.
        Assert.False(FilterExploration.IsStable(new double[] { 1 }, new double[] { 1, -2 }));
        // The zero at −0.5 lies inside the unit circle, which makes it minimum phase; [1, 2] puts
        // its zero at −2, outside, which makes it maximum phase.
        Assert.True(FilterExploration.IsMinPhase(new double[] { 1, 0.5 }));
        Assert.True(FilterExploration.IsMaxPhase(new double[] { 1, 2 }));
        // Symmetric taps over a denominator of 1 give linear phase; the Butterworth IIR does not.
        Assert.True(FilterExploration.IsLinearPhase(new double[] { 1, 2, 1 }, new double[] { 1 }));
        Assert.False(FilterExploration.IsLinearPhase(b, a));
    }

    [Fact]
    public void ExpressFilterFiltersWithItsConfigurationAndSavesIt()
    {
        var filter = new ExpressFilter(new Container());
        filter.Configuration.Type = FilterType.IIR;
        // The IIR section is set by hand, so DoFilter must match IIRFiltering directly.
        filter.Configuration.IIR.b = Butter4.b;
        filter.Configuration.IIR.a = Butter4.a;
        Assert.Equal(IIRFiltering.IIRFilter(Butter4.b, Butter4.a, TwoTone), filter.DoFilter(TwoTone));

        string path = Path.GetTempFileName();
        filter.Configuration.SaveToFile(path);
        var loaded = FilterConfig.LoadFromFile(path);
        // The temp file is deleted before the asserts, so a failing assert leaves nothing behind.
        // The section that was never set must read back with the window type Hann.
        File.Delete(path);
        Assert.Equal(FilterType.IIR, loaded.Type);
        Assert.Equal(Butter4.a, loaded.IIR.a);
        Assert.Equal(WindowType.Hann, loaded.FIRWindow.WindowType);
    }

    [Fact]
    public void FirAnalysisReturnsTupleElementsUnderTheirNames()
    {
        var fir = new double[] { 1, 2, 3, 2, 1 };
        // The symmetric 5-tap filter has a constant 2-sample delay. With fs 2 and 8 points the
        // bins are 0.125 apart.
        var gd = FIRAnalysis.GroupDelay(fir, 2.0, 8);
        Assert.All(gd.groupDelay, d => Assert.Equal(2, d, 9));
        Assert.Equal(0.125, gd.frequencyPoints[1], 12);
        var zp = FIRAnalysis.ZeroPhaseResponse(fir, 2.0, 8);
        Assert.Equal(0.25, zp.w[2], 12);
        // The phase at w = 0.25 is −2π·0.25 = −π/2, the 2-sample delay.
        Assert.Equal(-Math.PI / 2, zp.p[2], 9);
    }

    [Fact]
    public void FirInterpolationDesignsItsOddLengthFilter()
    {
        // The 23 taps match 2·4·3 − 1. The centre tap at 11 is 1 and the tap 4 samples away is
        // about 0, so original samples pass unchanged.
        var h = Multirate.FIRInterpolation(4, 3, 1.0);
        Assert.Equal(23, h.Length);
        Assert.Equal(1, h[11], 2);
        Assert.Equal(0, h[7], 2);
    }

    [Fact]
    public void FftFilter2DTakesLengthsOffTheBlockSize()
    {
        var fir = FIRDesign.Window(30, new[] { 0.2 }, WindowType.Hamming, double.NaN, FIRBandType.Lowpass);
        // Appending one sample makes 201 rows; column 0 of the FFT result must equal direct FIR
        // filtering.
        var x = TwoTone.Concat(new[] { 1.0 }).ToArray();
        var y = FIRFiltering.FFTFilter(ToColumn(fir), ToColumn(x));
        Near(FIRFiltering.FIRFilter(fir, x), Enumerable.Range(0, x.Length).Select(i => y[i, 0]).ToArray(), 1e-12);
    }

    /// <summary>
    /// Builds an n×1 matrix with one row per sample, the layout used by the matrix overloads.
    /// </summary>
    static double[,] ToColumn(double[] v)
    {
        var m = new double[v.Length, 1];
        for (int i = 0; i < v.Length; i++) m[i, 0] = v[i];
        return m;
    }

    [Fact]
    public void ConstrainedLeastSquareUsesBandEdgesInRadians()
    {
        // Bands 0 to 0.4 and 0.4 to 1 have upper and lower bounds: 0.98 to 1.02 in the passband
        // and ±0.02 in the stopband.
        var b = FIRDesign.ConstrainedLeastSquare(30, new[] { 0, 0.4, 1.0 }, new double[] { 1, 0 }, new[] { 1.02, 0.02 }, new[] { 0.98, -0.02 });
        Assert.InRange(Gain(b, 0.1), 0.98, 1.02);
        Assert.True(Gain(b, 0.8) < 0.03);
    }

    [Fact]
    public void ConstrainedLeastSquareEndsWithNoActiveConstraint()
    {
        // Loose bounds that the plain least-squares filter already meets.
        var b = FIRDesign.ConstrainedLeastSquare(10, new[] { 0, 0.5, 1.0 }, new double[] { 1, 0 }, new[] { 1.1, 0.1 }, new[] { 0.9, -0.1 });
        Assert.InRange(Gain(b, 0), 0.9, 1.1);
        Assert.True(Gain(b, 0.8) < 0.1);
        // Bounds too tight for 9 taps drop every constraint and still give a symmetric filter.
        var tight = FIRDesign.ConstrainedLeastSquare(8, new[] { 0, 0.164, 0.302, 1.0 }, new double[] { 1, 0, 1 }, new[] { 1.069, 0.0017, 1.069 }, new[] { 0.931, -0.0017, 0.931 });
        // The tight-bound result must read the same reversed.
        Assert.Equal(tight, tight.Reverse().ToArray());
    }

    [Fact]
    public void IirFilterSumsEveryTapAndDividesByA0()
    {
        // A b of [1, 1] over an a of [1] sums both taps, so y[1] = 2e10 + 2e10 = 4e10 exactly.
        Assert.Equal(new[] { 2e10, 4e10 }, IIRFiltering.IIRFilter(new double[] { 1, 1 }, new double[] { 1 }, new[] { 2e10, 2e10 }));
        // Dividing by a0 = 2 gives y[n] = x[n] + 0.5·y[n−1], so the outputs are 1, 0.5, 0.25; the
        // matrix overload must agree.
        Assert.Equal(new[] { 1, 0.5, 0.25 }, IIRFiltering.IIRFilter(new double[] { 2 }, new double[] { 2, -1 }, new double[] { 1, 0, 0 }));
        var y = IIRFiltering.IIRFilter(new double[] { 2 }, new double[] { 2, -1 }, new double[,] { { 1 }, { 0 }, { 0 } });
        Assert.Equal(0.25, y[2, 0]);
    }

    [Fact]
    public void IsStableWithOneArgumentChecksTheDenominator()
    {
        // Denominator [1, −2] has its pole at 2 and is unstable; [1, −0.5] has its pole at 0.5 and
        // is stable.
        Assert.False(FilterExploration.IsStable(new double[] { 1, -2 }));
        Assert.True(FilterExploration.IsStable(new double[] { 1, -0.5 }));
    }

    [Fact]
    public void Sos2TfMultipliesTheSections()
    {
        // Multiplying the four-pole SOS sections must give back Butter4.
        var (b, a) = IIRDesign.sos2tf(IIRDesign.SOSDesign(4, new[] { 0.2 }));
        Near(Butter4.b, b, 1e-12);
        Near(Butter4.a, a, 1e-12);
    }

    [Fact]
    public void MultiBandOrderEstimatesKeepTheNarrowestTransition()
    {
        // Kaiser: (60 - 7.95) / 14.357 / 0.005 + 1 rounds up to 727 taps; Herrmann's formula gives 523.
        double[] edges = { 0.1, 0.11, 0.3, 0.4, 0.6, 0.7 }, gains = { 1, 0, 1, 0 }, ripples = { 0.01, 0.001, 0.01, 0.001 };
        Assert.Equal(726, FIRDesign.KaiseOrd(edges, gains, ripples).Item1);
        // The Parks–McClellan estimate is 523 for the same bands.
        Assert.Equal(523, FIRDesign.FIRPMOrd(edges, gains, ripples).Item1);
    }

    [Fact]
    public void ResponsesAndDelayAtGivenPointsUseTheirOwnFrequencies()
    {
        // Σ b[k]·e^(-jωk) at ω = 0.13π.
        var h = FIRAnalysis.FrequencyResponse(new[] { 1, 0.5, 0.25 }, new[] { 0.13 })[0];
        Assert.Equal(1.630, h.Real, 3);
        Assert.Equal(-0.381, h.Imaginary, 3);
        // 16 points need an FFT of n·l points: a 21-tap symmetric FIR delays by 10, and the bins are the half circle's.
        Assert.All(FIRAnalysis.GroupDelay(FIRDesign.Window(20, new[] { 0.3 }), 2.0, 16).groupDelay, d => Assert.Equal(10, d, 9));
        var skewed = new[] { 1, 0.5, 0.25 };
        // With fs 2, bin 2 of 4 points and bin 1 of 2 points are both at 0.5, so the delays must
        // match.
        Assert.Equal(FIRAnalysis.GroupDelay(skewed, 2.0, 4).groupDelay[2], FIRAnalysis.GroupDelay(skewed, 2.0, 2).groupDelay[1], 9);
        // Zero-phase response of [1, 1, 1] is 1 + 2cos(2πf/fs).
        Near(new[] { 2.618, 1, -0.902 }, IIRAnalysis.ZeroPhaseResponse(new double[] { 1, 1, 1 }, new double[] { 1 }, new double[] { 100, 250, 450 }, 1000), 1e-3);
        // An IIR filter's zero-phase response is |H| at each w, negative between the elliptic stopband zeros.
        var (bb, ab) = IIRDesign.Butter(3, new[] { 0.3 });
        // A third-order Butterworth filter gives 0.70711 at its 0.3 cutoff.
        Near(new[] { 0.99955, 0.70711, 0.050667 }, IIRAnalysis.ZeroPhaseResponse(bb, ab, new[] { 0.1, 0.3, 0.6 }), 1e-4);
        var (be, ae) = IIRDesign.Ellip(4, new[] { 0.3 }, 0.5, 40);
        Near(new[] { 0.98927, 0.94406, 0.047372, -0.0085395, 0.0030515, 0.0089135 }, IIRAnalysis.ZeroPhaseResponse(be, ae, new[] { 0.1, 0.3, 0.40625, 0.5, 0.75, 0.9 }), 1e-4);
        // A single point gives the same value as within the longer list, so each result depends
        // only on its own frequency.
        Near(new[] { 0.0030515 }, IIRAnalysis.ZeroPhaseResponse(be, ae, new[] { 0.75 }), 1e-4);
        // A highpass has no DC gain to take the sign from; its amplitude starts positive.
        var (bh, ah) = IIRDesign.Butter(3, new[] { 0.3 }, IIRBandType.Highpass);
        Near(new[] { 0.1, 0.3, 0.6 }.Select(f => Gain(bh, ah, f)).ToArray(), IIRAnalysis.ZeroPhaseResponse(bh, ah, new[] { 0.1, 0.3, 0.6 }), 1e-4);
    }

    [Fact]
    public void PastValuesAndChannelsFilterAsOneSignal()
    {
        // Order 4, so four past inputs and four past outputs set the initial state.
        var (b, a) = IIRDesign.Cheby1(4, new[] { 0.3 }, 1);
        var y = IIRFiltering.IIRFilter(b, a, TwoTone);
        // The past values, newest first.
        var z = IIRFiltering.IIRFilter_IC(b, a, y.Take(100).Reverse().Take(4).ToArray(), TwoTone.Take(100).Reverse().Take(4).ToArray());
        Near(y.Skip(100).ToArray(), IIRFiltering.IIRFilter(b, a, TwoTone.Skip(100).ToArray(), z).Item1, 1e-9);
        // Columns filter independently: [1, 1, 1] gives 1, 3, 6, 9. Enumerating a 2D array goes
        // row by row, so these values interleave with column 1's zeros.
        var columns = FIRFiltering.FIRFilter(new double[] { 1, 1, 1 }, new double[,] { { 1, 0 }, { 2, 0 }, { 3, 0 }, { 4, 0 } });
        Assert.Equal(new double[] { 1, 0, 3, 0, 6, 0, 9, 0 }, columns.Cast<double>());
    }

    [Fact]
    public void InterpolationFiltersStopAtNyquistAndFineResamplingKeepsTheInput()
    {
        // Interpolation filters for factors 4 and 2 with cutoff 0.5 must stay below 0.05 at
        // Nyquist.
        Assert.True(Gain(Multirate.FIRInterpolation(4, 2, 0.5), 1) < 0.05);
        Assert.True(Gain(Multirate.FIRInterpolation(2, 3, 0.5), 1) < 0.05);
        var resampler = new ArbitraryResampler(0.4, 60);
        var s = Sine(200, 0.05);
        // The times fall both on the input grid and between its samples.
        foreach (double t in new[] { 100.0, 100.5, 100.4, 100.8 })
            Assert.InRange(resampler.InterpolateX(t, s, 0.4) - Math.Sin(2 * Math.PI * 0.05 * t), -2e-3, 2e-3);
        // A single time point, and a buffer whose rows are not yet allocated.
        double[] one = null;
        // A null array passed by ref is filled with one value.
        resampler.InterpolateX(new[] { 100.37 }, s, ref one);
        Assert.InRange(one[0] - Math.Sin(2 * Math.PI * 0.05 * 100.37), -2e-3, 2e-3);
        var rows = new double[2][];
        resampler.InterpolateX(new[] { 100.37, 101.0 }, new[] { s, s }, ref rows);
        // Rows index signals and inner positions index times; row 1 is the same sine, so its value
        // at 100.37 must equal the single-point result exactly.
        Assert.Equal(one[0], rows[1][0]);
    }
}
