using BrareVan.AppHost.Abstract.Configuration;
using BrareVan.AppHost.Configuration;
using BrareVan.AppHost.Core.Native;
using BrareVan.AppHost.Core.Native.Data;

namespace BrareVan.AppHost;

internal static class Program
{
    private static IAppHostInstanceFactory? _instanceFactory;
    private static Launcher? _launcher;

    private static async Task<int> Main(string[] args)
    {
        ConfigureDllPaths();
        _instanceFactory = new AppHostInstanceFactory();
        try
        {
            _launcher = new Launcher(_instanceFactory);
            return await _launcher.LaunchAsync(args);
        }
        finally
        {
            // The log's queued lines are written before the process exits.
            _instanceFactory.GetLoggerFactory().Dispose();
        }
    }

    // The virtue of this function is to provide soft protection against hijacking of dlls loaded during apphost execution.
    // This prevents from loading apphost dependencies from the current working directory that is managed by external tools.
    // Complete information about protection can be found under the following link:
    // https://learn.microsoft.com/en-us/windows/win32/dlls/dynamic-link-library-search-order#factors-that-affect-searching
    private static void ConfigureDllPaths()
    {
        WinApi.SetDefaultDllDirectories(DefaultDllDirectories.LOAD_LIBRARY_SEARCH_SYSTEM32 | DefaultDllDirectories.LOAD_LIBRARY_SEARCH_USER_DIRS);
        
        // Passing an empty string removes the current working directory from the DLL search order,
        // dropping any directory added earlier.
        WinApi.ResetDllLoadPath(string.Empty);
    }
}
