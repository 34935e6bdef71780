/*
 * Adds the inclusion predicates of every other configuration marked final to this configuration as
 * exclusions. Events claimed by a final file therefore do not also land in this one.
 */
using System.Collections.Generic;
using System.Linq;

namespace BrareVan.Infrastructure.Logging.File.Extensions;

internal static class FileConfigurationExtensions
{
    public static FileConfiguration ExcludeFinalSinks(
        this FileConfiguration fileConfiguration,
        IEnumerable<FileConfiguration> allConfigurations)
    {
        // The self-check compares references. Each call appends the predicates again, because
        // Exclude never removes duplicates.
        foreach (var predicate in allConfigurations
            .Where(f => f != fileConfiguration && f.IsFinal)
            .SelectMany(f => f.GetInclusions()))
        {
            fileConfiguration.Exclude(predicate);
        }

        return fileConfiguration;
    }
}
