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
        /// Listed in the order of the native data type values, so each value follows from its
        /// place; reordering or inserting members changes the numbers passed to WFP.
        /// </summary>
        Empty = 0,
        UInt8,
        UInt16,
        UInt32,
        UInt64,
        ByteBlob,
        V4AddressMask,
        V6AddressMask,
    }
}
