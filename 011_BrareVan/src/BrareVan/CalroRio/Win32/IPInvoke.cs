/*
 * Wraps the Win32 call that converts an interface LUID into its interface index.
 */
namespace BrareVan.CalroRio.Win32;

using System.Net.NetworkInformation;
using Windows.Win32.Foundation;

internal interface IPInvoke
{
    WIN32_ERROR ConvertInterfaceLuidToIndex(
        ulong luid,
        out uint index);
}
