using System;
using System.Linq;
using ZendaRio.JY.DSP.Utility.Filter1D;

namespace Examples
{
    internal static class FilterExample
    {
        /// <summary>
        /// 006: a 4th-order Butterworth lowpass at 100 Hz (fs = 1 kHz) filters 20 Hz + 300 Hz; the
        /// high tone's attenuation is read from the spectrum of the output.
        /// </summary>
        public static void Run()
        {
            double fs = 1000;
            var (b, a) = IIRDesign.Butter(4, new[] { 100.0 }, IIRBandType.Lowpass, fs);
            var x = Enumerable.Range(0, 1000).Select(i => Math.Sin(2 * Math.PI * 20 * i / fs) + Math.Sin(2 * Math.PI * 300 * i / fs)).ToArray();
            var y = IIRFiltering.IIRFilter(b, a, x);
            // Amplitude of a tone over the last 500 samples (whole cycles of both tones).
            Func<double[], double, double> tone = (s, f) =>
            {
                double re = 0, im = 0;
                for (int i = 500; i < 1000; i++)
                {
                    re += s[i] * Math.Cos(2 * Math.PI * f * i / fs);
                    im += s[i] * Math.Sin(2 * Math.PI * f * i / fs);
                }
                return 2 * Math.Sqrt(re * re + im * im) / 500;
            };
            double high = 20 * Math.Log10(tone(y, 300) / tone(x, 300));
            double low = 20 * Math.Log10(tone(y, 20) / tone(x, 20));
            double designed = 20 * Math.Log10(IIRAnalysis.FrequencyResponse(b, a, new[] { 300.0 }, fs)[0].Magnitude);
            Console.WriteLine($"006 Filter1D: Butterworth 4th-order lowpass 100 Hz at fs 1 kHz on 20 Hz + 300 Hz: " +
                $"300 Hz tone attenuated {-high:F1} dB (design {-designed:F1} dB), 20 Hz tone {low:F2} dB");
        }
    }
}
