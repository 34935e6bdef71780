using System;
using System.IO;
using BrareVan.Liberation.Configuration;

namespace LorbeRel.Service.Logging;

public static class ServiceLogsPaths
{
    /// <summary>
    /// Under the machine-wide app folder (ApplicationPaths, as the TP service logs), so the path is
    /// shared by all users rather than being per-user.
    /// </summary>
    internal static readonly string ApplicationDataPath = Path.Combine(ApplicationPaths.CommonAppData, "logs");
}
