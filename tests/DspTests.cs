using System;
using System.Linq;
using System.Numerics;
using Xunit;
using ZendaRio.JY.DSP;
using ZendaRio.JY.DSP.SoundVibration;
using ZendaRio.JY.DSP.SoundVibration.Acoustic;
using ZendaRio.JY.DSP.SoundVibration.OrderTracking;
using ZendaRio.JY.DSP.TimeSeriesAnalysis;

public class DspTests
{
    static double[] Sine(int n, double fs, double f, double amp, double phase = 0) =>
        Enumerable.Range(0, n).Select(i => amp * Math.Sin(2 * Math.PI * f * i / fs + phase)).ToArray();

    static double Rms(double[] x) => Math.Sqrt(x.Average(v => v * v));

    [Fact]
    public void SoundLevels_94dBTone_Reads94dBA_OverallAndIn1kHzBand()
    {
        var analyzer = new AcousticAnalyzer(1, 48000);
        analyzer.SetFrequencyWeighting(FrequencyWeightingType.A);
        analyzer.SetChannelSensitivities(new[] { 50.0 });          // 50 mV/Pa
        analyzer.SetTimeWeightings(TimeWeightingType.Fast);
        analyzer.EnableOverallLevels(true, true, true);
        int n = analyzer.GetElementaryProcessLength(0.1);
        // 94 dB SPL = 1 Pa RMS = 50 mV RMS at the microphone output.
        double[] tone = Sine(n * 12, 48000, 1000, 0.05 * Math.Sqrt(2));
        OctaveAnalysisResult result = null;
        for (int b = 0; b < 12; b++)
            analyzer.Process(tone.Skip(b * n).Take(n).ToArray(), ref result);
        int band = Array.IndexOf(analyzer.GetNthOctaveNominalCenterFrequencies(), 1000.0);
        Assert.Equal(94, result.OverallLevel, 0.2);
        Assert.Equal(94, result.OverallLevelImpulsive, 0.3);
        Assert.Equal(94, result.OverallUnweightedLevel, 0.2);
        Assert.Equal(94, result.OctaveLevels[band], 0.3);
        Assert.True(result.OctaveLevels[band - 3] < 60 && result.OctaveLevels[band + 3] < 60);
        // After 1 s of silence FAST has fallen 10·log10(e^8) = 34.7 dB, IMPULSE only 10·log10(e^(2/3)) = 2.9 dB.
        for (int b = 0; b < 10; b++)
            analyzer.Process(new double[n], ref result);
        Assert.Equal(94 - 34.7 * 10 * n / 48000.0, result.OverallLevel, 0.3);
        Assert.Equal(94 - 2.9 * 10 * n / 48000.0, result.OverallLevelImpulsive, 0.3);
        Assert.Equal(new[] { 31.5, 63, 125, 250, 500, 1000, 2000, 4000, 8000, 16000 },
                     new AcousticAnalyzer(1, 48000, OctaveType.Octave).GetNthOctaveNominalCenterFrequencies());
    }

    [Fact]
    public void FrequencyWeighting_BodeAndProcess_MatchIec61672()
    {
        var filter = new FrequencyWeightingFilter(48000);
        double Mag(double[] mag, double[] f, double at)
        {
            int k = Array.FindIndex(f, v => v >= at);
            return mag[k - 1] + (mag[k] - mag[k - 1]) * (at - f[k - 1]) / (f[k] - f[k - 1]);
        }
        Assert.Equal(0, Mag(filter.AWeightingBodeMag, filter.AWeightingBodeFreq, 1000), 0.1);
        Assert.Equal(-19.1, Mag(filter.AWeightingBodeMag, filter.AWeightingBodeFreq, 100), 0.3);
        Assert.Equal(-5.6, Mag(filter.BWeightingBodeMag, filter.BWeightingBodeFreq, 100), 0.3);
        Assert.Equal(-0.3, Mag(filter.CWeightingBodeMag, filter.CWeightingBodeFreq, 100), 0.3);

        // The very first block already reads its level: the start state follows the first sample.
        filter.Config(1, FrequencyWeightingType.A);
        var output = new double[1][] { new double[4800] };
        filter.Process(new[] { Sine(4800, 48000, 1000, 1e-3) }, ref output);
        Assert.Equal(Math.Sqrt(0.5) * 1e-3, Rms(output[0]), 1e-5);
    }

    [Fact]
    public void ToneAnalysis_ToneWithSecondHarmonic_GivesThdSinadEnob()
    {
        var rnd = new Random(1);
        double[] x = Sine(4800, 48000, 1000, 1).Zip(Sine(4800, 48000, 2000, 0.01), (a, b) => a + b + 1e-4 * (rnd.NextDouble() - 0.5)).ToArray();
        var tone = HarmonicAnalyzer.ToneAnalysis(x, 1 / 48000.0, 5);
        Assert.Equal(-40, tone.THD, 0.5);
        Assert.True(tone.SINAD > 39 && tone.SINAD < 40.5);
        Assert.Equal((tone.SINAD - 1.76) / 6.02, tone.ENOB, 6);
        // THD+N is in dB like the rest: the noise and distortion below the carrier.
        Assert.Equal(-tone.SINAD, tone.THDplusN, 6);
        // Uniform noise of width 1e-4 has variance 1e-8/12: SNR = 10·log10(0.5 / σ²), and the
        // carrier stands 10·log10(N/2) dB higher above the noise in one spectral line.
        Assert.Equal(87.8, tone.SNR, 0.5);
        Assert.Equal(87.8 + 10 * Math.Log10(2400), tone.NoiseFloor, 0.5);

        double[] levels = new double[6];
        HarmonicAnalyzer.ToneAnalysis(x, 1 / 48000.0, out double f0, out double thd, ref levels, 5);
        Assert.Equal(1000, f0, 0.5);
        Assert.Equal(tone.THD, thd, 6);
        Assert.Equal(1, levels[1], 0.01);
        Assert.Equal(0.01, levels[2], 0.001);
    }

    [Fact]
    public void Rainflow_AstmSequence_CountsOneFullAndSixHalfCycles()
    {
        var r = RainflowCounter.Analysis(new double[] { -2, 1, -3, 5, -1, 3, -4, 4, -2 }, 2.0, 4);
        var full = r.Cycles.Single(c => c.Count == 1);
        Assert.Equal(4, full.Range);
        Assert.Equal(1, full.Mean);
        Assert.Equal(2.0, full.StartTime);        // sample 4 at 2 samples/s
        Assert.Equal(6, r.Cycles.Count(c => c.Count == 0.5));
        Assert.Equal(4, r.RainflowMatrix.Cast<double>().Sum());
        Assert.Equal(9, r.RangeBins[4]);
    }

    [Fact]
    public void Rainflow_FlatPeakAndValley_AreTurningPoints()
    {
        // ASTM E1049 on the turning points 0, 5, -5, 0: half cycles of range 5, 10 and 5.
        var r = RainflowCounter.Analysis(new double[] { 0, 5, 5, -5, -5, 0 });
        Assert.Equal(new[] { (0.5, 5.0), (0.5, 10.0), (0.5, 5.0) }, r.Cycles.Select(c => (c.Count, c.Range)));
    }

    [Fact]
    public void Tachometers_TenRevolutionsPerSecond_Give600Rpm()
    {
        var analog = new AnalogTachometerAnalyzer(Sine(10000, 1000, 10, 1), 1000);
        analog.Analyze(1);
        Assert.All(analog.TachoSpeedRPM, v => Assert.Equal(600, v, 1e-6));

        // Edges 0.1 s apart that do not start at t = 0 keep every edge.
        var digital = new DigitalTachometerAnalyzer(Enumerable.Range(0, 20).Select(i => 0.25 + 0.1 * i).ToArray());
        digital.Analyze(1);
        Assert.Equal(20, digital.TachoSpeedTime.Length);
        Assert.All(digital.TachoSpeedRPM, v => Assert.Equal(600, v, 1e-6));

        // A spurious edge between two real ones is skipped; decimation by 2 at 2 pulses/rev halves the pulses.
        var edges = Enumerable.Range(0, 20).Select(i => 0.25 + 0.05 * i).ToList();
        edges.Insert(7, edges[6] + 0.01);
        digital = new DigitalTachometerAnalyzer(edges.ToArray(), 2);
        digital.Analyze(1, 2);
        Assert.Equal(10, digital.TachoSpeedTime.Length);
        Assert.All(digital.TachoSpeedRPM, v => Assert.Equal(600, v, 1e-6));
    }

    [Fact]
    public void Bispectrum_QuadraticPhaseCoupling_ShowsInBicoherenceAndAverage()
    {
        // Tones at bins 10 and 25 and their sum at bin 35; the sum's phase follows the two (coupled)
        // in the first signal and is random in the second.
        var rnd = new Random(2);
        var coupled = new BicoherenceTask(WindowType.Hanning);
        var uncoupled = new BicoherenceTask(WindowType.Hanning);
        var average = new AveragedBispectrumTask(WindowType.Hanning);
        double[,] bic = null, bicU = null, avg = null;
        for (int frame = 0; frame < 32; frame++)
        {
            double p1 = 6.28 * rnd.NextDouble(), p2 = 6.28 * rnd.NextDouble(), p3 = 6.28 * rnd.NextDouble();
            double[] Frame(double p) => Enumerable.Range(0, 128).Select(i => Math.Cos(2 * Math.PI * 10 * i / 128 + p1)
                + Math.Cos(2 * Math.PI * 25 * i / 128 + p2) + Math.Cos(2 * Math.PI * 35 * i / 128 + p) + 0.1 * (rnd.NextDouble() - 0.5)).ToArray();
            coupled.GetBicoherence(Frame(p1 + p2), false, ref bic);
            uncoupled.GetBicoherence(Frame(p3), false, ref bicU);
            average.GetAveragedBispectrum(Frame(p1 + p2), false, ref avg);
        }
        Assert.Equal(65, bic.GetLength(0));
        Assert.True(bic[10, 25] > 0.95);
        Assert.True(bicU[10, 25] < 0.5);
        // |B| = |X(10)·X(25)·X(35)| with unit-gain Hanning spectra of unit cosines: (128/2)^3.
        Assert.Equal(Math.Pow(64, 3), avg[10, 25], Math.Pow(64, 3) * 0.05);
        Assert.Equal(1000.0 / 128 * 10, average.GetFrequencyBins(1000)[10], 9);

        // A single frame with the sum tone in phase: |B(10, 25)| = 64^3 as well, in dB 10·log10.
        double[,] single = null;
        double[] f = Enumerable.Range(0, 128).Select(i => Math.Cos(2 * Math.PI * 10 * i / 128) + Math.Cos(2 * Math.PI * 25 * i / 128) + Math.Cos(2 * Math.PI * 35 * i / 128)).ToArray();
        Bispecrtum.GetBispectrum(f, WindowType.Rectangle, true, ref single);
        Assert.Equal(10 * Math.Log10(Math.Pow(64, 3)), single[10, 25], 6);
    }

    [Fact]
    public void Cepstrum_EchoAndRoundTrip()
    {
        var rnd = new Random(3);
        double[] s = Enumerable.Range(0, 512).Select(_ => rnd.NextDouble() - 0.5).ToArray();
        double[] echo = s.Select((v, i) => v + (i >= 50 ? 0.5 * s[i - 50] : 0)).ToArray();
        double[] cep = null;
        Cepstrum.RealCepstrum(echo, WindowType.Rectangle, ref cep);
        int peak = Enumerable.Range(20, 200).OrderByDescending(i => cep[i]).First();
        Assert.Equal(50, peak);

        foreach (int n in new[] { 256, 255 })
        {
            double[] x = s.Take(n).ToArray(), c = null, back = null;
            Cepstrum.ForwardCepstrumTransform(x, ref c, out double dc, out double nyq);
            Cepstrum.InverseCepstrumTransform(c, dc, nyq, ref back);
            Assert.All(x.Zip(back, (a, b) => a - b), d => Assert.True(Math.Abs(d) < 1e-9));
        }

        // dB output of a cepstrogram is finite for negative cepstrum values too.
        double[,] gram = null;
        Cepstrum.ShortTimeCepstrumTransform(echo, 1000, 128, 64, ref gram, out double dt, out double dq);
        Assert.Equal(7, gram.GetLength(0));
        Assert.DoesNotContain(gram.Cast<double>(), double.IsNaN);
        Assert.Equal(0.064, dt, 9);
    }

    [Fact]
    public void OrderTracking_RunUp_ExtractsOrderAmplitudesAndMapsSpectrogram()
    {
        // Shaft runs up from 10 to 20 rev/s over 10 s: angle 10t + t²/2 revolutions, one tacho pulse per revolution.
        double fs = 5000;
        double[] x = Enumerable.Range(0, 50000).Select(i => i / fs).Select(t => 10 * t + t * t / 2)
            .Select(rev => Math.Sin(2 * Math.PI * 2 * rev) + 0.5 * Math.Sin(2 * Math.PI * 5 * rev)).ToArray();
        double[] tachoTimes = Enumerable.Range(0, 150).Select(n => Math.Sqrt(100 + 2.0 * n) - 10).ToArray();
        var tracking = new ResampledOrderTracking(x, fs);
        tracking.Analysis(tachoTimes, tachoTimes.Select(t => 60 * (10 + t)).ToArray(), 1, 10);

        double[][] amplitudes = null, phases = null;
        tracking.ExtractOrders(new[] { 2.0, 5.0 }, ref amplitudes, ref phases);
        Assert.All(amplitudes[0], a => Assert.Equal(Math.Sqrt(0.5), a, 0.005));        // RMS of order 2
        Assert.All(amplitudes[1], a => Assert.Equal(Math.Sqrt(0.5) / 2, a, 0.005));
        // The highest order held is the last kept bin, 399 / 32; one bin more is refused, not read past the end.
        tracking.ExtractOrders(new[] { 399 / 32.0 }, ref amplitudes, ref phases);
        Assert.True(amplitudes[0][0] < 1e-3);
        Assert.Throws<Exception>(() => tracking.ExtractOrders(new[] { 400 / 32.0 }, ref amplitudes, ref phases));
        // The first frame covers revolutions 1 … 33 and is stamped at its centre, revolution 17.
        Assert.Equal(60 * Math.Sqrt(134), tracking.orderSpectruogramRPMs[0], 0.5);

        // Every row of the time and RPM maps holds a frame: order 2 (bin 64) reads its RMS level.
        foreach (var axis in new[] { OrderSpectrogramType.Time, OrderSpectrogramType.RPM })
        {
            double[,] map = tracking.GetOrderSpectrogramAmplitude(axis, 20, out double y0, out double dy, out double dOrder, false);
            Assert.Equal(1 / 32.0, dOrder);
            // Rows start at the first frame, revolution 17: t = √134 − 10 s, 60·√134 RPM.
            Assert.Equal(axis == OrderSpectrogramType.Time ? Math.Sqrt(134) - 10 : 60 * Math.Sqrt(134), y0, 1e-6);
            Assert.All(Enumerable.Range(0, 20), row => Assert.Equal(Math.Sqrt(0.5), map[row, 64], 0.005));
        }
    }
}
