/*
 * Declares the stick.dll entry points and callback signatures used by Stick, all with the C
 * calling convention. Strings are marshaled as UTF-8 and passed along with an explicit byte
 * length.
 */
using System;
using System.Runtime.InteropServices;
using ThreatProtectionService.Core.Models.Stick;

namespace ThreatProtection.Wrapper.Stick
{
    internal static class StickWrapper
    {
        /// <summary>
        /// The runtime resolves this library at the first call to one of its entry points, not when
        /// the type loads.
        /// </summary>
        private const string StickLibraryFile = "stick.dll";

        [DllImport(StickLibraryFile, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr StickGetVersion();

        /// <summary>
        /// Uses default bool marshaling, which reads the native return value as a 4-byte Win32
        /// BOOL.
        /// </summary>
        [DllImport(StickLibraryFile, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool StickIsConfigured();

        [DllImport(StickLibraryFile, CallingConvention = CallingConvention.Cdecl)]
        public static extern StickResult StickCreate([MarshalAs(UnmanagedType.LPUTF8Str)] string databasePath, nuint databasePathSize);

        [DllImport(StickLibraryFile, CallingConvention = CallingConvention.Cdecl)]
        public static extern void StickDestroy();

        [DllImport(StickLibraryFile, CallingConvention = CallingConvention.Cdecl)]
        public static extern StickResult StickSetApiToken([MarshalAs(UnmanagedType.LPUTF8Str)] string token, nuint tokenSize);

        [DllImport(StickLibraryFile, CallingConvention = CallingConvention.Cdecl)]
        public static extern StickResult StickSetApiUrl([MarshalAs(UnmanagedType.LPUTF8Str)] string url, nuint urlSize);

        [DllImport(StickLibraryFile, CallingConvention = CallingConvention.Cdecl)]
        public static extern StickResult StickSetPdpUrl([MarshalAs(UnmanagedType.LPUTF8Str)] string url, nuint urlSize);

        /// <summary>
        /// The runtime hands native code a function pointer for the delegate, so the caller must
        /// keep the delegate referenced for as long as native code may call it.
        /// </summary>
        [DllImport(StickLibraryFile, CallingConvention = CallingConvention.Cdecl)]
        public static extern void StickSetLogCallback(StickCallbackLog callback);

        [DllImport(StickLibraryFile, CallingConvention = CallingConvention.Cdecl)]
        public static extern void StickSetRenewTokenCallback(StickCallbackRenewToken callback);

        /// <summary>
        /// Strings arrive as pointer and size pairs instead of managed strings, and fields points
        /// to numberOfFields StickLogField entries.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void StickCallbackLog(
            ulong timestamp,
            StickLogLevel level,
            IntPtr source,
            nuint sourceSize,
            IntPtr message,
            nuint messageSize,
            IntPtr fields,
            nuint numberOfFields);

        /// <summary>
        /// Takes no arguments; the managed side sends the new token back through StickSetApiToken.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void StickCallbackRenewToken();
    }
}
