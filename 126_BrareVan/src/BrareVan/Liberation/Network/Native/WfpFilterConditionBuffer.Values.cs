using System;
using Windows.Win32.NetworkManagement.WindowsFilteringPlatform;

namespace BrareVan.Liberation.Network.Native;

internal sealed unsafe partial class WfpFilterConditionBuffer
{
    /// <summary>
    /// Values that do not fit the union (64-bit numbers, blobs, address masks) are copied into
    /// memory this buffer owns and frees on Dispose.
    /// </summary>
    private FWP_CONDITION_VALUE0 CreateValue(WfpFilterCondition condition)
    {
        var value = new FWP_CONDITION_VALUE0();
        switch (condition.DataType)
        {
            case WfpConditionDataType.Empty:
                value.type = FWP_DATA_TYPE.FWP_EMPTY;
                break;
            case WfpConditionDataType.UInt8:
                value.type = FWP_DATA_TYPE.FWP_UINT8;
                value.Anonymous.uint8 = (byte)condition.NumericValue;
                break;
            case WfpConditionDataType.UInt16:
                value.type = FWP_DATA_TYPE.FWP_UINT16;
                value.Anonymous.uint16 = (ushort)condition.NumericValue;
                break;
            case WfpConditionDataType.UInt32:
                value.type = FWP_DATA_TYPE.FWP_UINT32;
                value.Anonymous.uint32 = (uint)condition.NumericValue;
                break;
            case WfpConditionDataType.UInt64:
                value.type = FWP_DATA_TYPE.FWP_UINT64;
                value.Anonymous.uint64 = AllocateT<ulong>();
                *value.Anonymous.uint64 = condition.NumericValue;
                break;
            case WfpConditionDataType.ByteBlob:
                var bytes = condition.Bytes ?? [];
                var blob = AllocateT<FWP_BYTE_BLOB>();
                blob->size = (uint)bytes.Length;
                blob->data = (byte*)Allocate(bytes.Length);
                bytes.CopyTo(new Span<byte>(blob->data, bytes.Length));
                value.type = FWP_DATA_TYPE.FWP_BYTE_BLOB_TYPE;
                value.Anonymous.byteBlob = blob;
                break;
            case WfpConditionDataType.V4AddressMask:
                var v4 = AllocateT<FWP_V4_ADDR_AND_MASK>();
                v4->addr = condition.Address;
                v4->mask = condition.Mask;
                value.type = FWP_DATA_TYPE.FWP_V4_ADDR_MASK;
                value.Anonymous.v4AddrMask = v4;
                break;
            case WfpConditionDataType.V6AddressMask:
                var v6 = AllocateT<FWP_V6_ADDR_AND_MASK>();
                (condition.Bytes ?? []).AsSpan().CopyTo(v6->addr);
                v6->prefixLength = condition.PrefixLength;
                value.type = FWP_DATA_TYPE.FWP_V6_ADDR_MASK;
                value.Anonymous.v6AddrMask = v6;
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(condition), condition.DataType, "Unsupported condition data type");
        }

        return value;
    }
}
