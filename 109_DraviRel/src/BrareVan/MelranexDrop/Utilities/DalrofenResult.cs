/*
 * Result codes returned by start, refresh and file operations, with ResOk (0) for success and each
 * other value naming a specific error kind.
 */
using uniffi.dalrofen;

namespace BrareVan.MelranexDrop.Utilities
{
    public enum DalrofenResult
    {
        ResOk = 0,
        ResError = 1,
        ResInvalidString = 2,
        ResBadInput = 3,
        ResUnknown = 4,
        ResTransferCreate = 5,
        ResNotStarted = 6,
        ResAddrInUse = 7,
        ResInstanceStart = 8,
        ResInstanceStop = 9,
        ResInvalidPrivkey = 10,
        ResDbError = 11,
    }
}
