/*
 * Converts power values element by element to decibels as 10·log10(p); zero gives negative
 * infinity and negatives give NaN.
 */
using System;
using System.Linq;

namespace ZendaRio.JY.DSP.Utility.Spectrum
{
    /// <summary>
    /// 单位换算
    /// </summary>
    public static class Conversion
    {
        /// <summary>
        /// 功率转换为dB：10·log10(P)
        /// </summary>
        public static double[] PowerTodB(double[] power)
        {
            return power.Select(p => 10 * Math.Log10(p)).ToArray();
        }
    }
}
