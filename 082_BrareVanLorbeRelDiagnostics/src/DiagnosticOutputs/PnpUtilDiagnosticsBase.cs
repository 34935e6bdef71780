/*
 * Runs pnputil.exe with the given arguments and wraps its result in a Markdown code block for
 * derived diagnostics classes. There is no cancellation token, so the call waits until pnputil
 * exits.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Liberation.OS.Processing;

namespace BrareVan.LorbeRel.Diagnostics.DiagnosticOutputs
{
    public abstract class PnpUtilDiagnosticsBase
    {
        protected static async Task<IEnumerable<string>> ExecutePnpUtil(params string[] args)
        {
            var executionResult = await ProcessStarter.RunSystemCommand(
                       "pnputil.exe",
                       args,
                       CancellationToken.None);

            // On failure the block combines trimmed standard output, error output and the exit
            // code, separated by CRLF; on success it holds standard output only.
            if (!executionResult.Succeeded)
            {
                return [$"{executionResult.Output.Trim()}\r\n{executionResult.ErrorOutput}\r\nExit code: {executionResult.ExitCode}".ToMarkdownCodeBlock()];
            }

            return [executionResult.Output.ToMarkdownCodeBlock()];
        }
    }
}
