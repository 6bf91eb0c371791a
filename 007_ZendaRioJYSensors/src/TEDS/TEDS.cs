/*
 * Wraps a native TEDS parser behind a managed object. The constructor hands the raw bytes to the
 * native library, which returns a handle that every later native call uses, so parsing must
 * succeed first. It then reads the basic TEDS, the header of each template, the properties of each
 * template by index and the user data, and builds managed objects from them. Each native call
 * stores its status in _result; on failure the library's error text is fetched into a shared
 * buffer and an Exception built by JYError is thrown. The finalizer releases the handle.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using ZendaRio.JY.Sensors.TEDS.Common;

namespace ZendaRio.JY.Sensors.TEDS
{
    /// <summary>
    /// Contains all enabled TEDS data.
    /// </summary>
    public class TEDS
    {
        #region Private field

        /// <summary>
        /// Native parser handle; stays IntPtr.Zero until the parse call sets it and is released
        /// only by the finalizer.
        /// </summary>
        IntPtr _handle = IntPtr.Zero;
        /// <summary>
        /// Shared 256-byte buffer that each failure path fills with native error text; it is
        /// decoded as ASCII with its padding, which JYError trims at the first NUL.
        /// </summary>
        byte[] _errorMessageChar = new byte[256];
        /// <summary>
        /// Status of the latest native call, compared against JYError.Success after each one.
        /// </summary>
        int _result;
        TEDSVersion _tedsVersion;        

        #endregion

        #region Public methods

        public TEDS(
            byte[] tedsData,
            TEDSVersion version = TEDSVersion.v1p0,
            bool checksumIncluded = true,
            string templateFileDirectory = @"C:\SeeSharp\ZALBERIO\ZendaRio\TEDSTemplates")
        {
            // The checksum flag crosses to the native side as 1 or 0, and the directory string is
            // passed through unchanged.
            _result = TEDSImport.TEDS_ParseTEDSData(tedsData, tedsData.Length, out _handle, checksumIncluded ? 1 : 0, templateFileDirectory);

            if (_result != JYError.Success)
            {
                TEDSImport.TEDS_GetErrorMessage(_handle, _errorMessageChar, _errorMessageChar.Length);
                string tmp = Encoding.ASCII.GetString(_errorMessageChar);
                throw new Exception(JYError.GetErrorCodeMessage(_result, tmp, MethodBase.GetCurrentMethod()));
            }

            // The caller's version is kept and also passed to the native basic TEDS call as an
            // int.
            _tedsVersion = version;
            _basicTEDS = new BasicTEDS(GetBasicTEDS(version));

            #region Template TEDS

            // Template headers come first because their count fixes how many indexes
            // GetAllProperties is called with; header i and the properties of index i together
            // form TemplateTEDS i.
            var templateInfoArr = GetAllTemplateInfo();

            var templateTEDSArr = new TemplateTEDS[templateInfoArr.Length];
            for (int i = 0; i < templateInfoArr.Length; i++)
            {
                var propertiesImport = GetAllProperties(i);
                templateTEDSArr[i] = new TemplateTEDS(templateInfoArr[i], propertiesImport);
            }

            TemplateTEDSs = new TemplateTEDSCollection(templateTEDSArr);

            #endregion

            // User data is read last; an empty block yields an empty string.
            UserData = GetUserData();
        }

        /// <summary>
        /// Releases the native handle when the garbage collector finalizes the object; a handle
        /// still at zero means parsing never produced one.
        /// </summary>
        ~TEDS()
        {
            if (_handle != IntPtr.Zero)
            {
                TEDSImport.TEDS_ReleaseHandle(_handle);
            }
        }

        /// <summary>
        /// The TEDS format version of the current data.
        /// </summary>
        public TEDSVersion TEDSVersion
        {
            get
            {
                return _tedsVersion;
            }
        }

        /// <summary>
        /// The Basic TEDS data.
        /// </summary>
        public BasicTEDS BasicTEDS
        {
            get
            {
                return _basicTEDS;
            }
        }
        BasicTEDS _basicTEDS;

        /// <summary>
        /// The Template TEDS data.
        /// </summary>
        public TemplateTEDSCollection TemplateTEDSs { get; private set; }       

        /// <summary>
        /// The User data.
        /// </summary>
        public string UserData { get; private set; }

        /// <summary>
        /// Gets the first TEDS property with the specified name.
        /// </summary>
        /// <param name="propertyName">property name.</param>
        /// <param name="templateTEDSStartIndex">template TEDS start index.</param>
        /// <param name="propertyStartIndex">property start index.</param>
        /// <returns>The TEDS property.</returns>
        public TEDSProperty GetProperty(string propertyName, int templateTEDSStartIndex = 0, int propertyStartIndex = 0)
        {
            // With three templates, a start index of 3 throws IndexOutOfRangeException before any
            // search.
            if (templateTEDSStartIndex > TemplateTEDSs.Count - 1)
            {
                throw new IndexOutOfRangeException(string.Format("The value of the templateTEDSStartIndex parameter must not exceed the total number of templateTEDS minus 1."));
            }

            for (int i = templateTEDSStartIndex; i < TemplateTEDSs.Count; i++)
            {
                // propertyStartIndex applies to every template scanned, not just the first, so
                // properties before that index are skipped in each one.
                for (int j = propertyStartIndex; j < TemplateTEDSs[i].Properties.Count; j++)
                {
                    var p = TemplateTEDSs[i].Properties[j];
                    if (p.Name == propertyName)
                    {
                        // The first match in template order, then property order, wins; a later
                        // property with the same name is not returned by this call.
                        return p;
                    }
                }
            }

            // Reaching here means no template from the start index holds a property with that
            // name.
            throw new KeyNotFoundException(
                string.Format(
                    "TEDS property with specified parameters (Name={0}, StartIndex={1},{2}) was not found in the current Template TEDS.",
                    propertyName, templateTEDSStartIndex, propertyStartIndex));
        }

        #endregion

        #region Private methods

        BasicTEDSImport GetBasicTEDS(TEDSVersion tedsVersion)
        {
            // Unmanaged memory sized to the structure receives the native result, is copied into a
            // managed struct with PtrToStructure, and is then freed.
            var intPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(BasicTEDSImport)));
            _result = TEDSImport.TEDS_GetBasicTEDS(_handle, intPtr, (int)tedsVersion);
            if (_result != JYError.Success)
            {
                TEDSImport.TEDS_GetErrorMessage(_handle, _errorMessageChar, _errorMessageChar.Length);
                string tmp = Encoding.ASCII.GetString(_errorMessageChar);
                throw new Exception(JYError.GetErrorCodeMessage(_result, tmp, MethodBase.GetCurrentMethod()));
            }

            var basicTEDS = (BasicTEDSImport)Marshal.PtrToStructure(intPtr, typeof(BasicTEDSImport));

            Marshal.FreeHGlobal(intPtr);

            return basicTEDS;
        }

        TemplateTEDSInfoImport[] GetAllTemplateInfo()
        {
            int numberOfTemplateTEDS;
            // The count is read first so the buffer can be sized to count times the structure
            // size.
            _result = TEDSImport.TEDS_GetNumberOfTemplateTEDS(_handle, out numberOfTemplateTEDS);
            if (_result != JYError.Success)
            {
                TEDSImport.TEDS_GetErrorMessage(_handle, _errorMessageChar, _errorMessageChar.Length);
                string tmp = Encoding.ASCII.GetString(_errorMessageChar);
                throw new Exception(JYError.GetErrorCodeMessage(_result, tmp, MethodBase.GetCurrentMethod()));
            }

            var templates = new TemplateTEDSInfoImport[numberOfTemplateTEDS];
            var intPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(TemplateTEDSInfoImport)) * numberOfTemplateTEDS);
            _result = TEDSImport.TEDS_GetAllTemplateTEDSInfo(_handle, intPtr, numberOfTemplateTEDS);
            if (_result != JYError.Success)
            {
                TEDSImport.TEDS_GetErrorMessage(_handle, _errorMessageChar, _errorMessageChar.Length);
                string tmp = Encoding.ASCII.GetString(_errorMessageChar);
                throw new Exception(JYError.GetErrorCodeMessage(_result, tmp, MethodBase.GetCurrentMethod()));
            }

            // Each structure sits at i times the structure size from the buffer start and is
            // copied out before the buffer is freed.
            for (int i = 0; i < numberOfTemplateTEDS; i++)
            {
                templates[i] =
                    (TemplateTEDSInfoImport)
                    Marshal.PtrToStructure(intPtr + Marshal.SizeOf(typeof(TemplateTEDSInfoImport)) * i,
                                                 typeof(TemplateTEDSInfoImport));
            }

            Marshal.FreeHGlobal(intPtr);

            return templates;
        }

        TEDSPropertyImport[] GetAllProperties(int templateTEDSIndex)
        {
            int numberOfProperties;
            // Both this result and the GetAllProperties result below are checked before the
            // buffer is read.
            _result = TEDSImport.TEDS_GetNumberOfPropeties(_handle, templateTEDSIndex, out numberOfProperties);
            if (_result != JYError.Success)
            {
                TEDSImport.TEDS_GetErrorMessage(_handle, _errorMessageChar, _errorMessageChar.Length);
                string tmp = Encoding.ASCII.GetString(_errorMessageChar);
                throw new Exception(JYError.GetErrorCodeMessage(_result, tmp, MethodBase.GetCurrentMethod()));
            }

            // Properties for one template index follow the same pattern as the headers: count,
            // sized buffer, copy out, free.
            var properties = new TEDSPropertyImport[numberOfProperties];

            var intPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(TEDSPropertyImport)) * numberOfProperties);
            _result = TEDSImport.TEDS_GetAllProperties(_handle, templateTEDSIndex, intPtr, numberOfProperties);
            if (_result != JYError.Success)
            {
                // The buffer is freed before throwing so a failed read does not leave it
                // allocated.
                Marshal.FreeHGlobal(intPtr);
                TEDSImport.TEDS_GetErrorMessage(_handle, _errorMessageChar, _errorMessageChar.Length);
                string tmp = Encoding.ASCII.GetString(_errorMessageChar);
                throw new Exception(JYError.GetErrorCodeMessage(_result, tmp, MethodBase.GetCurrentMethod()));
            }


            for (int i = 0; i < numberOfProperties; i++)
            {
                properties[i] =
                    (TEDSPropertyImport)
                    Marshal.PtrToStructure(intPtr + Marshal.SizeOf(typeof(TEDSPropertyImport)) * i,
                                                 typeof(TEDSPropertyImport));
            }

            Marshal.FreeHGlobal(intPtr);

            return properties;
        }

        string GetUserData()
        {
            int lengthOfUserData;
            // The length is queried first; zero skips the second native call.
            _result = TEDSImport.TEDS_GetLengthOfUserData(_handle, out lengthOfUserData);

            if (_result != JYError.Success)
            {
                TEDSImport.TEDS_GetErrorMessage(_handle, _errorMessageChar, _errorMessageChar.Length);
                string tmp = Encoding.ASCII.GetString(_errorMessageChar);
                throw new Exception(JYError.GetErrorCodeMessage(_result, tmp, MethodBase.GetCurrentMethod()));
            }
            else if (lengthOfUserData == 0)
            {
                return string.Empty;
            }

            var data = new byte[lengthOfUserData];
            _result = TEDSImport.TEDS_GetUserData(_handle, data, lengthOfUserData);

            if (_result != JYError.Success)
            {
                TEDSImport.TEDS_GetErrorMessage(_handle, _errorMessageChar, _errorMessageChar.Length);
                string tmp = Encoding.ASCII.GetString(_errorMessageChar);
                throw new Exception(JYError.GetErrorCodeMessage(_result, tmp, MethodBase.GetCurrentMethod()));
            }

            // The bytes are decoded as ASCII, so any byte above 127 becomes '?'.
            return Encoding.ASCII.GetString(data);
        }

        #endregion
    }
}
