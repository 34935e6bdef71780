namespace ThreatProtectionService.Core.Resources;

/// <summary>
/// Crash reporting endpoints; this build points them at this machine.
/// </summary>
public static class ConstResources
{
    public static string BugsnagApiKey => Environment.GetEnvironmentVariable("TP_BUGSNAG_API_KEY") ?? string.Empty;
    public static string BugsnagEndpoint => Environment.GetEnvironmentVariable("TP_BUGSNAG_ENDPOINT") ?? "http://127.0.0.1:9/notify";
    public static string BugsnagSessionEndpoint => Environment.GetEnvironmentVariable("TP_BUGSNAG_SESSION_ENDPOINT") ?? "http://127.0.0.1:9/sessions";
}
