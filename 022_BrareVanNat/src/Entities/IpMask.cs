/*
 * Provides 32-bit masks: TwoBytes clears the low two bytes, and OneByte clears only the lowest
 * byte.
 */
namespace BrareVan.Nat.Entities;

public enum IpMask : uint
{
    TwoBytes = 0xFFFF_0000,
    OneByte = 0xFFFF_FF00
}
