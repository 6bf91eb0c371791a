/*
 * Exercises three audio classes in turn. It Hann-windows a block of ones, applies A-weighting to a
 * flat power spectrum and prints the dB values of three bins, then loops a 1 kHz tone out and back
 * through a card. The tone's frequency is measured from interpolated zero crossings.
 */
using System;
using System.Linq;
using ManagedAudioLibrary;

namespace Examples
{
    internal static class AudioExample
    {
        public static void Run()
        {
            double[] block = Enumerable.Repeat(1.0, 8).ToArray(), windowed = new double[8];
            using (var hann = new HanningWindow())
                hann.Window(8, block, windowed);
            Console.WriteLine("001 audio: Hann-windowed block of ones: " + string.Join(" ", windowed.Select(v => v.ToString("F3"))));

            // A flat power spectrum of 200 bins at 40 kHz: bin i is at i * 100 Hz.
            double[] power = Enumerable.Repeat(1.0, 200).ToArray(), weighted = new double[200];
            using (var a = new AWeightingFilter())
                a.filter(200, 40000, power, weighted);
            // Every input bin is 1.0, so each weighted value is the weighting's power ratio, and
            // 10 * log10 turns it into dB.
            foreach (int bin in new[] { 1, 10, 100 })
                Console.WriteLine($"001 audio: A-weighting at {bin * 100} Hz: {10 * Math.Log10(weighted[bin]):F1} dB");

            using (var card = new P9527CardControl())
            {
                card.SetAiSampleRate(48000);
                card.WriteContinuousSingleToneOneChannel(0, 1000, 0.5);
                double[] data = new double[4800];
                card.ReadDataOneChannel(0, data, 4800);
                // Rising zero crossings, interpolated between samples, give the frequency.
                double[] rising = Enumerable.Range(1, 4799).Where(k => data[k - 1] < 0 && data[k] >= 0)
                    .Select(k => k - 1 + data[k - 1] / (data[k - 1] - data[k])).ToArray();
                // n crossings span n - 1 periods. For example, 100 crossings spread over 99 * 48
                // samples give 99 * 48000 / 4752 = 1000 Hz.
                double frequency = (rising.Length - 1) * 48000 / (rising.Last() - rising.First());
                Console.WriteLine($"001 audio: P9527 loopback of a 1 kHz, 0.5 V tone: {frequency:F1} Hz, peak {data.Max():F3} V");
                card.StopContinuousOutput();
            }
        }
    }
}
