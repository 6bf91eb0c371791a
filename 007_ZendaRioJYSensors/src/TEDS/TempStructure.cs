/*
 * Sequential structs with 4-byte packing that mirror native memory layouts for marshaling TEDS
 * data: basic identity fields, template descriptors, and property records whose strings and byte
 * arrays are stored inline at fixed sizes.
 */
using System;
using System.Runtime.InteropServices;

namespace ZendaRio.JY.Sensors.TEDS
{
    /// <summary>
    /// Pack = 4 caps alignment at 4 bytes, so the offsets are 0, 2, 4, 6 and 8: VersionNumber moves
    /// to 6 after the one-byte VersionLetter, and the struct is 12 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct BasicTEDSImport
    {
        public UInt16 ManufactureID;
        public UInt16 ModelNumber;
        public byte VersionLetter;
        public UInt16 VersionNumber;
        public UInt32 SerialNumber;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct TemplateTEDSInfoImport
    {
        public UInt16 index;
        public UInt16 manufactureID;
        public UInt16 templateID;
        /// <summary>
        /// Stored inline as a fixed 128-character buffer that includes the terminating null, so
        /// longer names are cut off.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string Name;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct TEDSPropertyImport
    {
        public UInt16 index;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string Name;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string Description;
        public Int32 AccessLevel;
        public Int32 BitCount;
        /// <summary>
        /// Marshaled as exactly 16 inline bytes rather than as a pointer.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] PysicalUnit;
        public Int32 DataType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        public byte[] RawData;
        public Int32 RawDataBitCount;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string StringValue;
        public double DoubleValue;
        public Int32 IntValue;
    }
}
