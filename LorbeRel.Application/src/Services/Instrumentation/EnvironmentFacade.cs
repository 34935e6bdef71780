using System;
using LorbeRel.Core.Interfaces.Instrumentation;

namespace LorbeRel.Application.Services.Instrumentation;

/// <summary> The process environment: the Windows build and environment variables (empty when unset). </summary>
public class EnvironmentFacade : IEnvironmentFacade
{
    public int WindowsBuildNumber => Environment.OSVersion.Version.Build;

    public string GetVariable(string variableName) => Environment.GetEnvironmentVariable(variableName) ?? string.Empty;
}
