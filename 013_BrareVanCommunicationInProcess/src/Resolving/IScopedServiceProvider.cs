namespace BrareVan.Communication.InProcess.Resolving;

/// <summary>
/// A service provider over one or more DI scopes; disposing it ends those scopes.
/// </summary>
public interface IScopedServiceProvider : IServiceProvider, IAsyncDisposable
{
}
