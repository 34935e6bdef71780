/*
 * Byte-sized mains power state: off, on, or 0xFF when unknown.
 */
namespace BrareVan.Liberation.OS.Native.PInvoke;

public enum ACLineStatus : byte
{
    Offline = 0x00,
    Online = 0x01,
    Unknown = 0xFF
}
