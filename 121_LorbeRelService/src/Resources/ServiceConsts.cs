/*
 * Exposes the crash-reporting API key from ConstResources as a static field.
 */
namespace LorbeRel.Service.Resources;

public static class ServiceConsts
{
    public static readonly string CrashReportingApiKey = LorbeRel.Resources.Properties.ConstResources.CrashReportingApiKey;
}
