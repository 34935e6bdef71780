namespace BrareVan.Communication.InProcess.Resolving;

/// <summary>
/// Represents a service provider for creating and retrieving services within a scoped context.
/// </summary>
public interface IScopedServiceProviderFactory
{
    /// <summary>
    /// Creates a new scoped service provider.
    /// </summary>
    IScopedServiceProvider Create();
}
