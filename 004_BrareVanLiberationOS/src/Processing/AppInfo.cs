namespace BrareVan.Liberation.OS.Processing;

/// <summary>
/// Describes an application to act on by its path, name, start arguments and kind.
/// </summary>
public class AppInfo(string path, string name, string startupArgs, AppType appType, string? account = null)
{
    /// <summary>The account a service runs under, for service rules.</summary>
    public string? Account { get; } = account;

    public string Path { get; } = path;

    public string StartupArgs { get; } = startupArgs;

    public AppType AppType { get; } = appType;

    public string Name { get; } = name;
}
