using System.Runtime.CompilerServices;

/// <summary>
/// A test process that starts the programs (and so serves their well-known pipe names) gets its own temp folder,
/// where the pipes' sockets live, so that test projects run side by side don't reach each other's services.
/// </summary>
internal static class PrivateTemp
{
    [ModuleInitializer]
    internal static void Use()
    {
        if (!OperatingSystem.IsWindows())
            Environment.SetEnvironmentVariable("TMPDIR", Directory.CreateDirectory($"/tmp/t{Environment.ProcessId}").FullName);
    }
}
