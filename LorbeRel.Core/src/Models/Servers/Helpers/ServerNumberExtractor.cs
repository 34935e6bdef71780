namespace LorbeRel.Core.Models.Servers.Helpers;

public static class ServerNumberExtractor
{
    /// <summary>
    /// Reads the number after the last '#' of a server name ("Germany #123" gives 123); null when
    /// the name has no such number.
    /// </summary>
    public static int? ExtractServerNumber(string? serverName)
    {
        var hashIndex = serverName?.LastIndexOf('#') ?? -1;
        if (hashIndex < 0)
        {
            return null;
        }

        var digits = new string(serverName![(hashIndex + 1)..].TrimStart().TakeWhile(char.IsDigit).ToArray());
        return int.TryParse(digits, out var number) ? number : null;
    }
}
