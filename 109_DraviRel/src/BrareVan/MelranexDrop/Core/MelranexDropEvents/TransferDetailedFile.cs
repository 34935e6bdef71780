/*
 * Value record pairing a file's string index with its path and size.
 */
namespace BrareVan.MelranexDrop.Core.MelranexDropEvents
{
    public record struct TransferDetailedFile(string Index, string Path, long Size);
}
