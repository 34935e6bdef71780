using BrareVan.AppHost.Common.Data;

namespace BrareVan.AppHost.Common.Abstract;

/// <summary>
/// Entry type of a hosted application; the host asks it after initialization how to continue.
/// </summary>
public interface IApplication
{
    Task<ContinuationOptions> InitializeAsync(string[] arguments);
}

/// <summary>
/// Run by the host on its own STA thread.
/// </summary>
public interface ISynchronousApplication : IApplication
{
    int Run(string[] arguments);
}

public interface IAsynchronousApplication : IApplication
{
    Task<int> RunAsync(string[] arguments);
}
