/*
 * Holds the one flag that requests deletion of an open file once its handles close.
 */
namespace BrareVan.Liberation.OS.Native.PInvoke;

// https://learn.microsoft.com/en-us/windows-hardware/drivers/ddi/wdm/ns-wdm-_file_disposition_information
internal struct FILE_DISPOSITION_INFORMATION
{
    internal bool DeleteFile;
}
