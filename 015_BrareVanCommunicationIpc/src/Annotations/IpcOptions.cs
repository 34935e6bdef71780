namespace BrareVan.Communication.Ipc.Annotations;

/// <summary>Process-wide IPC settings.</summary>
public class IpcOptions
{
    public static IpcOptions Instance { get; } = new();

    /// <summary>Glob of the pipe names that discovery looks at.</summary>
    public string PipesPattern { get; set; } = "*";
}
