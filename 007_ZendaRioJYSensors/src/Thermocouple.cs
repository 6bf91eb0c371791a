/*
 * Converts thermocouple voltages to temperatures by dispatching on the thermocouple type to one of
 * eight per-type classes. The array and scalar overloads forward enableCJC and cjcValue unchanged.
 * They default to true and 25. Any type value outside the eight listed cases is handled as TypeB.
 */
using System;

namespace ZendaRio.JY.Sensors
{
    public class Thermocouple
    {
        /// <summary>
        /// The whole array is passed to the chosen class in one call, and its result is returned as
        /// is.
        /// </summary>
        public static double[] Convert(ThermocoupleType type, double[] voltValues, bool enableCJC = true, double cjcValue = 25)
        {
            switch (type)
            {
                case ThermocoupleType.TypeB:
                    return TC_TypeB.VoltToTemperature(voltValues, enableCJC, cjcValue);
                case ThermocoupleType.TypeE:
                    return TC_TypeE.VoltToTemperature(voltValues, enableCJC, cjcValue);
                case ThermocoupleType.TypeJ:
                    return TC_TypeJ.VoltToTemperature(voltValues, enableCJC, cjcValue);
                case ThermocoupleType.TypeK:
                    return TC_TypeK.VoltToTemperature(voltValues, enableCJC, cjcValue);
                case ThermocoupleType.TypeN:
                    return TC_TypeN.VoltToTemperature(voltValues, enableCJC, cjcValue);
                case ThermocoupleType.TypeR:
                    return TC_TypeR.VoltToTemperature(voltValues, enableCJC, cjcValue);
                case ThermocoupleType.TypeS:
                    return TC_TypeS.VoltToTemperature(voltValues, enableCJC, cjcValue);
                case ThermocoupleType.TypeT:
                    return TC_TypeT.VoltToTemperature(voltValues, enableCJC, cjcValue);
                // A value outside the listed members, such as (ThermocoupleType)99, is converted
                // as TypeB instead of throwing.
                default:
                    return TC_TypeB.VoltToTemperature(voltValues, enableCJC, cjcValue);
            }
        }

        /// <summary>
        /// Same dispatch as the array overload, but for a single reading.
        /// </summary>
        public static double Convert(ThermocoupleType type, double voltValue, bool enableCJC = true, double cjcValue = 25)
        {
            switch (type)
            {
                case ThermocoupleType.TypeB:
                    return TC_TypeB.VoltToTemperature(voltValue, enableCJC, cjcValue);
                case ThermocoupleType.TypeE:
                    return TC_TypeE.VoltToTemperature(voltValue, enableCJC, cjcValue);
                case ThermocoupleType.TypeJ:
                    return TC_TypeJ.VoltToTemperature(voltValue, enableCJC, cjcValue);
                case ThermocoupleType.TypeK:
                    return TC_TypeK.VoltToTemperature(voltValue, enableCJC, cjcValue);
                case ThermocoupleType.TypeN:
                    return TC_TypeN.VoltToTemperature(voltValue, enableCJC, cjcValue);
                case ThermocoupleType.TypeR:
                    return TC_TypeR.VoltToTemperature(voltValue, enableCJC, cjcValue);
                case ThermocoupleType.TypeS:
                    return TC_TypeS.VoltToTemperature(voltValue, enableCJC, cjcValue);
                case ThermocoupleType.TypeT:
                    return TC_TypeT.VoltToTemperature(voltValue, enableCJC, cjcValue);
                default:
                    return TC_TypeB.VoltToTemperature(voltValue, enableCJC, cjcValue);
            }
        }
    }

    /// <summary>
    /// Value type holding voltage and temperature bounds. A default instance has all four values at
    /// 0.
    /// </summary>
    public struct ThermocoupleParameter
    {
        public double Vmax { get; set; }

        public double Vmin { get; set; }

        public double Tmax { get; set; }

        public double Tmin { get; set; }
    }
}
