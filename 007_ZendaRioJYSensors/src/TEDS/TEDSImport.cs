/*
 * Declares the P/Invoke entry points of the native TEDS core library, all using the cdecl calling
 * convention. TEDS_ParseTEDSData turns raw TEDS bytes into a handle. The other calls read basic
 * TEDS, templates, properties, user data or error text through that handle, and TEDS_ReleaseHandle
 * frees it. List-style data follows a count-then-fill order: get the number of templates,
 * properties or user-data bytes first, then pass a buffer of that size. The static constructor
 * runs TEDSCoreLoader.Init before any extern method here binds, so the search path is registered
 * before the library is resolved.
 */
using System;
using System.Runtime.InteropServices;

namespace ZendaRio.JY.Sensors.TEDS
{
    internal class TEDSImport
    {
        #region Constants

        /// <summary>
        /// Every DllImport in this class uses this name, so it is resolved through the folders
        /// registered by TEDSCoreLoader.
        /// </summary>
        public const string UDDASK_DLL_FILE_NAME = "JYTEDSCore.dll";

        #endregion

        #region Import TEDSAPI core lib.
        /// <summary>
        /// The handle returned through dataHandle is the input to every other call here, until it
        /// is passed to TEDS_ReleaseHandle. The checksum flag is an Int32, and the template
        /// directory is marshaled as an ANSI string.
        /// </summary>
        [DllImport(UDDASK_DLL_FILE_NAME, EntryPoint = "TEDS_ParseTEDSData", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 TEDS_ParseTEDSData(byte[] tedsRawData, Int32 dataByteCount, out IntPtr dataHandle, Int32 checksumIncluded, [MarshalAs(UnmanagedType.LPStr)]string templateFileDirectory);

        /// <summary>
        /// basicTEDS is a caller-supplied unmanaged buffer that the native code fills.
        /// </summary>
        [DllImport(UDDASK_DLL_FILE_NAME, EntryPoint = "TEDS_GetBasicTEDS", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 TEDS_GetBasicTEDS(IntPtr dataHandle, IntPtr basicTEDS, Int32 tedsVersion);

        [DllImport(UDDASK_DLL_FILE_NAME, EntryPoint = "TEDS_GetNumberOfTemplateTEDS", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 TEDS_GetNumberOfTemplateTEDS(IntPtr dataHandle, out Int32 numberOfTemplateTEDS);

        /// <summary>
        /// numberOfTemplateTEDS should come from TEDS_GetNumberOfTemplateTEDS, so the buffer holds
        /// that many template records.
        /// </summary>
        [DllImport(UDDASK_DLL_FILE_NAME, EntryPoint = "TEDS_GetAllTemplateTEDSInfo", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 TEDS_GetAllTemplateTEDSInfo(IntPtr dataHandle, IntPtr templateTEDSInfo, Int32 numberOfTemplateTEDS);

        /// <summary>
        /// Looks up a template by manufacturer and template ID. The index written through the out
        /// parameter is what the index-based calls take.
        /// </summary>
        [DllImport(UDDASK_DLL_FILE_NAME, EntryPoint = "TEDS_FindTemplateTEDS", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 TEDS_FindTemplateTEDS(IntPtr dataHandle, Int32 manufactureID, Int32 templateID, out Int32 templateTEDSIndex);

        [DllImport(UDDASK_DLL_FILE_NAME, EntryPoint = "TEDS_GetTemplateTEDSInfo", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 TEDS_GetTemplateTEDSInfo(IntPtr dataHandle, Int32 templateTEDSIndex, IntPtr templateTEDSInfo);

        [DllImport(UDDASK_DLL_FILE_NAME, EntryPoint = "TEDS_GetNumberOfPropeties", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 TEDS_GetNumberOfPropeties(IntPtr dataHandle, Int32 templateTEDSIndex, out Int32 numberOfProperties);

        /// <summary>
        /// Pairs with TEDS_GetNumberOfPropeties for the same template index. properties must have
        /// room for numberOfProperties records.
        /// </summary>
        [DllImport(UDDASK_DLL_FILE_NAME, EntryPoint = "TEDS_GetAllProperties", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 TEDS_GetAllProperties(IntPtr dataHandle, Int32 templateTEDSIndex, IntPtr properties, Int32 numberOfProperties);

        /// <summary>
        /// nameLen is passed alongside the char array so the native side knows how many characters
        /// to read.
        /// </summary>
        [DllImport(UDDASK_DLL_FILE_NAME, EntryPoint = "TEDS_GetProperty", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 TEDS_GetProperty(IntPtr dataHandle, Int32 templateTEDSIndex, char[] propertyName, Int32 nameLen, IntPtr property);

        [DllImport(UDDASK_DLL_FILE_NAME, EntryPoint = "TEDS_GetLengthOfUserData", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 TEDS_GetLengthOfUserData(IntPtr dataHandle, out Int32 pLengthOfUserData);

        /// <summary>
        /// len should match the length reported by TEDS_GetLengthOfUserData, and pUserData must be
        /// at least that long.
        /// </summary>
        [DllImport(UDDASK_DLL_FILE_NAME, EntryPoint = "TEDS_GetUserData", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 TEDS_GetUserData(IntPtr dataHandle, byte[] pUserData, Int32 len);

        /// <summary>
        /// Writes up to len bytes of message text into the caller's byte array.
        /// </summary>
        [DllImport(UDDASK_DLL_FILE_NAME, EntryPoint = "TEDS_GetErrorMessage", CallingConvention = CallingConvention.Cdecl)]
        public static extern void TEDS_GetErrorMessage(IntPtr dataHandle, byte[] message, Int32 len);

        /// <summary>
        /// After this call the handle must not be passed to any other function here.
        /// </summary>
        [DllImport(UDDASK_DLL_FILE_NAME, EntryPoint = "TEDS_ReleaseHandle", CallingConvention = CallingConvention.Cdecl)]
        public static extern void TEDS_ReleaseHandle(IntPtr dataHandle);

        #endregion

        #region Static constructor -- Initializing the core library loader so that the native library can be found correctly.

        static TEDSImport()
        {
            TEDSCoreLoader.Init();
        }

        #endregion
    }

}
