/*
 * Maps integer error codes to names and messages by reflecting over the class's public static int
 * fields, with each field's Description attribute supplying readable text; Success = 0 is the only
 * code defined here.
 */
using System.ComponentModel;
using System;
using System.Reflection;

namespace ZendaRio.JY.Sensors.TEDS.Common
{
    class JYError
    {       
        [Description("Success")]
        public static readonly int Success = 0;

        #region Internal methods

        /// <summary>
        /// Scans every public static field and returns the first whose boxed value is an int equal
        /// to the code, or null when none matches.
        /// </summary>
        static FieldInfo GetFieldInfoByErrorCode(int errorCode)
        {
            var fieldInfos = typeof(JYError).GetFields(BindingFlags.Static | BindingFlags.Public);
            foreach (var info in fieldInfos)
            {
                var value = info.GetValue(null);
                if (value is int && (int)value == errorCode)
                {
                    return info;
                }
            }

            return null;
        }

        public static string GetErrorCodeName(int errorCode)
        {
            var fieldInfo = GetFieldInfoByErrorCode(errorCode);
            return fieldInfo == null ? string.Empty : fieldInfo.Name;
        }

        /// <summary>
        /// Picks one of three formats: unknown when no field matches, the Description text when the
        /// field has one, or the field name otherwise.
        /// </summary>
        public static string GetErrorCodeMessage(int errorCode)
        {
            var info = GetFieldInfoByErrorCode(errorCode);
            var attrs = info?.GetCustomAttributes(typeof(DescriptionAttribute), true);

            if (info == null)
            {
                return string.Format("Unknown Error: {0}\n", errorCode);
            }
            else if (attrs != null && attrs.Length > 0)
            {
                return string.Format("Error: {0}\n({1})", ((DescriptionAttribute)attrs[0]).Description, errorCode);
            }
            else
            {
                return string.Format("Internal Error: {0}\n({1})", errorCode, GetErrorCodeName(errorCode));
            }
        }

        public static string GetErrorCodeMessage(int errorCode, string message, MethodBase methodBase)
        {
            // The message is cut at the first NUL, so text decoded from a fixed-size byte buffer,
            // as TEDS passes it, loses its zero padding.
            int zeroInd = message.IndexOf('\0');
            if (zeroInd >= 0)
            {
                message = message.Substring(0, zeroInd);
            }

            // methodBase supplies the calling type and method so the text shows where the failure
            // was raised.
            return string.Format("Error code = {0}. Message = {1} Invoke from: [{2}.{3}]", 
                errorCode, message, methodBase.DeclaringType.Name, methodBase.Name);
        }
        #endregion
    }
}
