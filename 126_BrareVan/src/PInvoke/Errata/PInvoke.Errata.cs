using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Security.Principal;

namespace PInvoke.Errata
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Security;
    using global::Vanara.Extensions;
    using global::Vanara.InteropServices;
    using global::Vanara.PInvoke;
    using static global::Vanara.PInvoke.FirewallApi;
    using static global::Vanara.PInvoke.FwpUClnt;
    using static global::Vanara.PInvoke.Rpc;
    using static global::Vanara.PInvoke.Win32Error;

    /// <summary>PInvoke to fwpuclnt.dll</summary>
    internal class FwpUClnt
    {
        /// <summary>Creates a handle that is used to enumerate all the sublayers.</summary>
        /// <param name="engineHandle">
        /// <para>Type: <c>FWPM_ENGINE_HANDLE</c></para>
        /// <para>A handle to an open session of Base Filtering Engine (BFE).</para>
        /// </param>
        /// <param name="enumTemplate">
        /// <para>Type: <c>const FWPM_SUBLAYER_ENUM_TEMPLATE0*</c></para>
        /// <para>Defines which objects will be returned. This parameter is optional and can be set to NULL.</para>
        /// </param>
        /// <param name="enumHandle">
        /// <para>Type: <c>HANDLE*</c></para>
        /// <para>The sublayer enumeration handle that is returned.</para>
        /// </param>
        /// <returns>
        /// <para>Type: <c>DWORD</c></para>
        /// <para>
        /// A successful call returns <c>ERROR_SUCCESS</c>. A nonzero return value is an error code defined in Winerror.h or by using FormatMessage.
        /// </para>
        /// </returns>
        [DllImport(global::Vanara.PInvoke.Lib.FwpUClnt, SetLastError = false, ExactSpelling = true, CharSet = CharSet.Unicode)]
        [PInvokeData("fwpmu.h", MSDNShortId = "NF:fwpmu.FwpmSubLayerCreateEnumHandle0")]
        public static extern Win32Error FwpmSubLayerCreateEnumHandle0(HFWPENG engineHandle, [In, Optional] IntPtr enumTemplate, out HANDLE enumHandle);

        /// <summary>Creates a handle that is used to enumerate all the filters.</summary>
        /// <param name="engineHandle">
        /// <para>Type: <c>FWPM_ENGINE_HANDLE</c></para>
        /// <para>A handle to an open session of Base Filtering Engine (BFE).</para>
        /// </param>
        /// <param name="enumTemplate">
        /// <para>Type: <c>const FWPM_FILTER_ENUM_TEMPLATE0*</c></para>
        /// <para>Defines which objects will be returned. This parameter is optional and can be set to NULL.</para>
        /// </param>
        /// <param name="enumHandle">
        /// <para>Type: <c>HANDLE*</c></para>
        /// <para>A pointer to a filter enumeration handle.</para>
        /// </param>
        /// <returns>
        /// <para>Type: <c>DWORD</c></para>
        /// <para>
        /// A successful call returns <c>ERROR_SUCCESS</c>. A nonzero return value is an error code defined in Winerror.h or by using FormatMessage.
        /// </para>
        /// </returns>
        [DllImport(global::Vanara.PInvoke.Lib.FwpUClnt, SetLastError = false, ExactSpelling = true, CharSet = CharSet.Unicode)]
        [PInvokeData("fwpmu.h", MSDNShortId = "NF:fwpmu.FwpmFilterCreateEnumHandle0")]
        public static extern Win32Error FwpmFilterCreateEnumHandle0(HFWPENG engineHandle, [In, Optional] IntPtr enumTemplate, out HANDLE enumHandle);

        /// <summary>Opens a session to the Base Filtering Engine (BFE).</summary>
        /// <param name="serverName">
        /// <para>Type: <c>const wchar_t*</c></para>
        /// <para>This parameter is reserved and must be <c>NULL</c>.</para>
        /// </param>
        /// <param name="authnService">
        /// <para>Type: <c>UINT32</c></para>
        /// <para>
        /// The Authentication Service. If this parameter is <c>RPC_C_AUTHN_DEFAULT</c>, the default authentication service, which is
        /// currently <c>RPC_C_AUTHN_WINNT</c>, is used.
        /// </para>
        /// </param>
        /// <param name="authIdentity">
        /// <para>Type: <c>SEC_WINNT_AUTH_IDENTITY_W*</c></para>
        /// <para>This parameter is reserved and must be <c>NULL</c>.</para>
        /// </param>
        /// <param name="session">
        /// <para>Type: <c>FWPM_SESSION0*</c></para>
        /// <para>Specifies the properties of the session like display name, description and transaction timeout.</para>
        /// </param>
        /// <param name="engineHandle">
        /// <para>Type: <c>FWPM_ENGINE_HANDLE</c></para>
        /// <para>A handle used to manipulate objects defined by WFP.</para>
        /// </param>
        /// <returns>
        /// <para>Type: <c>DWORD</c></para>
        /// <para>
        /// A successful call returns <c>ERROR_SUCCESS</c>. A nonzero return value is an error code defined in Winerror.h or by using FormatMessage.
        /// </para>
        /// </returns>
        [DllImport(global::Vanara.PInvoke.Lib.FwpUClnt, ExactSpelling = true, SetLastError = false, CharSet = CharSet.Unicode)]
        [PInvokeData("fwpmu.h", MSDNShortId = "NF:fwpmu.FwpmEngineOpen0")]
        public static extern Win32Error FwpmEngineOpen0([In, Optional] string serverName, [In] RPC_C_AUTHN authnService, [In, Optional] IntPtr authIdentity, [In] FWPM_SESSION0 session, out SafeHFWPENG engineHandle);

        /// <summary>
        /// <para>The <c>FwpmFilterAdd0</c> function adds a filter to the system.</para>
        /// </summary>
        /// <param name="engineHandle">
        /// <para>Type: <c>FWPM_ENGINE_HANDLE</c></para>
        /// <para>A handle to an open session of Base Filtering Engine (BFE).</para>
        /// </param>
        /// <param name="filter">
        /// <para>Type: <c>const FWPM_FILTER0*</c></para>
        /// <para>The filter to be added.</para>
        /// </param>
        /// <param name="sd">
        /// <para>Type: <c>const SECURITY_DESCRIPTOR*</c></para>
        /// <para>Optional security information.</para>
        /// </param>
        /// <param name="id">
        /// <para>Type: <c>UINT64*</c></para>
        /// <para>
        /// The system-allocated identifier for the filter. The identifier value is unique to the running instance of BFE.
        /// </para>
        /// </param>
        /// <returns>
        /// <para>Type: <c>DWORD</c></para>
        /// <para>
        /// A successful call returns <c>ERROR_SUCCESS</c>. A nonzero return value is an error code defined in Winerror.h or by using FormatMessage.
        /// </para>
        /// </returns>
        [DllImport(global::Vanara.PInvoke.Lib.FwpUClnt, ExactSpelling = true, SetLastError = false)]
        [PInvokeData("fwpmu.h", MSDNShortId = "NF:fwpmu.FwpmFilterAdd0")]
        public static extern Win32Error FwpmFilterAdd0([In] HFWPENG engineHandle, in FWPM_FILTER0 filter, [In, Optional] PSECURITY_DESCRIPTOR sd, out ulong id);

        /// <summary>Union that contains FWP data types and values.</summary>
        [StructLayout(LayoutKind.Explicit, CharSet = CharSet.Unicode), PInvokeData("fwptypes.h", MSDNShortId = "NS:fwptypes.FWP_VALUE0_")]
        public struct FWP_VALUE0
        {
            /// <summary>Type the structure is in.</summary>
            [FieldOffset(0)] public FWP_DATA_TYPE type;

            /// <summary>Unsigned 8 bit value used when <c>type</c> is <c>FWP_UINT8</c>.</summary>
            [FieldOffset(8)] public byte uint8;

            /// <summary>Unsigned 16 bit value used when <c>type</c> is <c>FWP_UINT16</c>.</summary>
            [FieldOffset(8)] public ushort uint16;

            /// <summary>Unsigned 32 bit value used when <c>type</c> is <c>FWP_UINT32</c>.</summary>
            [FieldOffset(8)] public uint uint32;

            /// <summary>
            /// Every pointer-typed member of the union shares this slot at offset 8, so the
            /// structure is 16 bytes on x64 and the value starts after the 4-byte type plus
            /// padding. Setting any property overwrites whatever was stored before, and the type
            /// field must be set to match by hand.
            /// </summary>
            [FieldOffset(8)] private IntPtr ptr;

            /// <summary>Signed 8 bit integer used when <c>type</c> is <c>FWP_INT8</c>.</summary>
            [FieldOffset(8)] public sbyte int8;

            /// <summary>Signed 16 bit integer used when <c>type</c> is <c>FWP_INT16</c>.</summary>
            [FieldOffset(8)] public short int16;

            /// <summary>Signed 32 bit integer used when <c>type</c> is <c>FWP_INT32</c>.</summary>
            [FieldOffset(8)] public int int32;

            /// <summary>32-bit floating point number. The IEEE format is used.</summary>
            [FieldOffset(8)] public float float32;

            /// <summary>Pointer to a SID when <c>type</c> is <c>FWP_SID</c>.</summary>
            [FieldOffset(8)] public PSID sid;

            /// <summary>Pointer to a Unicode string used when <c>type</c> is <c>FWP_UNICODE_STRING_TYPE</c>.</summary>
            [FieldOffset(8)] public StrPtrUni unicodeString;

            /// <summary>Pointer to an unsigned 64 bit value used when <c>type</c> is <c>FWP_UINT64</c>.</summary>
            public SafeCoTaskMemStruct<ulong> uint64
            {
                // The wrapper is created with ownership false, so disposing it never frees the
                // memory. Whoever assigned the pointer must keep the source object alive and free
                // it after the native call.
                get => new(ptr, false);
                // Only the raw address is stored. If the assigned SafeCoTaskMemStruct is disposed
                // or collected before the structure is handed to the engine, this slot points at
                // freed memory.
                set => ptr = (IntPtr)value;
            }

            /// <summary>Pointer to a signed 64 bit integer used when <c>type</c> is <c>FWP_INT64</c>.</summary>
            public SafeCoTaskMemStruct<long> int64
            {
                // The wrapper does not own the memory, so reading the value leaves the lifetime of
                // the memory with whoever set it.
                get => new(ptr, false);
                // This keeps the address only. The caller's wrapper has to outlive every native
                // call that reads this value.
                set => ptr = (IntPtr)value;
            }

            /// <summary>64 bit floating point number used when <c>type</c> is <c>FWP_DOUBLE</c>.</summary>
            public SafeCoTaskMemStruct<double> double64
            {
                // The wrapper is created without ownership, so disposing it leaves the memory
                // untouched.
                get => new(ptr, false);
                // This keeps the address only. The caller's wrapper must stay alive for as long as
                // the structure is in use.
                set => ptr = (IntPtr)value;
            }

            /// <summary>
            /// IPv6 address used when <c>type</c> is <c>FWP_BYTE_ARRAY16_TYPE</c>. Layers that use this data type should document which fields
            /// will be passed in host-byte order, network-byte order, etc.
            /// </summary>
            public SafeCoTaskMemStruct<FWP_BYTE_ARRAY16> byteArray16
            {
                // The wrapper over the shared slot does not own the memory. Reading it when type
                // is not FWP_BYTE_ARRAY16_TYPE reinterprets another member's bits as an address.
                get => new(ptr, false);
                // Only the pointer is copied, and the caller still owns the buffer.
                set => ptr = (IntPtr)value;
            }

            /// <summary>Pointer to an encoded buffer used when <c>type</c> is <c>FWP_BYTE_BLOB_TYPE</c>.</summary>
            public SafeCoTaskMemStruct<FWP_BYTE_BLOB> byteBlob
            {
                // The wrapper is created without ownership, so it does not free the memory. The
                // type field decides whether this slot really holds a blob pointer.
                get => new(ptr, false);
                // Only the pointer is copied, so the caller's wrapper must outlive the native
                // call.
                set => ptr = (IntPtr)value;
            }

            /// <summary>Pointer to a security descriptor used when <c>type</c> is <c>FWP_SECURITY_DESCRIPTOR_TYPE</c>.</summary>
            public SafeCoTaskMemStruct<FWP_BYTE_BLOB> sd
            {
                // This reads the same slot as byteBlob. Which of the two applies depends only on
                // the type field.
                get => new(ptr, false);
                // Only the address is stored, and the caller still owns the descriptor blob.
                set => ptr = (IntPtr)value;
            }

            /// <summary>Pointer to token information used when <c>type</c> is <c>FWP_TOKEN_INFORMATION_TYPE</c>.</summary>
            public SafeCoTaskMemStruct<FWP_TOKEN_INFORMATION> tokenInformation
            {
                // The wrapper is created without ownership over the shared pointer slot.
                get => new(ptr, false);
                // Only the address is stored, and the caller keeps ownership of the token
                // information.
                set => ptr = (IntPtr)value;
            }

            /// <summary>
            /// Pointer to the contextual information returned by the <c>FwpmGetAppIdFromFileName0</c> function used when <c>type</c> is
            /// <c>FWP_TOKEN_ACCESS_INFORMATION_TYPE</c>.
            /// </summary>
            public SafeCoTaskMemStruct<FWP_BYTE_BLOB> tokenAccessInformation
            {
                // This reads the same slot and the same layout as byteBlob, with the meaning
                // chosen by type.
                get => new(ptr, false);
                // Only the address is stored, and the caller keeps ownership of the buffer.
                set => ptr = (IntPtr)value;
            }

            /// <summary>Pointer to a byte array used when <c>type</c> is <c>FWP_BYTE_ARRAY6_TYPE</c>.</summary>
            public SafeCoTaskMemStruct<FWP_BYTE_ARRAY6> byteArray6
            {
                // The wrapper is created without ownership over the shared pointer slot.
                get => new(ptr, false);
                // Only the address is stored, and the caller keeps ownership of the array.
                set => ptr = (IntPtr)value;
            }
        }

        /// <summary>
        /// <para>
        /// The <c>FWP_BYTE_BLOB</c> is an untyped encoded buffer that contains a variable length data array whose structure depends on the
        /// context in which it is used.
        /// </para>
        /// </summary>
        [StructLayout(LayoutKind.Explicit), PInvokeData("fwptypes.h", MSDNShortId = "NS:fwptypes.FWP_BYTE_BLOB_")]
        public struct FWP_BYTE_BLOB : IBlob<byte>
        {
            /// <summary>Number of bytes that contain the structure specified by the context.</summary>
            [FieldOffset(0)] public uint size;

            /// <summary>
            /// The pointer sits at offset 8, after the 4-byte size and 4 bytes of padding, to match
            /// the native 64-bit layout. A 32-bit process would need offset 4 instead.
            /// </summary>
            [FieldOffset(8)] private IntPtr ptr;

            /// <summary>
            /// On input, <see cref="SafeMemoryHandle"/> that contains the byte data to be added to the structure. The size of the data is
            /// specified in the <see cref="SafeMemoryHandle.Size"/> property.
            /// </summary>
            /// <value>
            /// The data.
            /// </value>
            public SafeByteArray data
            {
                // This property is write-only. There is no getter, so data read back from the
                // engine must be reached through the size field and the raw layout.
                set
                {
                    // Only the address is copied, so the SafeByteArray must stay alive until the
                    // engine has consumed the blob.
                    ptr = value;
                    // The size is taken from the handle, so a 10-byte array gives size 10. An
                    // empty array gives size 0.
                    size = (uint)value.Size;
                }
            }
        }

        /// <summary>Contains the structure for a filter.</summary>
        [PInvokeData("fwpmtypes.h", MSDNShortId = "NS:fwpmtypes.FWPM_FILTER0_")]
        public struct FWPM_FILTER0
        {
            /// <summary>Unique key for the filter.</summary>
            public Guid filterKey;

            /// <summary>Localizable name and description of the filter.</summary>
            public FWPM_DISPLAY_DATA0 displayData;

            /// <summary>Flags that control how the filter is persisted and how matches occur.</summary>
            public FWPM_FILTER_FLAG flags;

            /// <summary>Provider that manages the filter.</summary>
            public GuidPtr providerKey;

            /// <summary>Arbitrary data that may be supplied by the object's provider.</summary>
            public FWP_BYTE_BLOB providerData;

            /// <summary>Identifier of the layer to where the filter is added.</summary>
            public Guid layerKey;

            /// <summary>Sublayer where the filter is added. The sublayer governs how filters are arbitrated.</summary>
            public Guid subLayerKey;

            /// <summary>
            /// <para>Relative weight of the filter compared to other filters in the same sublayer. Type <see cref="FWP_DATA_TYPE.FWP_UINT64"/> or <see cref="FWP_DATA_TYPE.FWP_UINT8"/>.</para>
            /// </summary>
            public FWP_VALUE0 weight;

            /// <summary>Number of conditions in the filter.</summary>
            public uint numFilterConditions;

            /// <summary>Pointer to an array of conditions.</summary>
            public IntPtr filterCondition;

            /// <summary>Action to apply.</summary>
            public FWPM_ACTION0 action;

            /// <summary>Context associated with the filter.</summary>
            public Union context;

            /// <summary>Reserved for future use.</summary>
            public GuidPtr reserved;

            /// <summary>
            /// Filter identifier. This is an ID that is allocated at runtime by the filter engine. This value is not persisted.
            /// </summary>
            public ulong filterId;

            /// <summary>
            /// The weight assigned by the filter engine to the filter. This is an output value.
            /// </summary>
            public FWP_VALUE0 effectiveWeight;

            /// <summary>
            /// Gets the filter conditions.
            /// </summary>
            public IEnumerable<FWPM_FILTER_CONDITION0> FilterConditions => filterCondition.ToIEnum<FWPM_FILTER_CONDITION0>((int)numFilterConditions);

            /// <summary>Context associated with the filter.</summary>
            [StructLayout(LayoutKind.Explicit)]
            public struct Union
            {
                /// <summary>A provider specific UINT64 value.</summary>
                [FieldOffset(0)] public ulong rawContext;

                /// <summary>A provider context key.</summary>
                [FieldOffset(0)] public Guid providerContextKey;
            }
        }

        /// <summary>
        /// An <c>FWP_CONDITION_VALUE0</c> union contains filter condition values to compare against data provided by the policy-enforced
        /// entity.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, CharSet = CharSet.Unicode), PInvokeData("fwptypes.h", MSDNShortId = "NS:fwptypes.FWP_CONDITION_VALUE0_")]
        public struct FWP_CONDITION_VALUE0
        {
            /// <summary>Type of the data associated with the structure.</summary>
            [FieldOffset(0)] public FWP_DATA_TYPE type;

            /// <summary>
            /// When <c>type</c> is <c>FWP_UINT8</c>, an unsigned 8-bit integer compared against values provided by the policy enforced entity.
            /// </summary>
            [FieldOffset(8)] public byte uint8;

            /// <summary>
            /// When <c>type</c> is <c>FWP_UINT16</c>, an unsigned 16-bit integer compared against values provided by the policy enforced
            /// entity.
            /// </summary>
            [FieldOffset(8)] public ushort uint16;

            /// <summary>
            /// When <c>type</c> is <c>FWP_UINT32</c>, an unsigned 32-bit integer compared against values provided by the policy enforced
            /// entity.
            /// </summary>
            [FieldOffset(8)] public uint uint32;

            /// <summary>
            /// All condition payloads overlap here at offset 8, so only the member that matches
            /// type is meaningful. Writing any property replaces the previous value.
            /// </summary>
            [FieldOffset(8)] private IntPtr ptr;

            /// <summary>
            /// When <c>type</c> is <c>FWP_INT8</c>, a signed 8-bit integer compared against values provided by the policy enforced entity.
            /// </summary>
            [FieldOffset(8)] public sbyte int8;

            /// <summary>
            /// When <c>type</c> is <c>FWP_INT16</c>, a signed 16-bit integer compared against values provided by the policy enforced entity.
            /// </summary>
            [FieldOffset(8)] public short int16;

            /// <summary>
            /// When <c>type</c> is <c>FWP_INT32</c>, a signed 32-bit integer compared against values provided by the policy enforced entity.
            /// </summary>
            [FieldOffset(8)] public int int32;

            /// <summary>
            /// When <c>type</c> is <c>FWP_FLOAT</c>, a floating point value compared against values provided by the policy enforced entity.
            /// </summary>
            [FieldOffset(8)] public float float32;

            /// <summary>
            /// When <c>type</c> is <c>FWP_SID</c>, a SID compared against values provided by the policy enforced entity.
            /// </summary>
            [FieldOffset(8)] public PSID sid;

            /// <summary>
            /// When <c>type</c> is <c>FWP_UNICODE_STRING_TYPE</c>, a unicode string compared against values provided by the policy enforced
            /// entity.
            /// </summary>
            [FieldOffset(8)] public StrPtrUni unicodeString;

            /// <summary>
            /// When <c>type</c> is <c>FWP_UINT64</c>, an unsigned 64-bit integer compared against values provided by the policy enforced entity.
            /// </summary>
            public SafeCoTaskMemStruct<ulong> uint64
            {
                // The wrapper is created without ownership, so reading it never frees the memory
                // behind the condition value.
                get => new(ptr, false);
                // Only the address is stored, so the caller's wrapper must outlive FwpmFilterAdd0
                // or any other native use.
                set => ptr = (IntPtr)value;
            }

            /// <summary>
            /// When <c>type</c> is <c>FWP_INT64</c>, a signed 64-bit integer compared against values provided by the policy enforced entity.
            /// </summary>
            public SafeCoTaskMemStruct<long> int64
            {
                // The wrapper over the shared slot is created without ownership.
                get => new(ptr, false);
                // Only the address is stored, and the caller keeps ownership.
                set => ptr = (IntPtr)value;
            }

            /// <summary>
            /// When <c>type</c> is <c>FWP_DOUBLE</c>, a floating point 64-bit value compared against values provided by the policy enforced
            /// entity.
            /// </summary>
            public SafeCoTaskMemStruct<double> double64
            {
                // The wrapper over the shared slot is created without ownership.
                get => new(ptr, false);
                // Only the address is stored, and the caller keeps ownership.
                set => ptr = (IntPtr)value;
            }

            /// <summary>
            /// When <c>type</c> is <c>FWP_BYTE_ARRAY16_TYPE</c>, an IPv6 address stored in a <c>FWP_BYTE_ARRAY16</c> structure.
            /// </summary>
            public SafeCoTaskMemStruct<FWP_BYTE_ARRAY16> byteArray16
            {
                // The wrapper does not own the memory, so the type field must be
                // FWP_BYTE_ARRAY16_TYPE for this to be meaningful.
                get => new(ptr, false);
                // Only the address is stored, and the caller must keep the address buffer alive.
                set => ptr = (IntPtr)value;
            }

            /// <summary>
            /// When <c>type</c> is <c>FWP_BYTE_BLOB_TYPE</c>, a <c>FWP_BYTE_BLOB</c> structure compared against values provided by the policy
            /// enforced entity.
            /// </summary>
            public SafeCoTaskMemStruct<FWP_BYTE_BLOB> byteBlob
            {
                // The wrapper over the shared slot is created without ownership.
                get => new(ptr, false);
                // Only the address is stored, and the caller keeps ownership of the blob and of
                // the bytes it points to.
                set => ptr = (IntPtr)value;
            }

            /// <summary>
            /// When <c>type</c> is <c>FWP_SECURITY_DESCRIPTOR_TYPE</c>, a security descriptor compared against values provided by the policy
            /// enforced entity.
            /// </summary>
            public SafeCoTaskMemStruct<FWP_BYTE_BLOB> sd
            {
                // This uses the same slot and layout as byteBlob, and the type field selects the
                // meaning.
                get => new(ptr, false);
                // Only the address is stored, and the caller keeps ownership.
                set => ptr = (IntPtr)value;
            }

            /// <summary>
            /// When <c>type</c> is <c>FWP_TOKEN_INFORMATION_TYPE</c>, an <c>FWP_TOKEN_INFORMATION</c> compared against values provided by the
            /// policy enforced entity.
            /// </summary>
            public SafeCoTaskMemStruct<FWP_TOKEN_INFORMATION> tokenInformation
            {
                // The wrapper over the shared slot is created without ownership.
                get => new(ptr, false);
                // Only the address is stored, and the caller keeps ownership.
                set => ptr = (IntPtr)value;
            }

            /// <summary>
            /// When <c>type</c> is <c>FWP_TOKEN_ACCESS_INFORMATION_TYPE</c>, an <c>FWP_BYTE_BLOB</c> structure retrieved by calling
            /// <c>FwpmGetAppIdFromFileName0</c> compared against values provided by the policy enforced entity.
            /// </summary>
            public SafeCoTaskMemStruct<FWP_BYTE_BLOB> tokenAccessInformation
            {
                // This uses the same slot and layout as byteBlob, and the type field selects the
                // meaning.
                get => new(ptr, false);
                // Only the address is stored, and the caller keeps ownership.
                set => ptr = (IntPtr)value;
            }

            /// <summary>
            /// When <c>type</c> is <c>FWP_BYTE_ARRAY6_TYPE</c>, an <c>FWP_BYTE_ARRAY6</c> compared against values provided by the policy
            /// enforced entity.
            /// </summary>
            public SafeCoTaskMemStruct<FWP_BYTE_ARRAY6> byteArray6
            {
                // The wrapper over the shared slot is created without ownership.
                get => new(ptr, false);
                // Only the address is stored, and the caller keeps ownership.
                set => ptr = (IntPtr)value;
            }

            /// <summary>
            /// When <c>type</c> is <c>FWP_V4_ADDR_MASK</c>, <c>v4AddrMask</c> points to an <c>FWP_V4_ADDR_AND_MASK</c> structure that contains
            /// both an IPv4 address and subnet mask.
            /// </summary>
            public SafeCoTaskMemStruct<FWP_V4_ADDR_AND_MASK> v4AddrMask
            {
                // This is valid only when type is FWP_V4_ADDR_MASK. The wrapper does not own the
                // memory.
                get => new(ptr, false);
                // Only the address is stored, so the address-and-mask structure must stay
                // allocated until the filter has been added.
                set => ptr = (IntPtr)value;
            }

            /// <summary>
            /// When <c>type</c> is <c>FWP_V6_ADDR_MASK</c>, <c>v6AddrMask</c> points to an <c>FWP_V6_ADDR_AND_MASK</c> structure that contains
            /// both an IPv6 address and subnet mask.
            /// </summary>
            public SafeCoTaskMemStruct<FWP_V6_ADDR_AND_MASK> v6AddrMask
            {
                // This is valid only when type is FWP_V6_ADDR_MASK. The wrapper does not own the
                // memory.
                get => new(ptr, false);
                // Only the address is stored, and the caller keeps ownership.
                set => ptr = (IntPtr)value;
            }

            /// <summary>
            /// When <c>type</c> is <c>FWP_RANGE_TYPE</c>, <c>rangeValue</c> points to a pair of <c>FWP_VALUE0</c> structures that specify
            /// minimum and maximum values.
            /// </summary>
            public SafeCoTaskMemStruct<FWP_RANGE0> rangeValue
            {
                // This is valid only when type is FWP_RANGE_TYPE. The range's own values may hold
                // pointers that also need to stay alive.
                get => new(ptr, false);
                // Only the address of the range is stored. The caller owns both the range and
                // anything its low and high values point to.
                set => ptr = (IntPtr)value;
            }
        }

        /// <summary>
        /// The <c>FWPM_ACTION0</c> structure controls the action that is taken if a filter is used.
        /// </summary>
        [StructLayout(LayoutKind.Explicit), PInvokeData("fwpmtypes.h", MSDNShortId = "NS:fwpmtypes.FWPM_ACTION0_")]
        public struct FWPM_ACTION0
        {
            /// <summary>The action type.</summary>
            [FieldOffset(0)] public FWP_ACTION_TYPE type;

            /// <summary>The filter type used when the action is not a callout.</summary>
            [FieldOffset(4)] public Guid filterType;

            /// <summary>A GUID that uniquely identifies the registered callout that is used if the filter is matched.</summary>
            [FieldOffset(4)] public Guid calloutKey;
        }

        /// <summary>
        /// The <c>FWPM_FILTER_CONDITION0</c> structure contains information about a filter condition.
        /// </summary>
        [PInvokeData("fwpmtypes.h", MSDNShortId = "NS:fwpmtypes.FWPM_FILTER_CONDITION0_")]
        public struct FWPM_FILTER_CONDITION0
        {
            /// <summary>
            /// <para>A unique key for the field.</para>
            /// </summary>
            public Guid fieldKey;

            /// <summary>
            /// The type of match to apply to the condition.
            /// </summary>
            public FWP_MATCH_TYPE matchType;

            /// <summary>
            /// Condition value that the data should be compared to in order for the filter to be used.
            /// </summary>
            public FWP_CONDITION_VALUE0 conditionValue;
        }

        /// <summary>Contains FWP data types.</summary>
        [PInvokeData("fwptypes.h", MSDNShortId = "NE:fwptypes.FWP_DATA_TYPE_")]
        public enum FWP_DATA_TYPE
        {
            /// <summary>No value is specified.</summary>
            FWP_EMPTY,

            /// <summary>An unsigned 8 bit value.</summary>
            FWP_UINT8,

            /// <summary>An unsigned 16 bit value.</summary>
            FWP_UINT16,

            /// <summary>An unsigned 32 bit value.</summary>
            FWP_UINT32,

            /// <summary>An unsigned 64 bit value.</summary>
            FWP_UINT64,

            /// <summary>A signed 8 bit value.</summary>
            FWP_INT8,

            /// <summary>A signed 16 bit value.</summary>
            FWP_INT16,

            /// <summary>A signed 32 bit value.</summary>
            FWP_INT32,

            /// <summary>A signed 64 bit value.</summary>
            FWP_INT64,

            /// <summary>A 32-bit floating point number. The IEEE format is used.</summary>
            FWP_FLOAT,

            /// <summary>A 64-bit floating point number. The IEEE format is used.</summary>
            FWP_DOUBLE,

            /// <summary>An IPv6 address. The byte order is dependent on the layer where it is used.</summary>
            FWP_BYTE_ARRAY16_TYPE,

            /// <summary>
            /// An untyped encoded buffer. The structure of the buffer is dependent on the context in which it is used.
            /// </summary>
            FWP_BYTE_BLOB_TYPE,

            /// <summary>A SID.</summary>
            FWP_SID,

            /// <summary>A security descriptor.</summary>
            FWP_SECURITY_DESCRIPTOR_TYPE,

            /// <summary>Token information.</summary>
            FWP_TOKEN_INFORMATION_TYPE,

            /// <summary>
            /// Additional contextual information for a process that is being authorized. This is information from
            /// FwpmGetAppIdFromFileName.
            /// </summary>
            FWP_TOKEN_ACCESS_INFORMATION_TYPE,

            /// <summary>A Unicode string.</summary>
            FWP_UNICODE_STRING_TYPE,

            /// <summary>A 6-byte array.</summary>
            FWP_BYTE_ARRAY6_TYPE,

            /// <summary>Use to denote the maximum value for a single type.</summary>
            FWP_SINGLE_DATA_TYPE_MAX = 0xff,

            /// <summary>
            /// An FWP_V4_ADDR_AND_MASK structure that contains both the IPv4 address and subnet mask used to match a value.
            /// </summary>
            FWP_V4_ADDR_MASK = FWP_SINGLE_DATA_TYPE_MAX + 1,

            /// <summary>
            /// An FWP_V6_ADDR_AND_MASK structure that contains both the IPv6 address and subnet mask used to match a value.
            /// </summary>
            FWP_V6_ADDR_MASK,

            /// <summary>
            /// A pair of FWP_VALUE0 structures that specify minimum and maximum values.
            /// </summary>
            FWP_RANGE_TYPE,

            /// <summary>Use to denote the maximum value for a given data type.</summary>
            FWP_DATA_TYPE_MAX
        }

        /// <summary>
        /// The <c>FWP_RANGE0</c> structure represents a range of values. The structure results when the <c>FWP_RANGE_TYPE</c> type is used.
        /// </summary>
        [PInvokeData("fwptypes.h", MSDNShortId = "NS:fwptypes.FWP_RANGE0_")]
        public struct FWP_RANGE0
        {
            /// <summary>
            /// A low-range value.
            /// </summary>
            public FWP_VALUE0 valueLow;

            /// <summary>
            /// A high-range value.
            /// </summary>
            public FWP_VALUE0 valueHigh;
        }
    }
}
