namespace LorbeRel.Shared;

public static class PathExtensions
{
    /// <summary>
    /// Creates the directory, with any missing parents, unless it exists.
    /// </summary>
    public static void EnsureDirectoryExists(this string? directoryPath)
    {
        if (!string.IsNullOrEmpty(directoryPath))
            Directory.CreateDirectory(directoryPath);
    }
}
