using System;
using System.IO;

namespace LorbeRel.Service.Logging;

public static class ServiceLogsPaths
{
    /// <summary>
    /// Under the machine-wide CommonApplicationData folder, so the path is shared by all users
    /// rather than being per-user.
    /// </summary>
    internal static readonly string ApplicationDataPath =
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "LorbeRel", "logs");
}
