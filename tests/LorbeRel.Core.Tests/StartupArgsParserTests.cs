using CommandLine;
using LorbeRel.Core.Contracts.Models.Startup;
using LorbeRel.Core.Startup;

namespace LorbeRel.Core.Tests;

public class StartupArgsParserTests
{
    [Verb("meshnet")]
    public class VerbArgs
    {
        [Option("send")]
        public string? Send { get; set; }
    }

    [Test]
    public void LaunchFlagIsReadAmongOtherFeaturesArguments()
    {
        var parsed = new StartupArgsParser().Parse<LaunchArguments>(["--unknown", "--accept-data-consent"]);

        Assert.That(parsed!.AcceptDataConsent, Is.True);
    }

    [Test]
    public void VerbArgumentsParseOnlyAfterTheirVerb()
    {
        var parser = new StartupArgsParser();

        Assert.That(parser.Parse<VerbArgs>(["meshnet", "--send", "a.txt"])!.Send, Is.EqualTo("a.txt"));
        Assert.That(parser.Parse<VerbArgs>(["--send", "a.txt"]), Is.Null);
    }
}
