/*
 * Runs a list of shell commands in parallel and returns each command's captured output in the
 * order the commands were added. Each output block starts with a separator line and the command's
 * description. Output pairs every command with its index, runs ExecuteWithLog for each one through
 * PLINQ, then sorts the results by that index, so the order in which commands finish never changes
 * the order of the results. Execution failures and exceptions come back as text entries instead of
 * being thrown, so one bad command does not stop the others.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;
using BrareVan.Liberation.OS.Processing;
using BrareVan.Liberation.Shared;

namespace BrareVan.Liberation.Diagnostics.Diagnostics.DiagnosticOutputs
{
    public class CommandLineDiagnostics : IDiagnostics
    {
        private readonly ILogger _logger;

        /// <summary>
        /// Built up with Concat by AddCommand, which returns this so calls can be chained. Output
        /// reads this field when its task runs, so add every command before calling Output.
        /// </summary>
        private IEnumerable<(string command, string args, string description)> _commands;

        /// <summary>
        /// Each command gets two minutes, and the same value is quoted in the exception message.
        /// </summary>
        private static readonly TimeSpan _processTimeout = TimeSpan.FromMinutes(2);

        public CommandLineDiagnostics(
            ILogger<CommandLineDiagnostics> logger,
            IEnumerable<(string command, string args, string description)>? commands = null)
        {
            _logger = logger;
            // A null argument becomes an empty sequence, so the Any check in Output and later
            // Concat calls still work.
            _commands = commands ?? Enumerable.Empty<(string, string, string)>();
        }

        public CommandLineDiagnostics AddCommand(string command, string args, string description)
        {
            _commands = _commands.Concat((command, args, description));

            return this;
        }

        public Task<IEnumerable<string>> Output()
        {
            if (_commands.Any())
            {
                // The indexed Select stamps each tuple with its position, AsParallel runs the
                // commands concurrently, and AsSequential plus OrderBy restore the original order.
                // For example, if commands 0, 1 and 2 finish in the order 2, 0, 1, the list is
                // still 0, 1, 2. ToList forces all the work to happen inside Task.Run.
                return Task.Run<IEnumerable<string>>(() => _commands.Select<(string command, string args, string description), OrderedCommandTool>(CommandOrderSelector).AsParallel()
                   .Select(CommandOutputSelector)
                   .AsSequential()
                   .OrderBy(s => s.Order)
                   .Select(s => s.Output)
                   .ToList());
            }
            else
            {
                // Having no commands is logged as an error, but the caller still gets a completed
                // task with an empty result rather than a fault.
                _logger.LogError("Skip CLI diagnostics: no commands found");
                return Task.FromResult(Enumerable.Empty<string>());
            }
        }

        private OrderedCommandOutput CommandOutputSelector(OrderedCommandTool orderedTool)
        {
            var (command, args, description) = orderedTool.Tool;
            var output = new StringBuilder();
            _logger.LogInformation("Running {command} {args}", command, args);
            // Commands from this class always run unelevated.
            var result = ExecuteWithLog(command, false, args);
            output.AppendLine("#########################")
                  .AppendLine(description)
                  .Append(result);

            return new OrderedCommandOutput(output.ToString(), orderedTool.Order);
        }

        private static OrderedCommandTool CommandOrderSelector((string command, string args, string description) command,
                                                               int index)
        {
            return new OrderedCommandTool(command, index);
        }

        private static string ExecuteWithLog(string command, bool elevated, string args)
        {
            try
            {
                var logBuilder = new StringBuilder();
                var processStarter = new ProcessStarter()
                {
                    TimeOut = _processTimeout,
                };
                var execInfo = processStarter.Cmd(command, elevated, args);
                // A null exit code is reported as a failure to execute, and no output is captured.
                if (execInfo.ExitCode is not null)
                {
                    logBuilder.AppendLine(execInfo.Output);
                    // On success, stdout and stderr are simply joined. On failure, a marker line
                    // goes before stderr and the exit code is appended.
                    if (!execInfo.Succeeded)
                    {
                        logBuilder.AppendLine($"ERROR OUTPUT:");
                    }
                    logBuilder.AppendLine(execInfo.ErrorOutput);
                    if (!execInfo.Succeeded)
                    {
                        logBuilder.AppendLine($"Exit code: {execInfo.ExitCode}");
                    }
                }
                else
                {
                    return $"Failed to execute {command} {args}";
                }
                return logBuilder.ToString();
            }
            catch (Exception ex)
            {
                // Any exception, including one from the timeout, is turned into a text entry so
                // the parallel query keeps running.
                return $"ERROR: Executing {command} {args} with timeout {_processTimeout} failed with exception [{ex}]";
            }
        }

        /// <summary>
        /// Carries a command's original position through the parallel stage.
        /// </summary>
        private class OrderedCommandTool
        {
            public OrderedCommandTool((string command, string args, string description) command, int index)
            {
                Order = index;
                Tool = command;
            }

            public int Order { get; }

            public (string command, string args, string description) Tool { get; }
        }

        private class OrderedCommandOutput
        {
            public OrderedCommandOutput(string output, int index)
            {
                Order = index;
                Output = output;
            }

            public int Order { get; }

            public string Output { get; }
        }
    }
}
