/*
 * Creates typed loggers through FallbackLoggerFactory, all sharing one LogPathInfo built from the
 * service logs folder, "LorbeRel" and "service".
 */
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging;

namespace LorbeRel.Service.Logging;

internal static class ServiceFallbackLoggerFactory
{
    private static readonly LogPathInfo _pathInfo = new(ServiceLogsPaths.ApplicationDataPath, "LorbeRel", "service");

    public static ILogger<T> Create<T>()
    {
        return FallbackLoggerFactory.CreateLogger<T>(in _pathInfo);
    }
}
