using System;
using BrareVan.Liberation.Network.Firewall.WFP;

namespace BrareVan.Liberation.Network.Native
{
    /// <summary>
    /// Wfp Condition Data Type.
    /// </summary>
    internal enum WfpConditionDataType
    {
        /// <summary>
        /// Listed in the order of the native data type values; each value must equal the
        /// native number passed to WFP.
        /// </summary>
        Empty = 0,
        UInt8,
        UInt16,
        UInt32,
        UInt64,
        ByteBlob = 12,
        V4AddressMask = 0x100,
        V6AddressMask = 0x101,
    }
}
