// Hand-written in place of the Microsoft.Windows.CsWin32 output (generator not served): the WFP, RPC, Ndis and
// security types this folder's P/Invoke declarations use, laid out as fwpmtypes.h/fwptypes.h declare them.
#pragma warning disable

using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Windows.Win32
{
    /// <summary>A trailing variable-length array: element 0 is in the struct, the rest follow it in memory.</summary>
    internal struct VariableLengthInlineArray<T> where T : unmanaged
    {
        internal T e0;

        [global::System.Diagnostics.CodeAnalysis.UnscopedRef]
        internal ref T this[int index] => ref Unsafe.Add(ref e0, index);
    }
}

namespace Windows.Win32.Foundation
{
    internal enum WIN32_ERROR : uint
    {
        NO_ERROR = 0,
    }

    internal readonly struct HRESULT
    {
        internal readonly int Value;

        internal HRESULT(int value) => Value = value;

        public static implicit operator int(HRESULT value) => value.Value;

        public static explicit operator HRESULT(int value) => new(value);

        public static explicit operator HRESULT(uint value) => new(unchecked((int)value));

        internal const uint S_OK = 0;
        internal const uint FWP_E_FILTER_NOT_FOUND = 0x80320003;
        internal const uint FWP_E_PROVIDER_NOT_FOUND = 0x80320005;
        internal const uint FWP_E_SUBLAYER_NOT_FOUND = 0x80320007;
        internal const uint FWP_E_ALREADY_EXISTS = 0x80320009;
        internal const uint FWP_E_LIFETIME_MISMATCH = 0x80320016;
    }

    internal readonly struct BOOL
    {
        internal readonly int Value;

        internal BOOL(bool value) => Value = value ? 1 : 0;

        public static implicit operator bool(BOOL value) => value.Value != 0;

        public static implicit operator BOOL(bool value) => new(value);
    }
}

namespace Windows.Win32.Security
{
    internal struct SID_IDENTIFIER_AUTHORITY
    {
        internal byte _0, _1, _2, _3, _4, _5;
    }
}

namespace Windows.Win32.System.Rpc
{
    internal unsafe struct SEC_WINNT_AUTH_IDENTITY_W
    {
        internal ushort* User;
        internal uint UserLength;
        internal ushort* Domain;
        internal uint DomainLength;
        internal ushort* Password;
        internal uint PasswordLength;
        internal uint Flags;
    }
}

namespace Windows.Win32.NetworkManagement.Ndis
{
    internal struct NET_LUID_LH
    {
        internal ulong Value;
    }
}

namespace Windows.Win32.NetworkManagement.WindowsFilteringPlatform
{
    using Windows.Win32.Foundation;
    using Windows.Win32.Security;

    [global::System.Flags]
    internal enum FWPM_FILTER_FLAGS : uint
    {
        FWPM_FILTER_FLAG_NONE = 0,
        FWPM_FILTER_FLAG_PERSISTENT = 0x1,
        FWPM_FILTER_FLAG_BOOTTIME = 0x2,
        FWPM_FILTER_FLAG_HAS_PROVIDER_CONTEXT = 0x4,
        FWPM_FILTER_FLAG_CLEAR_ACTION_RIGHT = 0x8,
        FWPM_FILTER_FLAG_PERMIT_IF_CALLOUT_UNREGISTERED = 0x10,
        FWPM_FILTER_FLAG_DISABLED = 0x20,
        FWPM_FILTER_FLAG_INDEXED = 0x40,
    }

    internal enum FWP_ACTION_TYPE : uint
    {
        FWP_ACTION_BLOCK = 0x1001,
        FWP_ACTION_PERMIT = 0x1002,
        FWP_ACTION_CALLOUT_TERMINATING = 0x5003,
        FWP_ACTION_CALLOUT_INSPECTION = 0x6004,
        FWP_ACTION_CALLOUT_UNKNOWN = 0x4005,
        FWP_ACTION_CONTINUE = 0x2006,
        FWP_ACTION_NONE = 0x7,
        FWP_ACTION_NONE_NO_MATCH = 0x8,
    }

    internal enum FWP_MATCH_TYPE
    {
        FWP_MATCH_EQUAL = 0,
        FWP_MATCH_GREATER = 1,
        FWP_MATCH_LESS = 2,
        FWP_MATCH_GREATER_OR_EQUAL = 3,
        FWP_MATCH_LESS_OR_EQUAL = 4,
        FWP_MATCH_RANGE = 5,
        FWP_MATCH_FLAGS_ALL_SET = 6,
        FWP_MATCH_FLAGS_ANY_SET = 7,
        FWP_MATCH_FLAGS_NONE_SET = 8,
        FWP_MATCH_EQUAL_CASE_INSENSITIVE = 9,
        FWP_MATCH_NOT_EQUAL = 10,
        FWP_MATCH_PREFIX = 11,
        FWP_MATCH_NOT_PREFIX = 12,
    }

    internal enum FWP_DATA_TYPE
    {
        FWP_EMPTY = 0,
        FWP_UINT8 = 1,
        FWP_UINT16 = 2,
        FWP_UINT32 = 3,
        FWP_UINT64 = 4,
        FWP_INT8 = 5,
        FWP_INT16 = 6,
        FWP_INT32 = 7,
        FWP_INT64 = 8,
        FWP_FLOAT = 9,
        FWP_DOUBLE = 10,
        FWP_BYTE_ARRAY16_TYPE = 11,
        FWP_BYTE_BLOB_TYPE = 12,
        FWP_SID = 13,
        FWP_SECURITY_DESCRIPTOR_TYPE = 14,
        FWP_TOKEN_INFORMATION_TYPE = 15,
        FWP_TOKEN_ACCESS_INFORMATION_TYPE = 16,
        FWP_UNICODE_STRING_TYPE = 17,
        FWP_BYTE_ARRAY6_TYPE = 18,
        FWP_V4_ADDR_MASK = 0x100,
        FWP_V6_ADDR_MASK = 0x101,
        FWP_RANGE_TYPE = 0x102,
    }

    internal unsafe struct FWP_BYTE_BLOB
    {
        internal uint size;
        internal byte* data;
    }

    internal struct FWP_BYTE_ARRAY16
    {
        internal Byte16 byteArray16;

        [InlineArray(16)]
        internal struct Byte16 { private byte _0; }
    }

    internal struct FWP_V4_ADDR_AND_MASK
    {
        internal uint addr;
        internal uint mask;
    }

    internal struct FWP_V6_ADDR_AND_MASK
    {
        internal FWP_BYTE_ARRAY16.Byte16 addr;
        internal byte prefixLength;
    }

    internal unsafe struct FWP_VALUE0
    {
        internal FWP_DATA_TYPE type;
        internal _Anonymous_e__Union Anonymous;

        [StructLayout(LayoutKind.Explicit)]
        internal struct _Anonymous_e__Union
        {
            [FieldOffset(0)] internal byte uint8;
            [FieldOffset(0)] internal ushort uint16;
            [FieldOffset(0)] internal uint uint32;
            [FieldOffset(0)] internal ulong* uint64;
            [FieldOffset(0)] internal FWP_BYTE_ARRAY16* byteArray16;
            [FieldOffset(0)] internal FWP_BYTE_BLOB* byteBlob;
            [FieldOffset(0)] internal SID* sid;
            [FieldOffset(0)] internal PWSTR unicodeString;
        }
    }

    internal unsafe struct FWP_RANGE0
    {
        internal FWP_VALUE0 valueLow;
        internal FWP_VALUE0 valueHigh;
    }

    internal unsafe struct FWP_CONDITION_VALUE0
    {
        internal FWP_DATA_TYPE type;
        internal _Anonymous_e__Union Anonymous;

        [StructLayout(LayoutKind.Explicit)]
        internal struct _Anonymous_e__Union
        {
            [FieldOffset(0)] internal byte uint8;
            [FieldOffset(0)] internal ushort uint16;
            [FieldOffset(0)] internal uint uint32;
            [FieldOffset(0)] internal ulong* uint64;
            [FieldOffset(0)] internal FWP_BYTE_ARRAY16* byteArray16;
            [FieldOffset(0)] internal FWP_BYTE_BLOB* byteBlob;
            [FieldOffset(0)] internal SID* sid;
            [FieldOffset(0)] internal PWSTR unicodeString;
            [FieldOffset(0)] internal FWP_V4_ADDR_AND_MASK* v4AddrMask;
            [FieldOffset(0)] internal FWP_V6_ADDR_AND_MASK* v6AddrMask;
            [FieldOffset(0)] internal FWP_RANGE0* rangeValue;
        }
    }

    internal struct FWPM_FILTER_CONDITION0
    {
        internal global::System.Guid fieldKey;
        internal FWP_MATCH_TYPE matchType;
        internal FWP_CONDITION_VALUE0 conditionValue;
    }

    internal struct FWPM_DISPLAY_DATA0
    {
        internal PWSTR name;
        internal PWSTR description;
    }

    internal struct FWPM_ACTION0
    {
        internal FWP_ACTION_TYPE type;
        internal _Anonymous_e__Union Anonymous;

        [StructLayout(LayoutKind.Explicit)]
        internal struct _Anonymous_e__Union
        {
            [FieldOffset(0)] internal global::System.Guid filterType;
            [FieldOffset(0)] internal global::System.Guid calloutKey;
        }
    }

    internal unsafe struct FWPM_FILTER0
    {
        internal global::System.Guid filterKey;
        internal FWPM_DISPLAY_DATA0 displayData;
        internal FWPM_FILTER_FLAGS flags;
        internal global::System.Guid* providerKey;
        internal FWP_BYTE_BLOB providerData;
        internal global::System.Guid layerKey;
        internal global::System.Guid subLayerKey;
        internal FWP_VALUE0 weight;
        internal uint numFilterConditions;
        internal FWPM_FILTER_CONDITION0* filterCondition;
        internal FWPM_ACTION0 action;
        internal _Anonymous_e__Union Anonymous;
        internal global::System.Guid* reserved;
        internal ulong filterId;
        internal FWP_VALUE0 effectiveWeight;

        [StructLayout(LayoutKind.Explicit)]
        internal struct _Anonymous_e__Union
        {
            [FieldOffset(0)] internal ulong rawContext;
            [FieldOffset(0)] internal global::System.Guid providerContextKey;
        }
    }

    internal unsafe struct FWPM_PROVIDER0
    {
        internal global::System.Guid providerKey;
        internal FWPM_DISPLAY_DATA0 displayData;
        internal uint flags;
        internal FWP_BYTE_BLOB providerData;
        internal PWSTR serviceName;
    }

    internal unsafe struct FWPM_SUBLAYER0
    {
        internal global::System.Guid subLayerKey;
        internal FWPM_DISPLAY_DATA0 displayData;
        internal uint flags;
        internal global::System.Guid* providerKey;
        internal FWP_BYTE_BLOB providerData;
        internal ushort weight;
    }

    internal unsafe struct FWPM_SESSION0
    {
        internal global::System.Guid sessionKey;
        internal FWPM_DISPLAY_DATA0 displayData;
        internal uint flags;
        internal uint txnWaitTimeoutInMSec;
        internal uint processId;
        internal SID* sid;
        internal PWSTR username;
        internal BOOL kernelMode;
    }

    internal unsafe struct FWPM_SUBLAYER_ENUM_TEMPLATE0
    {
        internal global::System.Guid* providerKey;
    }

    internal unsafe struct FWPM_FILTER_ENUM_TEMPLATE0
    {
        internal global::System.Guid* providerKey;
        internal global::System.Guid layerKey;
        internal int enumType;
        internal uint flags;
        internal void* providerContextTemplate;
        internal uint numFilterConditions;
        internal FWPM_FILTER_CONDITION0* filterCondition;
        internal uint actionMask;
        internal global::System.Guid* calloutKey;
    }
}
