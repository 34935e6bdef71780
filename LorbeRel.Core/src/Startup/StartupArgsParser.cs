using System.Reflection;
using CommandLine;
using LorbeRel.Core.Contracts.Interfaces.Startup;

namespace LorbeRel.Core.Startup;

public class StartupArgsParser : IStartupArgsParser
{
    public T? Parse<T>(string[] args) where T : class
    {
        T? parsed = null;
        // Unknown arguments are skipped, so other features' arguments don't fail the parse.
        using var parser = new Parser(settings => settings.IgnoreUnknownArguments = true);
        // A verb type ("meshnet --send ...") only parses when its verb comes first.
        if (typeof(T).GetCustomAttribute<VerbAttribute>() is null)
            parser.ParseArguments<T>(args).WithParsed(x => parsed = x);
        else
            parser.ParseArguments(args, typeof(T)).WithParsed<T>(x => parsed = x);
        return parsed;
    }
}
