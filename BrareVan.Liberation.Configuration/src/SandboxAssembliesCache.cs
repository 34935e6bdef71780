using System.Reflection;

namespace BrareVan.Liberation.Configuration;

/// <summary>
/// Entry assembly facts read once at startup (Initialize), so later calls need no reflection.
/// Until Initialize runs, the process's entry assembly and main module are used.
/// </summary>
public static class SandboxAssembliesCache
{
    private static Assembly? _entryAssembly;
    private static string? _executablePath;

    public static string ExecutablePath =>
        _executablePath ?? Environment.ProcessPath ?? string.Empty;

    public static void Initialize(Assembly assembly, string? executablePath)
    {
        _entryAssembly = assembly;
        _executablePath = executablePath;
    }

    public static string EntryAssemblyLocation() => EntryAssembly.Location;

    public static string EntryAssemblyDirectory() =>
        Path.GetDirectoryName(EntryAssemblyLocation()) is { Length: > 0 } directory ? directory : AppContext.BaseDirectory;

    public static Version EntryAssemblyVersionObject() => EntryAssembly.GetName().Version ?? new Version(0, 0);

    public static string EntryAssemblyVersion() => EntryAssemblyVersionObject().ToString();

    private static Assembly EntryAssembly =>
        _entryAssembly ?? Assembly.GetEntryAssembly() ?? typeof(SandboxAssembliesCache).Assembly;
}
