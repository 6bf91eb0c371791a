using System;
using ZendaRio.JY.Sensors;
using ZendaRio.JY.Sensors.TEDS;

namespace Examples
{
    internal static class SensorsExample
    {
        public static void Run()
        {
            // A type K thermocouple reads 3.096 mV with its cold junction at 25 degC.
            double celsius = Thermocouple.Convert(ThermocoupleType.TypeK, 0.003096, true, 25);
            Console.WriteLine("007 Sensors: type K 3.096 mV, junction 25 degC -> {0:F2} degC", celsius);

            // A Basic TEDS page as read from a sensor EEPROM: checksum byte, 64 bits of Basic TEDS, end selector.
            byte[] raw = { 0x2C, 0x11, 0x40, 0xF4, 0x61, 0x08, 0x40, 0xE2, 0x01, 0x03 };
            BasicTEDS basic = new TEDS(raw).BasicTEDS;
            Console.WriteLine("007 Sensors: Basic TEDS {0} (MID {1}), model {2}, version {3}{4}, serial {5}",
                basic.ManufactureName, basic.ManufactureID, basic.ModelNumber, basic.VersionLetter, basic.VersionNumber, basic.SerialNumber);
        }
    }
}
