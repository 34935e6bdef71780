/*
 * Flag values matching Win32 LOAD_LIBRARY_SEARCH constants, combinable to select DLL search
 * locations.
 */
namespace BrareVan.AppHost.Core.Native.Data;

[Flags]
public enum DefaultDllDirectories : int
{
    LOAD_LIBRARY_SEARCH_USER_DIRS = 0x00000400,
    LOAD_LIBRARY_SEARCH_SYSTEM32 = 0x00000800,
    LOAD_LIBRARY_SEARCH_APPLICATION_DIR = 0x00000200,
    LOAD_LIBRARY_SEARCH_DEFAULT_DIRS = 0x00001000
}
