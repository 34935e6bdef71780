/*
 * Disposable host contract: paths, argument-based initialization and asynchronous execution
 * returning an integer.
 */
namespace BrareVan.AppHost.Core.Abstract.Hosting;

internal interface IApplicationHost : IDisposable
{
    string RootPath { get; }

    string BasePath { get; }

    void Initialize(string[] arguments);

    Task<int> ExecuteAsync();
}
