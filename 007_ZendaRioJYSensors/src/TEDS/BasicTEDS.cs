/*
 * Exposes the basic TEDS identification fields copied from a native import record as read-only
 * values. It also resolves the manufacturer ID to a name through the Manufacture enum, and returns
 * a fixed fallback text when the ID is not a defined member.
 */
using System;
using System.Reflection;

namespace ZendaRio.JY.Sensors.TEDS
{
    public sealed class BasicTEDS
    {
        internal BasicTEDS(BasicTEDSImport basicTEDSImport)
        {
            this.ManufactureID = basicTEDSImport.ManufactureID;
            this.ModelNumber = basicTEDSImport.ModelNumber;
            // The import record holds the version letter as a number, so it is cast to char here.
            this.VersionLetter = (char)basicTEDSImport.VersionLetter;
            this.VersionNumber = basicTEDSImport.VersionNumber;
            this.SerialNumber = basicTEDSImport.SerialNumber;
        }

        public ushort ManufactureID { get; private set; }
        public ushort ModelNumber { get; private set; }
        public char VersionLetter { get; private set; }
        public ushort VersionNumber { get; private set; }
        public uint SerialNumber { get; private set; }

        public string ManufactureName
        {
            get
            {
                // The ushort ID is widened to int before the IsDefined check. For example, an ID
                // with no matching enum member skips GetName and yields the fallback text.
                if (Enum.IsDefined(typeof(Manufacture), (int)this.ManufactureID))
                {
                    return Enum.GetName(typeof(Manufacture), this.ManufactureID);
                }
                else
                {
                    return "Unknown Manufature";
                }
            }
        }
    }
}
