// Hand-written in place of Vanara.PInvoke.NtDll (not served): only the types and call this folder uses.
namespace Vanara.PInvoke;

using System;
using System.Runtime.InteropServices;

internal static class NtDll
{
    [StructLayout(LayoutKind.Sequential)]
    internal struct OBJECT_ATTRIBUTES
    {
        public uint length;
        public IntPtr rootDirectory;
        public IntPtr objectName;
        public uint attributes;
        public IntPtr securityDescriptor;
        public IntPtr securityQualityOfService;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct IO_STATUS_BLOCK
    {
        public NTStatus status;
        public IntPtr information;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct UNICODE_STRING
    {
        public ushort Length;
        public ushort MaximumLength;
        public IntPtr Buffer;
    }

    /// <summary>
    /// The buffer is copied to unmanaged memory that stays valid for the process's life, so the
    /// string can be used after this call returns.
    /// </summary>
    internal static void RtlInitUnicodeString(ref UNICODE_STRING destinationString, string sourceString)
    {
        destinationString.Length = (ushort)(sourceString.Length * sizeof(char));
        destinationString.MaximumLength = (ushort)(destinationString.Length + sizeof(char));
        destinationString.Buffer = Marshal.StringToHGlobalUni(sourceString);
    }
}
