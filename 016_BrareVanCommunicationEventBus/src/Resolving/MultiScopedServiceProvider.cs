/*
 * Resolves a service from several scopes at once, merges the array results into one array, and
 * disposes all the scopes together.
 */
using System.Collections.Concurrent;
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.Communication.EventBus.Resolving;

internal sealed class MultiScopedServiceProvider : IScopedServiceProvider
{
    private readonly AsyncServiceScope[] _scopes;
    
    public MultiScopedServiceProvider(in AsyncServiceScope[] scopes)
    {
        _scopes = scopes;
    }

    /// <summary>
    /// Always returns an array, which is empty if no scope gives one; results that are not arrays,
    /// including null, are skipped. Example: scopes returning 2 items, null and 1 item give a
    /// 3-element array, with the first scope's items at 0 and 1 and the third scope's item at 2.
    /// </summary>
    public object? GetService(Type serviceType)
    {
        var totalLength = 0;
        var results = new List<Array>();
        foreach (var scope in _scopes)
        {
            var result = scope.ServiceProvider.GetService(serviceType);
            if (result is not Array array)
            {
                continue;
            }

            results.Add(array);
            totalLength += array.Length;
        }

        var finalArray = CreateArray(serviceType, totalLength);
        var index = 0;
        foreach (var array in results)
        {
            Array.Copy(array, 0, finalArray, index, array.Length);
            index += array.Length;
        }
        
        return finalArray;
    }

    private static readonly ConcurrentDictionary<Type, Type> _types = new();

    private static Array CreateArray(Type serviceType, int length) =>
        Array.CreateInstance(GetCollectionElementType(serviceType), length);

    /// <summary>
    /// serviceType must be generic; its first generic argument, such as H in IEnumerable&lt;H&gt;,
    /// is the element type, and it is cached for each service type.
    /// </summary>
    private static Type GetCollectionElementType(Type serviceType)
    {
        if (_types.TryGetValue(serviceType, out var result))
        {
            return result;
        }

        result = serviceType.GetGenericArguments()[0]!;
        _types.TryAdd(serviceType, result);
        return result;
    }

    public async ValueTask DisposeAsync()
    {
        foreach (var scope in _scopes)
        {
            try
            {
                await scope.DisposeAsync().ConfigureAwait(false);
            }
            catch
            {
                // continue to dispose other scopes
            }
        }
    }
}
