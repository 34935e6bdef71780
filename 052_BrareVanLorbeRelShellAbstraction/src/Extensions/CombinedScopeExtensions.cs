namespace BrareVan.LorbeRel.Shell.Abstractions.Extensions;

/// <summary> Extension methods for service scopes that are specific to the <see cref="ICombinedServiceScope"/> </summary>
public static class CombinedScopeExtensions
{
    /// <summary>
    /// Gets all services of type <typeparamref name="T"/> that are registered in this scope.
    /// </summary>
    /// <typeparam name="T"> Type of service to get </typeparam>
    /// <param name="scope"> Combined service scope </param>
    /// <returns> Enumerable sequence of specified <typeparamref name="T"/> services </returns>
    public static IEnumerable<T> GetServices<T>(this ICombinedServiceScope scope)
    {
        // Passes typeof(T) as the requested type, so matches come only from services registered
        // under exactly T.
        return scope.GetServices<T>(typeof(T));
    }

    /// <summary> Gets a service of the specified type. </summary>
    /// <param name="scope"> Combined service scope. </param>
    /// <param name="type"> An object that specifies the type of service object to get. </param>
    /// <returns> A service object; or default, if the service container does not contain a service of the specified type. </returns>
    public static object GetService(this ICombinedServiceScope scope, Type type)
    {
        // Yields null when nothing is registered; when several match, the first in the sequence's
        // order wins.
        return scope.GetServices<object>(type).FirstOrDefault();
    }

    /// <summary>
    /// Gets the only service of type <typeparamref name="T"/> in this scope.
    /// </summary>
    /// <typeparam name="T"> Type of service to get </typeparam>
    /// <param name="scope">Combined service scope</param>
    /// <returns> Requested service object; </returns>
    public static T GetServiceSingleOrDefault<T>(this ICombinedServiceScope scope)
    {
        // Throws InvalidOperationException when more than one service matches, and returns default
        // when none does.
        return scope.GetServices<T>().SingleOrDefault();
    }

    /// <summary>
    /// Gets the first service of type <typeparamref name="T"/> in this scope.
    /// </summary>
    /// <typeparam name="T"> Type of service to get </typeparam>
    /// <param name="scope">Combined service scope</param>
    /// <returns> Requested service object; </returns>
    public static T GetService<T>(this ICombinedServiceScope scope)
    {
        // Never throws for duplicates; the first registration in sequence order is returned, or
        // default when empty.
        return scope.GetServices<T>().FirstOrDefault();
    }

    /// <summary>Gets the only service with the specified key.</summary>
    /// <typeparam name="T">Type of service to get</typeparam>
    /// <param name="scope">Combined service scope</param>
    /// <param name="key">Key of the service</param>
    /// <returns>Service object with the specified key</returns>
    public static T GetKeyedServiceSingleOrDefault<T>(this ICombinedServiceScope scope, string key)
    {
        // Several services under the same key throw InvalidOperationException; no match returns
        // default.
        return scope.GetKeyedServices<T>(key).SingleOrDefault();
    }

    /// <summary>
    /// Retrieves the first service associated with the specified key, if present.
    /// </summary>
    /// <typeparam name="T">The type of service object to get.</typeparam>
    /// <param name="scope">The combined service scope from which to retrieve the service.</param>
    /// <param name="key">An object that specifies the key of the service object to use when resolving dependencies.</param>
    /// <returns>A service object associated with the specified key.</returns>
    public static T GetKeyedService<T>(this ICombinedServiceScope scope, string key)
    {
        // Duplicates under the key are allowed, and only the first is returned.
        return scope.GetKeyedServices<T>(key).FirstOrDefault();
    }

    /// <summary>
    /// Gets service of type <typeparamref name="T"/> with the specified key. Throws an exception if there is no such service.
    /// </summary>
    /// <typeparam name="T">Type of service to get</typeparam>
    /// <param name="scope">Combined service scope</param>
    /// <param name="key">Key of the service</param>
    /// <returns>Service object with the specified key</returns>
    /// <exception cref="InvalidOperationException"> Does not return if there is no service with the specified key </exception>
    public static T GetRequiredKeyedService<T>(this ICombinedServiceScope scope, string key)
    {
        // Throws InvalidOperationException on an empty sequence; duplicates do not throw.
        return scope.GetKeyedServices<T>(key).First();
    }
}
