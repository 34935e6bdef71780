/// <summary>
/// Resolves host names to addresses.
/// </summary>
public interface IDnsResolver
{
    /// <summary>
    /// Resolves a single host name to one address.
    /// </summary>
    System.Net.IPAddress Resolve(string hostname);
}
