namespace Melranex.Common.Interfaces;

/// <summary>Resolves a request's host to an address; null or empty leaves the request as it is.</summary>
public interface IDnsResolver
{
    string? Resolve(Uri? uri);
}
