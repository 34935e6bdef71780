namespace ThreatProtectionService;

/// <summary>
/// Process entry point; the exit code comes straight from the app object's own Main.
/// </summary>
internal static class Program
{
    internal static int Main(string[] args)
    {
        var program = new ThreatProtectionServiceApp();
        // Run as a console process, Ctrl+C (SIGINT) stops the service as the service control manager would.
        Console.CancelKeyPress += (_, e) =>
        {
            e.Cancel = true;
            program.Stop();
        };

        return program.Main(args);
    }
}
