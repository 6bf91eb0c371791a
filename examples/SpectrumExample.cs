using System;
using System.Linq;
using ZendaRio.JY.DSP.Utility.Spectrum;

namespace Examples
{
    internal static class SpectrumExample
    {
        public static void Run()
        {
            // 1 V 50 Hz sine with a 0.01 V third harmonic (THD -40 dB), 1 s at 1 kHz.
            double fs = 1000;
            var x = Enumerable.Range(0, 1000).Select(i => Math.Sin(2 * Math.PI * 50 * i / fs) + 0.01 * Math.Sin(2 * Math.PI * 150 * i / fs)).ToArray();
            Console.WriteLine($"002 Spectrum: THD {Distortion.THD(x, fs).THD:F2} dB, SINAD {Distortion.SINAD(x, fs).SINAD:F2} dB, " +
                $"band power 40-60 Hz {SpectralFeature.BandPower(x, fs, new double[] { 40, 60 }):F4} V^2");
        }
    }
}
