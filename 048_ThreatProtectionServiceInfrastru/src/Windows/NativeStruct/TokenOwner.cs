using System;

namespace ThreatProtectionService.Infrastructure.Windows.NativeStruct;

/// <summary>
/// Interop structure with one pointer field, Owner, for a native token owner.
/// </summary>
public struct TokenOwner
{
    public IntPtr Owner;
}
