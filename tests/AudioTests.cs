/*
 * Checks the audio library's windows, acoustic weighting filters and argument checks of the data
 * analyzers. It also checks the card controls: a continuous output tone is read back on the input
 * of the same channel, clipped to the input range, and stops when output ends. Channel numbers
 * beyond a card's count are refused, and Dispose may be called twice.
 */
using System;
using System.Linq;
using ManagedAudioLibrary;
using Xunit;

public class AudioTests
{
    [Fact]
    public void HannWindowOfConstantFollowsTheWindowShape()
    {
        double[] data = Enumerable.Repeat(2.0, 8).ToArray(), winData = new double[8];
        // For the periodic Hann 0.5·(1 − cos(2πk/8)) scaled by 2: k=0 gives 0, k=2 gives 1, k=4
        // gives 2, and the sum is 2·8·0.5 = 8.
        new HanningWindow().Window(8, data, winData);
        Assert.Equal(0.0, winData[0], 12);
        Assert.Equal(1.0, winData[2], 12);
        Assert.Equal(2.0, winData[4], 12);
        Assert.Equal(8.0, winData.Sum(), 12);
    }

    [Fact]
    public void WindowRejectsLengthBeyondEitherArray()
    {
        // Length 9 exceeds the 8-element input array here and the 8-element output array below.
        Assert.Throws<ArgumentOutOfRangeException>(() => new TukeyWindow().Window(9, new double[8], new double[9]));
        Assert.Throws<ArgumentOutOfRangeException>(() => new NoWindow().Window(9, new double[9], new double[8]));
    }

    /// <summary>Bins of 100 Hz (40 kHz / (2 * 200)); the weighting in dB at the given bins, to 0.1 dB.</summary>
    private static double[] WeightingDb(AcousticWeightingFilter filter, params int[] bins)
    {
        double[] power = Enumerable.Repeat(1.0, 200).ToArray(), weighted = new double[200];
        // A flat unit power spectrum makes each output bin the weighting's power gain, so 10·log10
        // gives dB. Bin 1 is 100 Hz, bin 10 is 1 kHz and bin 100 is 10 kHz.
        filter.filter(200, 40000, power, weighted);
        return bins.Select(b => Math.Round(10 * Math.Log10(weighted[b]), 1)).ToArray();
    }

    [Fact]
    public void AWeightingAt100HzAnd1kHz()
    {
        Assert.Equal(new[] { -19.1, 0.0, -2.5 }, WeightingDb(new AWeightingFilter(), 1, 10, 100));
    }

    [Fact]
    public void BAndCWeightingFollowTheirCurves()
    {
        Assert.Equal(new[] { -5.6, 0.0 }, WeightingDb(new BWeightingFilter(), 1, 10));
        Assert.Equal(new[] { -0.3, 0.0, -4.4 }, WeightingDb(new CWeightingFilter(), 1, 10, 100));
    }

    [Fact]
    public void AnalyzersCheckTheirArguments()
    {
        // Each analyzer must accept a length equal to the array length, throw
        // ArgumentNullException on null data and throw ArgumentOutOfRangeException when the length
        // exceeds the array.
        DataAnalyzer[] analyzers =
        {
            new SingleToneAnalyzer(), new DualToneAnalyzer(), new MultiToneAnalyzer(), new LogChirpAnalyzer(),
            new CrosstalkAnalyzer(), new MismatchAnalyzer(), new SteppedSineAnalyzer(), new SteppedLevelSineAnalyzer(),
            new SteppedSineCrosstalkAnalyzer(), new SteppedSineMismatchAnalyzer(),
        };
        foreach (DataAnalyzer analyzer in analyzers)
        {
            analyzer.Analyze(new double[4], 4);
            Assert.Throws<ArgumentNullException>(() => analyzer.Analyze(null, 0));
            Assert.Throws<ArgumentOutOfRangeException>(() => analyzer.Analyze(new double[4], 5));
        }
    }

    [Fact]
    public void P9527ContinuousToneIsReadBackOnItsInput()
    {
        var card = new P9527CardControl();
        card.SetAiSampleRate(48000);
        card.WriteContinuousSingleToneOneChannel(1, 1000, 0.8);
        double[] data = new double[4800], other = new double[4800];
        card.ReadDataOneChannel(1, data, 4800);
        card.ReadDataOneChannel(0, other, 4800);
        // Zero crossings rise from negative to non-negative; the fractional position k − 1 +
        // y0/(y0 − y1) places each one by linear interpolation.
        double[] rising = Enumerable.Range(1, 4799).Where(k => data[k - 1] < 0 && data[k] >= 0)
            .Select(k => k - 1 + data[k - 1] / (data[k - 1] - data[k])).ToArray();
        // N crossings span N − 1 periods: about 100 periods over 4800 samples at 48 kHz gives 1000
        // Hz.
        Assert.Equal(1000.0, (rising.Length - 1) * 48000 / (rising.Last() - rising.First()), 6);
        Assert.Equal(0.8, data.Max(), 3);
        // Channel 0 has no output driven, so its input reads zeros.
        Assert.All(other, v => Assert.Equal(0.0, v));

        // A 1.0 V peak-to-peak range clips the 0.8 amplitude tone to ±0.5.
        card.SetAiRange(1, 1.0);
        card.ReadDataOneChannel(1, data, 4800);
        Assert.Equal(0.5, data.Max(), 12);
        Assert.Equal(-0.5, data.Min(), 12);

        card.StopContinuousOutput();
        card.ReadDataOneChannel(1, data, 4800);
        Assert.All(data, v => Assert.Equal(0.0, v));
    }

    [Fact]
    public void P9529RejectsAChannelOutOfRange()
    {
        var card = new P9529CardControl();
        card.SetAiIEPE(7, true);
        Assert.True(card.GetAiIEPE(7));
        // This card has channels 0 to 7, so channel 8 is refused, for a read as well as a setting.
        Assert.Throws<ArgumentOutOfRangeException>(() => card.SetAiRange(8, 10));
        Assert.Throws<ArgumentOutOfRangeException>(() => card.ReadDataDualChannel(0, 8, new double[20], 10));
    }

    [Fact]
    public void DisposeTwiceIsSafe()
    {
        var window = new HanningWindow();
        window.Dispose();
        window.Dispose();
        // After the first Dispose the native pointer is zero, and the second call must not throw.
        Assert.Equal(IntPtr.Zero, window.GetNativePtr());
    }
}
