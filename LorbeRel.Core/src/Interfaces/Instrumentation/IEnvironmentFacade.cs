namespace LorbeRel.Core.Interfaces.Instrumentation;

public interface IEnvironmentFacade
{
    int WindowsBuildNumber { get; }

    string GetVariable(string variableName);
}
