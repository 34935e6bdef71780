/*
 * Chooses the JSON file a migration is seeded from. One method takes the most recently written
 * JSON file in a directory; the other takes a named file from the highest version-named
 * subdirectory. Both return the builder unchanged when the directory does not exist.
 */
using System;
using System.IO;
using BrareVan.Infrastructure.Settings.Sqlite.Migrations;

namespace BrareVan.Infrastructure.Settings.Sqlite.Extensions;

public static class MigrationConfigurationBuilderExtensions
{
    public static MigrationConfigurationBuilder FromLatestJsonFile(this MigrationConfigurationBuilder builder, string directoryPath)
    {
        if (!Directory.Exists(directoryPath))
        {
            return builder;
        }

        // If the directory holds no JSON files, latestFile stays empty and is still passed to
        // FromJson.
        var latestFile = string.Empty;
        var latestWriteTime = DateTime.MinValue;
        foreach (var file in Directory.EnumerateFiles(directoryPath, "*.json"))
        {
            var writeTime = File.GetLastWriteTimeUtc(file);
            // The strict comparison keeps the first file enumerated when two files share the same
            // write time.
            if (writeTime > latestWriteTime)
            {
                latestFile = file;
                latestWriteTime = writeTime;
            }
        }

        return builder.FromJson(latestFile);
    }

    public static MigrationConfigurationBuilder FromLatestVersionedDirectory(this MigrationConfigurationBuilder builder, string directoryPath, string filename)
    {
        if (!Directory.Exists(directoryPath))
        {
            return builder;
        }

        var latestVersion = new Version();
        string? latestFile = null;
        foreach (var directory in Directory.GetDirectories(directoryPath))
        {
            // Skips folder names that don't parse as a Version, such as "beta", and folders that
            // aren't newer than the current best. "10.0" beats "9.0" by version order, not text
            // order, and because the search starts from 0.0 a folder named "0.0" is never chosen.
            if (!Version.TryParse(new DirectoryInfo(directory).Name, out var version) || version <= latestVersion)
            {
                continue;
            }

            var jsonConfigFile = Path.Combine(directory, filename);
            // A newer folder that lacks the file is skipped, so an older folder that has it can
            // still win.
            if (!File.Exists(jsonConfigFile))
            {
                continue;
            }

            latestVersion = version!;
            latestFile = jsonConfigFile;
        }

        return latestFile is not null
            ? builder.FromJson(latestFile)
            : builder;
    }
}
