namespace ThreatProtectionService;

/// <summary>
/// Process entry point; the exit code comes straight from the app object's own Main.
/// </summary>
internal static class Program
{
    internal static int Main(string[] args)
    {
        var program = new ThreatProtectionServiceApp();

        return program.Main(args);
    }
}
