// Stand-in for Windows process trust (OpenProcess + WinVerifyTrust signer check in DefaultProcessTrust),
// which can't run off Windows. Compiled into BrareVan.Communication.Pipes; picked when !OperatingSystem.IsWindows().
// Trusts a pipe peer when it runs under the same user as this process (read from /proc).
using System.Security.Principal;
using BrareVan.Communication.PipeTypes.Trust;

namespace BrareVan.Communication.Pipes;

public sealed class SameUserProcessTrust : IProcessTrust, IProcessInfo
{
    private readonly string? _uid = ReadUid("self");

    public bool IsTrusted(int foreignProcessId, SecurityIdentifier foreignOwnerGroup) =>
        _uid != null && ReadUid(foreignProcessId.ToString()) == _uid;

    public ProcessLogInfo GetLogInfo(int foreignProcessId)
    {
        try
        {
            var exe = File.ResolveLinkTarget($"/proc/{foreignProcessId}/exe", false)?.FullName;
            return new ProcessLogInfo(foreignProcessId, Path.GetFileName(exe) ?? "unknown");
        }
        catch (Exception)
        {
            return new ProcessLogInfo(foreignProcessId, "unknown");
        }
    }

    public string GetTrustInfo() => $"ProcessTrust based on the same user (uid {_uid})";

    /// <summary>
    /// The real user id from /proc/&lt;pid&gt;/status, or null when the process is gone.
    /// </summary>
    private static string? ReadUid(string process)
    {
        try
        {
            var line = File.ReadLines($"/proc/{process}/status").FirstOrDefault(l => l.StartsWith("Uid:", StringComparison.Ordinal));
            return line?.Split('\t', StringSplitOptions.RemoveEmptyEntries).ElementAtOrDefault(1);
        }
        catch (IOException)
        {
            return null;
        }
    }
}
