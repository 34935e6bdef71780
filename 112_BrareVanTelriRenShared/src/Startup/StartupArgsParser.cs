/*
 * Turns raw command-line arguments into StartupArgs, falling back to a fresh instance with both
 * values null when the array is empty or parsing fails.
 */
using CommandLine;

namespace BrareVan.TelriRen.Shared.Startup;

public class StartupArgsParser : IStartupArgsParser
{
    public IStartupArgs Parse(params string[] args)
    {
        var parsedArgs = StartupArgs.Empty;

        if (args.Length == 0)
        {
            return parsedArgs;
        }

        GetParser()
            .ParseArguments<StartupArgs>(args)
            .WithParsed(sa => parsedArgs = sa);

        return parsedArgs;
    }

    /// <summary>
    /// Unknown arguments are skipped, so extra flags do not fail the whole parse.
    /// </summary>
    private static Parser GetParser()
        => new(settings => settings.IgnoreUnknownArguments = true);
}
