using System;
using System.IO;
using System.Linq;

namespace BrareVan.Communication.Ipc.Annotations.Utilities;

public static class ChannelUtilities
{
    /// <summary>Off Windows a pipe is the Unix socket "CoreFxPipe_&lt;name&gt;:0" in the temp folder, as the pipe server binds it.</summary>
    private const string SocketPrefix = "CoreFxPipe_", SocketSuffix = ":0";

    /// <summary>Whether a server listens on the pipe <paramref name="channelName"/> of this machine.</summary>
    public static bool Exists(string channelName) =>
        OperatingSystem.IsWindows()
            ? File.Exists(@"\\.\pipe\" + channelName)
            : File.Exists(Path.Combine(Path.GetTempPath(), SocketPrefix + channelName.Replace('\\', '_').Replace('/', '_') + SocketSuffix));

    /// <summary>The pipes served on this machine.</summary>
    public static string[] Names() =>
        OperatingSystem.IsWindows()
            ? Directory.GetFiles(@"\\.\pipe\").Select(Path.GetFileName).OfType<string>().ToArray()
            : Directory.GetFiles(Path.GetTempPath(), SocketPrefix + "*" + SocketSuffix).Select(path => Path.GetFileName(path)[SocketPrefix.Length..^SocketSuffix.Length]).ToArray();
}
