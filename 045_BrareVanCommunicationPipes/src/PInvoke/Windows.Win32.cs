// Hand-written replacement for the few Microsoft.Windows.CsWin32-generated Win32 calls this folder uses
// (the generator package is not served here). Windows only; callers reach them on Windows only.
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using Windows.Win32.Foundation;
using Windows.Win32.Security;
using Windows.Win32.Security.Authorization;
using Windows.Win32.System.Threading;

namespace Windows.Win32
{
    internal static unsafe class PInvoke
    {
        internal static readonly Guid WINTRUST_ACTION_GENERIC_VERIFY_V2 = new("00AAC56B-CD44-11d0-8CC2-00C04FC295EE");

        [DllImport("advapi32.dll", ExactSpelling = true)]
        private static extern uint GetSecurityInfo(nint handle, SE_OBJECT_TYPE objectType, OBJECT_SECURITY_INFORMATION securityInfo,
            out PSID ppsidOwner, out PSID ppsidGroup, out nint ppDacl, out nint ppSacl, out PSECURITY_DESCRIPTOR ppSecurityDescriptor);

        internal static uint GetSecurityInfo(SafeHandle handle, SE_OBJECT_TYPE objectType, OBJECT_SECURITY_INFORMATION securityInfo,
            out PSID ppsidOwner, out PSID ppsidGroup, out nint ppDacl, out nint ppSacl, out PSECURITY_DESCRIPTOR ppSecurityDescriptor) =>
            GetSecurityInfo(handle.DangerousGetHandle(), objectType, securityInfo, out ppsidOwner, out ppsidGroup, out ppDacl, out ppSacl, out ppSecurityDescriptor);

        [DllImport("kernel32.dll", ExactSpelling = true, SetLastError = true)]
        internal static extern nint LocalFree(HLOCAL hMem);

        [DllImport("kernel32.dll", ExactSpelling = true, SetLastError = true, EntryPoint = "OpenProcess")]
        internal static extern SafeFileHandle OpenProcess_SafeHandle(PROCESS_ACCESS_RIGHTS dwDesiredAccess, bool bInheritHandle, uint dwProcessId);

        [DllImport("kernel32.dll", ExactSpelling = true, SetLastError = true, CharSet = CharSet.Unicode, EntryPoint = "QueryFullProcessImageNameW")]
        private static extern bool QueryFullProcessImageName(SafeHandle hProcess, PROCESS_NAME_FORMAT dwFlags, char* lpExeName, ref uint lpdwSize);

        internal static bool QueryFullProcessImageName(SafeHandle hProcess, PROCESS_NAME_FORMAT dwFlags, Span<char> lpExeName, ref uint lpdwSize)
        {
            fixed (char* name = lpExeName)
            {
                return QueryFullProcessImageName(hProcess, dwFlags, name, ref lpdwSize);
            }
        }

        [DllImport("wintrust.dll", ExactSpelling = true)]
        internal static extern int WinVerifyTrust(HWND hwnd, ref Guid pgActionID, void* pWVTData);
    }
}

namespace Windows.Win32.Foundation
{
    internal readonly record struct HWND(nint Value)
    {
        internal static readonly HWND Null = default;
    }

    internal readonly record struct HLOCAL(nint Value)
    {
        public static explicit operator HLOCAL(nint value) => new(value);
    }

    internal readonly unsafe struct PSID
    {
        internal readonly void* Value;
    }

    internal readonly record struct HRESULT(int Value)
    {
        internal static readonly HRESULT S_OK = new(0);
        internal static readonly HRESULT TRUST_E_NOSIGNATURE = new(unchecked((int)0x800B0100));
        internal static readonly HRESULT CERT_E_EXPIRED = new(unchecked((int)0x800B0101));
        internal static readonly HRESULT CERT_E_UNTRUSTEDROOT = new(unchecked((int)0x800B0109));
        internal static readonly HRESULT CERT_E_REVOKED = new(unchecked((int)0x800B010C));
        internal static readonly HRESULT TRUST_E_EXPLICIT_DISTRUST = new(unchecked((int)0x800B0111));
        internal static readonly HRESULT TRUST_E_BAD_DIGEST = new(unchecked((int)0x80096010));

        public static explicit operator HRESULT(int value) => new(value);
    }
}

namespace Windows.Win32.Security
{
    internal readonly unsafe struct PSECURITY_DESCRIPTOR
    {
        internal static readonly PSECURITY_DESCRIPTOR Null = default;
        internal readonly void* Value;
    }

    [Flags]
    internal enum OBJECT_SECURITY_INFORMATION : uint
    {
        GROUP_SECURITY_INFORMATION = 0x2,
    }
}

namespace Windows.Win32.Security.Authorization
{
    internal enum SE_OBJECT_TYPE
    {
        SE_FILE_OBJECT = 1,
    }
}

namespace Windows.Win32.System.Threading
{
    [Flags]
    internal enum PROCESS_ACCESS_RIGHTS : uint
    {
        PROCESS_QUERY_LIMITED_INFORMATION = 0x1000,
    }

    internal enum PROCESS_NAME_FORMAT : uint
    {
        PROCESS_NAME_WIN32 = 0,
    }
}

namespace Windows.Win32.Security.WinTrust
{
    internal unsafe struct WINTRUST_FILE_INFO
    {
        internal uint cbStruct;
        internal char* pcwszFilePath;
        internal nint hFile;
        internal Guid* pgKnownSubject;
    }

    internal unsafe struct WINTRUST_DATA
    {
        internal uint cbStruct;
        internal void* pPolicyCallbackData;
        internal void* pSIPClientData;
        internal WINTRUST_DATA_UICHOICE dwUIChoice;
        internal WINTRUST_DATA_REVOCATION_CHECKS fdwRevocationChecks;
        internal WINTRUST_DATA_UNION_CHOICE dwUnionChoice;
        internal _Anonymous_e__Union Anonymous;
        internal WINTRUST_DATA_STATE_ACTION dwStateAction;
        internal nint hWVTStateData;
        internal char* pwszURLReference;
        internal WINTRUST_DATA_PROVIDER_FLAGS dwProvFlags;
        internal uint dwUIContext;
        internal void* pSignatureSettings;

        [StructLayout(LayoutKind.Explicit)]
        internal struct _Anonymous_e__Union
        {
            [FieldOffset(0)]
            internal WINTRUST_FILE_INFO* pFile;
        }
    }

    internal enum WINTRUST_DATA_UICHOICE : uint
    {
        WTD_UI_NONE = 2,
    }

    internal enum WINTRUST_DATA_REVOCATION_CHECKS : uint
    {
        WTD_REVOKE_NONE = 0,
    }

    internal enum WINTRUST_DATA_UNION_CHOICE : uint
    {
        WTD_CHOICE_FILE = 1,
    }

    internal enum WINTRUST_DATA_STATE_ACTION : uint
    {
        WTD_STATEACTION_VERIFY = 1,
        WTD_STATEACTION_CLOSE = 2,
    }

    [Flags]
    internal enum WINTRUST_DATA_PROVIDER_FLAGS : uint
    {
        WTD_SAFER_FLAG = 0x100,
        WTD_CACHE_ONLY_URL_RETRIEVAL = 0x1000,
    }
}
