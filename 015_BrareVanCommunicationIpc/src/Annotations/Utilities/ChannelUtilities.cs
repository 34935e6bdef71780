using System;
using System.IO;
using System.Linq;

namespace BrareVan.Communication.Ipc.Annotations.Utilities;

public static class ChannelUtilities
{
    /// <summary>Whether a server listens on the pipe <paramref name="channelName"/> of this machine.</summary>
    public static bool Exists(string channelName) =>
        OperatingSystem.IsWindows()
            ? File.Exists(@"\\.\pipe\" + channelName)
            : GrpcDotNetNamedPipes.NamedPipeChannel.Exists(channelName);

    /// <summary>The pipes served on this machine.</summary>
    public static string[] Names() =>
        OperatingSystem.IsWindows()
            ? Directory.GetFiles(@"\\.\pipe\").Select(Path.GetFileName).OfType<string>().ToArray()
            : GrpcDotNetNamedPipes.NamedPipeChannel.ListPipes();
}
