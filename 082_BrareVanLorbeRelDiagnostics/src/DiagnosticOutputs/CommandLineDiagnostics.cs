using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Liberation.OS.Processing;
using BrareVan.LorbeRel.Diagnostics.Internal.CommandLineDiagnostics;

namespace BrareVan.LorbeRel.Diagnostics.DiagnosticOutputs;

/// <summary>
/// Runs the planned commands one after another and puts each one's description, command line and
/// output into the report; a failed run keeps its error output and exit code.
/// </summary>
internal class CommandLineDiagnostics(ILogger<CommandLineDiagnostics> logger, CommandDescription[] plan) : IDiagnostics
{
    public async Task<IEnumerable<string>> Output()
    {
        var lines = new List<string>();
        foreach (var command in plan)
        {
            var commandLine = $"{command.Command} {string.Join(" ", command.Arguments)}";
            logger.LogInformation("Running {commandLine}", commandLine);
            var result = await ProcessStarter.RunSystemCommand(command.Command, command.Arguments, CancellationToken.None);
            var output = result.Succeeded
                ? result.Output
                : $"{result.Output.Trim()}\r\n{result.ErrorOutput}\r\nExit code: {result.ExitCode}";
            lines.Add(command.Description.ToMarkdownItalic());
            lines.Add($"{commandLine}\r\n{output}".ToMarkdownCodeBlock());
        }

        return lines;
    }
}
