/*
 * Runs three sound-and-vibration analyses on generated data and prints one line for each: a
 * harmonic analysis of a tone, a rainflow count of a load sequence, and an A-weighted sound level
 * fed in blocks. The acoustic analyzer is fully configured before the first Process call. The
 * result starts as null, so that first Process call must fill it through the ref argument, and
 * each later block updates it.
 */
using System;
using System.Linq;
using ZendaRio.JY.DSP.SoundVibration;
using ZendaRio.JY.DSP.SoundVibration.Acoustic;

namespace Examples
{
    internal static class DspExample
    {
        public static void Run()
        {
            // Tone analysis of a 1 kHz tone with a 1 % second harmonic, sampled at 48 kHz.
            double fs = 48000;
            // 4800 samples at 48 kHz span 0.1 s, which is exactly 100 cycles of 1 kHz and 200 of 2
            // kHz. A harmonic at 0.01 of the carrier sits near -40 dB THD.
            double[] x = Enumerable.Range(0, 4800).Select(i => Math.Sin(2 * Math.PI * 1000 * i / fs) + 0.01 * Math.Sin(2 * Math.PI * 2000 * i / fs)).ToArray();
            var tone = HarmonicAnalyzer.ToneAnalysis(x, 1 / fs, 5);
            Console.WriteLine($"005 DSP: tone THD {tone.THD:F1} dB, SINAD {tone.SINAD:F1} dB, ENOB {tone.ENOB:F1} bits");

            // Rainflow count of a load history.
            var rainflow = RainflowCounter.Analysis(new double[] { -2, 1, -3, 5, -1, 3, -4, 4, -2 });
            // Cycles with Count 1 are full cycles and those with Count 0.5 are half cycles; for
            // this sequence the tests expect one full and six half.
            Console.WriteLine($"005 DSP: rainflow {rainflow.Cycles.Count(c => c.Count == 1)} full and {rainflow.Cycles.Count(c => c.Count == 0.5)} half cycles, " +
                              "largest range " + rainflow.Cycles.Max(c => c.Range));

            // A-weighted level of a 1 kHz, 94 dB SPL tone from a 50 mV/Pa microphone, 1 s in 0.1 s blocks.
            var analyzer = new AcousticAnalyzer(1, fs);
            analyzer.SetFrequencyWeighting(FrequencyWeightingType.A);
            // 0.05·√2 V peak is 50 mV RMS, which at 50 mV/Pa is 1 Pa RMS, or about 94 dB SPL re 20
            // µPa.
            analyzer.SetChannelSensitivities(new[] { 50.0 });
            analyzer.SetTimeWeightings(TimeWeightingType.Fast);
            analyzer.EnableOverallLevels();
            int n = analyzer.GetElementaryProcessLength(0.1);
            OctaveAnalysisResult level = null;
            // Sample indices run from b·n, so consecutive blocks join without a phase jump; ten
            // blocks give about 1 s for the Fast weighting to settle.
            for (int b = 0; b < 10; b++)
                analyzer.Process(Enumerable.Range(b * n, n).Select(i => 0.05 * Math.Sqrt(2) * Math.Sin(2 * Math.PI * 1000 * i / fs)).ToArray(), ref level);
            // This relies on 1000.0 being an exact entry of the nominal list, since IndexOf
            // returns -1 otherwise.
            int band = Array.IndexOf(analyzer.GetNthOctaveNominalCenterFrequencies(), 1000.0);
            Console.WriteLine($"005 DSP: 94 dB SPL tone reads {level.OverallLevel:F1} dB(A) overall, {level.OctaveLevels[band]:F1} dB in the 1 kHz third-octave band");
        }
    }
}
