/*
 * Converts native property records into managed TEDSProperty objects. Each one copies its
 * metadata, decodes the unit text from Windows-1252 bytes cut at the first NUL, and trims the raw
 * data to the bytes its bit count needs. Its string value comes from one of three sources: a
 * Unicode decode, bit-unpacking for String16, or the native string. The string, double and int
 * forms are bundled into TEDSPropertyValue. That class returns a number only for the data types
 * where it applies and throws InvalidCastException otherwise. TEDSPropertyColltection exposes the
 * resulting array read-only, with lookup by position or by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ZendaRio.JY.Sensors.TEDS
{
    /// <summary>
    /// Holds all three forms of a value. _dataType decides which numeric accessor succeeds.
    /// </summary>
    public sealed class TEDSPropertyValue
    {
        private string _stringValue;
        private double _doubleValue;
        private int _intValue;
        private TEDSPropertyDataType _dataType;

        internal TEDSPropertyValue(string stringValue, double doubleValue, int intValue, TEDSPropertyDataType dataType)
        {
            _stringValue = stringValue;
            _doubleValue = doubleValue;
            _intValue = intValue;
            _dataType = dataType;
        }

        /// <summary>
        /// Works for every data type. This is the only accessor that never throws.
        /// </summary>
        public override string ToString()
        {
            return _stringValue;
        }

        public static explicit operator string(TEDSPropertyValue propertyValue)
        {
            return propertyValue.ToString();
        }

        public double ToDouble()
        {
            // For example, a Single property returns its double, while a UnInt property throws and
            // must be read with ToInt.
            if (_dataType == TEDSPropertyDataType.ConRelRes ||
                _dataType == TEDSPropertyDataType.ConRes ||
                _dataType == TEDSPropertyDataType.Single)
            {
                return _doubleValue;
            }
            else
            {
                throw new InvalidCastException(string.Format("Cannot convert property value of type {0} to double. Only TEDS property values of type ConRelRes/ConRes/Single can be returned as Double", Enum.GetName(typeof(TEDSPropertyDataType), _dataType)));
            }
        }

        public static explicit operator double(TEDSPropertyValue propertyValue)
        {
            return propertyValue.ToDouble();
        }

        public int ToInt()
        {
            // Date values are also returned through the int field, as stored by the native record.
            if (_dataType == TEDSPropertyDataType.Date ||
                _dataType == TEDSPropertyDataType.UnInt ||
                _dataType == TEDSPropertyDataType.Bit_Digit ||
                _dataType == TEDSPropertyDataType.BitBin ||
                _dataType == TEDSPropertyDataType.Enum)
            {
                return _intValue;
            }
            else
            {
                throw new InvalidCastException(string.Format("Cannot convert property value of type {0} to Int. Only TEDS property values of type Date/UnInt/Bit_Digit/BitBin/Enum can be returned as Int", Enum.GetName(typeof(TEDSPropertyDataType), _dataType)));
            }
        }

        public static explicit operator int(TEDSPropertyValue propertyValue)
        {
            return propertyValue.ToInt();
        }
    }

    public sealed class TEDSProperty
    {
        internal TEDSProperty(TEDSPropertyImport tedsPropertyImport)
        {
            this.Index = tedsPropertyImport.index;
            this.Name = tedsPropertyImport.Name;
            this.Description = tedsPropertyImport.Description;
            this.AccessLevel = (TEDSPropertyAccessLevel)tedsPropertyImport.AccessLevel;
            this.DataType = (TEDSPropertyDataType)tedsPropertyImport.DataType;
            // Decoding uses the fixed byte array, and then everything from the first NUL is
            // dropped. For example, bytes "mV" followed by zeros become "mV".
            this.PysicalUnit = Windows1252.GetString(tedsPropertyImport.PysicalUnit);
            int index = this.PysicalUnit.IndexOf('\0');
            this.PysicalUnit = (index >= 0) ? this.PysicalUnit.Substring(0, index) : this.PysicalUnit;
            // An empty import buffer gives an empty RawData array, and the bit count is still
            // copied as reported.
            if (tedsPropertyImport.RawData.Length != 0)
            {
                // Rounds the bit count up to whole bytes: 12 bits give 2 bytes, and 16 bits also
                // give 2. Only that prefix of the import buffer is copied, so the buffer must be
                // at least that long.
                this.RawData = new byte[(tedsPropertyImport.RawDataBitCount + 7) / 8];
                Buffer.BlockCopy(tedsPropertyImport.RawData, 0, this.RawData, 0, this.RawData.Length);
            }
            else
            {
                this.RawData = new byte[0];
            }
            this.RawDataBitCount = tedsPropertyImport.RawDataBitCount;
            string stringValue;
            if (this.DataType == TEDSPropertyDataType.Unicode)
            {
                // The bytes are decoded as UTF-16 little-endian, two bytes per character.
                stringValue = System.Text.Encoding.Unicode.GetString(this.RawData);
            }
            else if (this.DataType == TEDSPropertyDataType.String16)
            {
                // Holds a char count in BitCount bits, followed by 16 bits per char. For example,
                // BitCount 8 with count 3 takes the chars from bits 8 to 55.
                int bitOffset = 0;
                uint charCount = unchecked((uint)TEDSUtilities.PickBits(this.RawData, ref bitOffset, tedsPropertyImport.BitCount));
                char[] charValues = new char[charCount];
                for (int i = 0; i < charCount; i++)
                {
                    // The ref overload of PickBits advances bitOffset by 16 each time, so the loop
                    // walks the characters in order. The unchecked cast keeps the low 16 bits.
                    charValues[i] = unchecked((char)TEDSUtilities.PickBits(this.RawData, ref bitOffset, 16));
                }
                stringValue = new string(charValues);
            }
            else
            {
                // Every other data type uses the string the native library produced.
                stringValue = tedsPropertyImport.StringValue;
            }
            this._tedsPropertyValue = new TEDSPropertyValue(stringValue, tedsPropertyImport.DoubleValue, tedsPropertyImport.IntValue, this.DataType);
        }
        /// <summary>
        /// Shared code-page 1252 encoding used to decode the unit bytes of every property.
        /// </summary>
        private static readonly System.Text.Encoding Windows1252 = System.Text.Encoding.GetEncoding(1252);

        public UInt16 Index { get; private set; }

        public string Name { get; private set; }

        public string Description { get; private set; }

        public TEDSPropertyAccessLevel AccessLevel { get; private set; }

        public string PysicalUnit { get; private set; }

        internal byte[] RawData { get; private set; }

        internal int RawDataBitCount { get; private set; }

        public TEDSPropertyDataType DataType { get; private set; }

        private TEDSPropertyValue _tedsPropertyValue = null;

        public TEDSPropertyValue Value
        {
            get
            {
                return this._tedsPropertyValue;
            }
        }
    }

    /// <summary>
    /// Read-only wrapper over the property array. IsSynchronized is false and SyncRoot is the
    /// collection itself.
    /// </summary>
    public sealed class TEDSPropertyColltection : ICollection, IEnumerable<TEDSProperty>
    {
        #region Private Fields

        private TEDSProperty[] _propertiesArr;

        #endregion

        internal TEDSPropertyColltection(TEDSProperty[] propertiesArr)
        {
            _propertiesArr = propertiesArr;
        }

        public int Count
        {
            get
            {
                return _propertiesArr.Length;
            }
        }

        public bool IsSynchronized
        {
            get
            {
                return false;
            }
        }

        public object SyncRoot
        {
            get
            {
                return this;
            }
        }

        void ICollection.CopyTo(Array array, int index)
        {
            // Copies every element, starting at index in the target, so the target needs room for
            // Count elements from that point.
            Array.Copy(_propertiesArr, 0, array, index, _propertiesArr.Length);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IEnumerator<TEDSProperty> GetEnumerator()
        {
            // The cast lets the array supply a typed enumerator, which the non-generic
            // GetEnumerator also returns.
            return ((IEnumerable<TEDSProperty>)_propertiesArr).GetEnumerator();
        }

        public TEDSProperty this[int index]
        {
            get
            {
                // An index outside 0..Count-1 throws from the array access.
                return _propertiesArr[index];
            }
        }

        /// <summary>
        /// Gets property with specified name. The first match from specified starting index will be returned.
        /// If property is not found, a KeyNotFoundException will be thrown.
        /// </summary>
        /// <param name="name">Name of the property to get. This parameter is required.</param>
        /// <param name="startIndex">Index of the first property to use in searching. By default the start index is 0.</param>
        /// <returns>The first property found which match the name and start index criterias.</returns>
        public TEDSProperty this[string name, int startIndex = 0]
        {
            get
            {
                // Names are compared with ==, which is ordinal and case-sensitive. Duplicate names
                // can be reached through startIndex: with names A, B, A, the call this["A", 1]
                // returns the element at index 2. A startIndex at or past Count falls straight
                // through to the exception.
                for (int i = startIndex; i < _propertiesArr.Length; i++)
                {
                    if (_propertiesArr[i].Name == name)
                    {
                        return _propertiesArr[i];
                    }
                }
                throw new KeyNotFoundException(string.Format("TEDS property with specified parameters (Name={0}, StartIndex={1}) was not found in the current Template TEDS.", name, startIndex));

            }
        }
    }
}
