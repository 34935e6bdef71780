using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace BrareVan.Wrapper.IOCTL.Core
{
    /// <summary>
    /// The kernel32 device calls and the CTL_CODE macro that driver wrappers build their requests with.
    /// </summary>
    public abstract class BaseIOCTL
    {
        public const uint GENERIC_READ = 0x80000000;
        public const uint GENERIC_WRITE = 0x40000000;
        public const uint OPEN_EXISTING = 3;

        /// <summary>
        /// The CTL_CODE macro of winioctl.h: device type, access, function and method packed into one code.
        /// </summary>
        public static uint CTL_CODE(Enum.DEVICE_TYPE deviceType, uint function, uint method, uint access) =>
            ((uint)deviceType << 16) | (access << 14) | (function << 2) | method;

        [DllImport("kernel32.dll", EntryPoint = "CreateFileW", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern SafeFileHandle CreateFile(string fileName, uint desiredAccess, uint shareMode, IntPtr securityAttributes,
            uint creationDisposition, uint flagsAndAttributes, IntPtr templateFile);

        [DllImport("kernel32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        protected static extern bool DeviceIoControl(SafeFileHandle device, uint ioControlCode, IntPtr inBuffer, uint inBufferSize,
            IntPtr outBuffer, uint outBufferSize, ref uint bytesReturned, IntPtr overlapped);
    }

    public class IOCTLException : Exception
    {
        public IOCTLException(string message) : base(message) { }

        public IOCTLException(string message, Exception innerException) : base(message, innerException) { }
    }
}

namespace BrareVan.Wrapper.IOCTL.Core.Enum
{
    /// <summary>
    /// Device types of winioctl.h (FILE_DEVICE_*), the high word of a control code.
    /// </summary>
    public enum DEVICE_TYPE : uint
    {
        FILE_DEVICE_NETWORK = 0x12,
        FILE_DEVICE_PHYSICAL_NETCARD = 0x17,
        FILE_DEVICE_UNKNOWN = 0x22,
    }
}
