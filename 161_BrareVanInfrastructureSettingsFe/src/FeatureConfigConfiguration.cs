namespace BrareVan.Infrastructure.Settings.FeatureConfig;

/// <summary>
/// Where the feature config files are cached and which of them to serve. With no files listed,
/// every cached "*.json" is served under its file name as prefix.
/// </summary>
public class FeatureConfigConfiguration
{
    public string Path { get; set; } = null!;

    /// <summary>
    /// App version settings are matched against; the entry assembly's when not set.
    /// </summary>
    public Version? Version { get; set; }

    public List<FeatureConfigFile> Files { get; set; } = [];

    public FeatureConfigConfiguration AddFile(FeatureConfigFile file)
    {
        Files.Add(file);
        return this;
    }
}

public sealed class FeatureConfigFile
{
    public string Name { get; set; } = string.Empty;

    /// <summary>
    /// Features appear as "Name:Feature" instead of "Feature".
    /// </summary>
    public bool UseNameAsPrefix { get; set; }

    public static FeatureConfigFile NameAsPrefix(string name) => new() { Name = name, UseNameAsPrefix = true };

    public static FeatureConfigFile WithoutPrefix(string name) => new() { Name = name };
}
