/*
 * Parses the process's own command line when Initialize is called; until then Arguments is null,
 * so Initialize must run before anything reads it.
 */
using System;

namespace BrareVan.TelriRen.Shared.Startup;

public class StartupArgumentsAccessor : IStartupArgumentsAccessor
{
    public IStartupArgs Arguments { get; private set; }

    private readonly IStartupArgsParser _parser;

    public StartupArgumentsAccessor(IStartupArgsParser parser)
    {
        _parser = parser;
    }

    public void Initialize()
    {
        var cmdArgsArray = Environment.GetCommandLineArgs();

        var parsedArgs = _parser.Parse(cmdArgsArray);

        Arguments = parsedArgs;
    }
}
