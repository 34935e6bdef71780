/*
 * Deletes the Visual C++ runtime folder given by Paths.VisualCppRuntimeFolder and everything in
 * it. A missing folder is skipped quietly, and any error is logged rather than thrown.
 */
using System;
using System.IO;
using Microsoft.Extensions.Logging;
using BrareVan.Liberation.OS.FileSystem;
using BrareVan.LorbeRel.Diagnostics.Common;

namespace BrareVan.LorbeRel.Diagnostics;

public class VisualCppRuntimeReset
{
    /// <summary>
    /// The path is read once, when the type is first initialised, and reused by every call.
    /// </summary>
    private static readonly string _visualCppRuntimeFolder = Paths.VisualCppRuntimeFolder;

    private readonly ILogger<VisualCppRuntimeReset> _logger;

    public VisualCppRuntimeReset(ILogger<VisualCppRuntimeReset> logger)
    {
        _logger = logger;
    }

    public void Execute()
    {
        try
        {
            // If the folder disappears between this check and the delete, the exception is caught
            // and logged below.
            if (!Directory.Exists(_visualCppRuntimeFolder))
            {
                return;
            }

            ReparsePointAwareDeleter.DeleteDirectoryRecursively(_visualCppRuntimeFolder);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to delete Visual C++ runtime folder");
        }
    }
}
