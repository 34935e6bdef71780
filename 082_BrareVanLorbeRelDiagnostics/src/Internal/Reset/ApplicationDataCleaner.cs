using System;
using System.IO;
using Microsoft.Extensions.Logging;
using BrareVan.Liberation.OS.FileSystem;
using BrareVan.LorbeRel.Diagnostics.Internal.Abstract;

namespace BrareVan.LorbeRel.Diagnostics.Internal.Reset;

/// <summary>
/// Deletes a data folder with everything in it; a missing folder is left as it is and a failure
/// is logged.
/// </summary>
public class ApplicationDataCleaner(ILogger<ApplicationDataCleaner> logger) : IApplicationDataCleaner
{
    public void DeleteAppData(string localAppDataFolder) => Delete(localAppDataFolder);

    public void DeleteServiceData(string serviceDataFolder) => Delete(serviceDataFolder);

    public void DeleteDiagnosticsReports(string diagnosticsReportsFolder) => Delete(diagnosticsReportsFolder);

    private void Delete(string folder)
    {
        try
        {
            if (Directory.Exists(folder))
            {
                ReparsePointAwareDeleter.DeleteDirectoryRecursively(folder);
                logger.LogInformation("Deleted {folder}", folder);
            }
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Failed to delete {folder}", folder);
        }
    }
}
