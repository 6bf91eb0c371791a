// Stand-in for the acquisition card devices and their native driver behind P9527CardControl,
// P9529CardControl and U2405CardControl, which cannot be had here. It keeps each channel's
// settings and loops each analog output channel back to the analog input of the same number.
using System;
using System.Linq;

namespace ManagedAudioLibrary
{
    /// <summary>
    /// One card with its analog input and output channels. A card clock (seconds) advances by each
    /// read; what an output channel puts out from the clock value at which it was started is read back
    /// on the input of the same channel number at the input sample rate, clipped to the input range
    /// (± peak2peak / 2). An input with no output looped back reads zeros. Data of several channels
    /// is interleaved: sample k of the i-th channel named is at data[k * channels + i].
    /// </summary>
    internal sealed class CardDevice : IAiConfiguration, IAoConfiguration
    {
        private sealed class AiChannel { public double Range = 20; public bool Iepe, PseudoDifferential, AcCouple; }

        private sealed class AoChannel
        {
            public double Range = 20, Start;
            public bool PseudoDifferential, Continuous;
            /// <summary>The output at a time since Start; null while the output is idle.</summary>
            public Func<double, double> Signal;
        }

        private readonly AiChannel[] ai;
        private readonly AoChannel[] ao;
        private double aiSampleRate = 48000, aoUpdateRate = 48000, clock;

        public ushort CardNumber;

        public CardDevice(int aiChannels, int aoChannels)
        {
            ai = Enumerable.Range(0, aiChannels).Select(i => new AiChannel()).ToArray();
            ao = Enumerable.Range(0, aoChannels).Select(i => new AoChannel()).ToArray();
        }

        private static T Channel<T>(T[] channels, ushort ch)
        {
            if (ch >= channels.Length)
                throw new ArgumentOutOfRangeException(nameof(ch), ch, $"The card has {channels.Length} such channels.");
            return channels[ch];
        }

        private static ushort[] All<T>(T[] channels) { return Enumerable.Range(0, channels.Length).Select(i => (ushort)i).ToArray(); }

        #region IAiConfiguration
        public void SetAiRange(ushort ch, double peak2peak) { Channel(ai, ch).Range = peak2peak; }
        public double GetAiRange(ushort ch) { return Channel(ai, ch).Range; }
        public void SetAiIEPE(ushort ch, bool enable) { Channel(ai, ch).Iepe = enable; }
        public bool GetAiIEPE(ushort ch) { return Channel(ai, ch).Iepe; }
        public void SetAiPseudoDifferential(ushort ch, bool enable) { Channel(ai, ch).PseudoDifferential = enable; }
        public bool GetAiPseudoDifferential(ushort ch) { return Channel(ai, ch).PseudoDifferential; }
        public void SetAiAcCouple(ushort ch, bool enable) { Channel(ai, ch).AcCouple = enable; }
        public bool GetAiAcCouple(ushort ch) { return Channel(ai, ch).AcCouple; }
        public void SetAiSampleRate(double sampleRate) { aiSampleRate = sampleRate; }
        public double GetAiSampleRate() { return aiSampleRate; }
        public void ReadDataOneChannel(ushort ch, double[] data, uint lengthPerChannel) { Read(new[] { ch }, data, lengthPerChannel); }
        public void ReadDataDualChannel(ushort ch0, ushort ch1, double[] data, uint lengthPerChannel) { Read(new[] { ch0, ch1 }, data, lengthPerChannel); }
        public void ReadDataAllChannel(double[] data, uint lengthPerChannel) { Read(All(ai), data, lengthPerChannel); }

        private void Read(ushort[] chs, double[] data, uint lengthPerChannel)
        {
            foreach (ushort ch in chs)
                Channel(ai, ch);
            for (int i = 0; i < chs.Length; i++)
            {
                double half = ai[chs[i]].Range / 2;
                AoChannel source = chs[i] < ao.Length ? ao[chs[i]] : null;
                for (long k = 0; k < lengthPerChannel; k++)
                {
                    double v = source?.Signal == null ? 0 : source.Signal(clock + k / aiSampleRate - source.Start);
                    data[k * chs.Length + i] = Math.Max(-half, Math.Min(half, v));
                }
            }
            clock += lengthPerChannel / aiSampleRate;
        }
        #endregion

        #region IAoConfiguration
        public void SetAoRange(ushort ch, double peak2peak) { Channel(ao, ch).Range = peak2peak; }
        public double GetAoRange(ushort ch) { return Channel(ao, ch).Range; }
        public void SetAoPseudoDifferential(ushort ch, bool enable) { Channel(ao, ch).PseudoDifferential = enable; }
        public bool GetAoPseudoDifferential(ushort ch) { return Channel(ao, ch).PseudoDifferential; }
        public void SetAoUpdateRate(double sampleRate) { aoUpdateRate = sampleRate; }
        public double GetAoUpdateRate() { return aoUpdateRate; }
        public void WriteDataOneChannel(ushort ch, double[] data, uint lengthPerChannel) { Write(new[] { ch }, data, lengthPerChannel); }
        public void WriteDataDualChannel(ushort ch0, ushort ch1, double[] data, uint lengthPerChannel) { Write(new[] { ch0, ch1 }, data, lengthPerChannel); }
        public void WriteDataAllChannel(double[] data, uint lengthPerChannel) { Write(All(ao), data, lengthPerChannel); }
        public void WriteContinuousSingleToneOneChannel(ushort ch, double frequency, double amplitude) { Start(new[] { ch }, Tone(frequency, amplitude)); }
        public void WriteContinuousSingleToneDualChannel(ushort ch0, ushort ch1, double frequency, double amplitude) { Start(new[] { ch0, ch1 }, Tone(frequency, amplitude)); }
        public void WriteContinuousSingleToneAllChannel(double frequency, double amplitude) { Start(All(ao), Tone(frequency, amplitude)); }
        public void WriteContinuousDualToneOneChannel(ushort ch, double frequency1, double frequency2, double amplitude1, double ampRatioF1toF2) { Start(new[] { ch }, DualTone(frequency1, frequency2, amplitude1, ampRatioF1toF2)); }
        public void WriteContinuousDualToneDualChannel(ushort ch0, ushort ch1, double frequency1, double frequency2, double amplitude1, double ampRatioF1toF2) { Start(new[] { ch0, ch1 }, DualTone(frequency1, frequency2, amplitude1, ampRatioF1toF2)); }
        public void WriteContinuousDualToneAllChannel(double frequency1, double frequency2, double amplitude1, double ampRatioF1toF2) { Start(All(ao), DualTone(frequency1, frequency2, amplitude1, ampRatioF1toF2)); }
        public void WriteContinuousMultiToneOneChannel(ushort ch, MultiToneWaveform waveform) { Start(new[] { ch }, MultiTone(waveform)); }
        public void WriteContinuousMultiToneDualChannel(ushort ch0, ushort ch1, MultiToneWaveform waveform) { Start(new[] { ch0, ch1 }, MultiTone(waveform)); }
        public void WriteContinuousMultiToneAllChannel(MultiToneWaveform waveform) { Start(All(ao), MultiTone(waveform)); }

        /// <summary>Ends every continuous output; those channels go idle.</summary>
        public void StopContinuousOutput()
        {
            foreach (AoChannel channel in ao.Where(c => c.Continuous))
            {
                channel.Signal = null;
                channel.Continuous = false;
            }
        }

        private static Func<double, double> Tone(double frequency, double amplitude)
        {
            return t => amplitude * Math.Sin(2 * Math.PI * frequency * t);
        }

        /// <summary>Tone 2 has amplitude1 / ampRatioF1toF2.</summary>
        private static Func<double, double> DualTone(double frequency1, double frequency2, double amplitude1, double ampRatioF1toF2)
        {
            Func<double, double> tone1 = Tone(frequency1, amplitude1), tone2 = Tone(frequency2, amplitude1 / ampRatioF1toF2);
            return t => tone1(t) + tone2(t);
        }

        /// <summary>MultiToneWaveform holds no tones to sample, so the channel puts out zeros.</summary>
        private static Func<double, double> MultiTone(MultiToneWaveform waveform)
        {
            if (waveform == null)
                throw new ArgumentNullException(nameof(waveform));
            return t => 0;
        }

        /// <summary>Each channel plays its samples once at the update rate, holding each for one update period.</summary>
        private void Write(ushort[] chs, double[] data, uint lengthPerChannel)
        {
            foreach (ushort ch in chs)
                Channel(ao, ch);
            double rate = aoUpdateRate;
            for (int i = 0; i < chs.Length; i++)
            {
                double[] samples = new double[lengthPerChannel];
                for (long k = 0; k < lengthPerChannel; k++)
                    samples[k] = data[k * chs.Length + i];
                Start(new[] { chs[i] }, t =>
                {
                    long k = (long)Math.Floor(t * rate + 1e-9);
                    return k < samples.Length ? samples[k] : 0;
                }, false);
            }
        }

        private void Start(ushort[] chs, Func<double, double> signal, bool continuous = true)
        {
            foreach (ushort ch in chs)
                Channel(ao, ch);
            foreach (ushort ch in chs)
            {
                ao[ch].Signal = signal;
                ao[ch].Start = clock;
                ao[ch].Continuous = continuous;
            }
        }
        #endregion
    }
}
