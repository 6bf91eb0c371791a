using System.Runtime.CompilerServices;
using ZendaRio.JY.Sensors.TEDS;
using ZendaRio.JY.Sensors.TEDS.CalibrationTEDS;

namespace ZendaRio.JY.Sensors
{
    /// <summary>
    /// Supported thermocouple types.
    /// </summary>
    public enum ThermocoupleType
    {
        /// <summary>
        /// B type.
        /// </summary>
        TypeB,
        /// <summary>
        /// E type.
        /// </summary>
        TypeE,
        /// <summary>
        /// J type.
        /// </summary>
        TypeJ,
        /// <summary>
        /// K type.
        /// </summary>
        TypeK,
        /// <summary>
        /// N type.
        /// </summary>
        TypeN,
        /// <summary>
        /// R type.
        /// </summary>
        TypeR,
        /// <summary>
        /// S type.
        /// </summary>
        TypeS,
        /// <summary>
        /// T type.
        /// </summary>
        TypeT
    }

    /// <summary>
    /// Supported RTD type.
    /// </summary>
    public enum RTDType
    {
        /// <summary>
        /// PT100 type.
        /// </summary>
        PT100,
        /// <summary>
        /// PT1000 type.
        /// </summary>
        PT1000
    }

}
