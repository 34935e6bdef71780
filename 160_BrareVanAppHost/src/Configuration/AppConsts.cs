/*
 * Fixed host settings: logs below Information are dropped, the hosted load context has a name, and
 * unloading that context is turned off.
 */
using Microsoft.Extensions.Logging;

namespace BrareVan.AppHost.Configuration;

internal static class AppConsts
{
    public static LogLevel MinLogsLevel => LogLevel.Information;

    public const string HostedAssemblyLoadContextName = "HostedApp";

    public const bool EnableUnloadingOfHostContext = false;
}
