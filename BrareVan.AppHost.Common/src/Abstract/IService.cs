namespace BrareVan.AppHost.Common.Abstract;

/// <summary>
/// A hosted service program: runs until stopped and returns its exit code.
/// </summary>
public interface IService
{
    event EventHandler? RequestRestart;

    Task<int> RunAsync(string[] arguments);

    void Stop();
}
