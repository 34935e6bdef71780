/*
 * Serializable copy of a CommandRunnerResult, used as the error payload of a failed command.
 * JsonInclude makes System.Text.Json write these public fields, which it skips by default.
 */
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.NetworkConfiguration.Commands;

public struct CommandRunnerError
{
    [JsonInclude]
    public string ProgramName;

    [JsonInclude]
    public string Arguments;

    [JsonInclude]
    public int ExitCode;

    [JsonInclude]
    public string Output;

    [JsonInclude]
    public string Error;

    public CommandRunnerError(CommandRunnerResult result)
    {
        ProgramName = result.ProgramName;
        Arguments = result.Arguments;
        ExitCode = result.ExitCode;
        Output = result.Output;
        Error = result.Error;
    }
}
