using Microsoft.Extensions.Logging;
using LorbeRel.Core.Interfaces.Instrumentation;

namespace LorbeRel.Infrastructure.Instrumentation;

/// <summary> The process environment: the Windows build and environment variables (empty when unset). </summary>
public class EnvironmentFacade(ILogger logger) : IEnvironmentFacade
{
    protected ILogger Logger { get; } = logger;

    public int WindowsBuildNumber => Environment.OSVersion.Version.Build;

    public virtual string GetVariable(string variableName) => Environment.GetEnvironmentVariable(variableName) ?? string.Empty;
}
