using Microsoft.Extensions.Logging;

namespace LorbeRel.Shared;

public static class FileUtils
{
    /// <summary>
    /// Creates the folder that the file at filePath goes in.
    /// </summary>
    public static void CreateFolderIfNonExisting(string filePath, ILogger logger)
    {
        var folder = Path.GetDirectoryName(filePath);
        if (string.IsNullOrEmpty(folder) || Directory.Exists(folder))
            return;

        logger.LogInformation("Creating folder {Folder}", folder);
        Directory.CreateDirectory(folder);
    }

    public static void DeleteFileSafe(string filePath)
    {
        if (File.Exists(filePath))
            File.Delete(filePath);
    }
}
