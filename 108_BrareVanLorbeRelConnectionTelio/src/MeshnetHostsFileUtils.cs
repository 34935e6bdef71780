using System.Collections.Generic;
using System.IO;
using System.Linq;
using BrareVan.LorbeRel.NetworkConfiguration.Results;

namespace BrareVan.LibTelio.Common;

/// <summary>
/// Keeps the meshnet peers' names in the system hosts file, between two marker lines, so that
/// RemoveRules takes out exactly what AddRules wrote. Keys are peer names, values their addresses.
/// </summary>
public class MeshnetHostsFileUtils : IMeshnetHostsFileUtils
{
    private const string BeginMarker = "# BEGIN meshnet peers";
    private const string EndMarker = "# END meshnet peers";
    private readonly string _hostsPath;

    public MeshnetHostsFileUtils()
        : this(OperatingSystem.IsWindows()
            ? Path.Combine(Environment.SystemDirectory, "drivers", "etc", "hosts")
            : Path.Combine(Path.GetTempPath(), "meshnet-hosts"))
    {
    }

    public MeshnetHostsFileUtils(string hostsPath) => _hostsPath = hostsPath;

    public Result<bool> AddRules(Dictionary<string, string> meshPeers) =>
        Write(ReadOwnLinesRemoved().Append(BeginMarker)
            .Concat(meshPeers.Select(p => $"{p.Value} {p.Key}"))
            .Append(EndMarker));

    public Result<bool> RemoveRules() => Write(ReadOwnLinesRemoved());

    public Result<bool> IsDomainMapped(string domainName)
    {
        try
        {
            var mapped = File.Exists(_hostsPath) && File.ReadLines(_hostsPath)
                .Select(l => l.Split('#')[0].Split(' ', '\t', StringSplitOptions.RemoveEmptyEntries))
                .Any(parts => parts.Skip(1).Contains(domainName, StringComparer.OrdinalIgnoreCase));
            return Result<bool>.Ok(mapped);
        }
        catch (IOException e)
        {
            return Result<bool>.Error(e.Message, ErrorCode.IOError);
        }
    }

    private IEnumerable<string> ReadOwnLinesRemoved()
    {
        if (!File.Exists(_hostsPath))
            return [];
        var lines = File.ReadAllLines(_hostsPath).ToList();
        var begin = lines.IndexOf(BeginMarker);
        var end = lines.IndexOf(EndMarker);
        if (begin >= 0 && end >= begin)
            lines.RemoveRange(begin, end - begin + 1);
        return lines;
    }

    private Result<bool> Write(IEnumerable<string> lines)
    {
        try
        {
            File.WriteAllLines(_hostsPath, lines.ToList());
            return Result<bool>.Ok(true);
        }
        catch (Exception e) when (e is IOException or UnauthorizedAccessException)
        {
            return Result<bool>.Error(e.Message, ErrorCode.IOError);
        }
    }
}
