using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BrareVan.Communication.InProcess.Resolving;

internal sealed class MultiScopedServiceProvider : IScopedServiceProvider
{
    /// <summary>
    /// Static cache shared by all instances: service type to element type.
    /// </summary>
    private static readonly ConcurrentDictionary<Type, Type> _types = new();

    private readonly AsyncServiceScope[] _scopes;

    public MultiScopedServiceProvider(in AsyncServiceScope[] scopes)
    {
        _scopes = scopes;
    }

    /// <summary>
    /// Only array results are collected; any non-array result from a scope is dropped, and the
    /// return is always an array, empty when nothing matched. Elements keep scope order.
    /// </summary>
    public object? GetService(Type serviceType)
    {
        // Array can have service registrations from different DI containers.
        // Aggregating services from all containers into a single array.

        var length = 0;
        var values = new List<Array>();
        foreach (var scope in _scopes)
        {
            var value = scope.ServiceProvider.GetService(serviceType);
            if (value is Array array)
            {
                values.Add(array);
                length += array.Length;
            }
        }

        // It is very important that array service is registered last.
        // Otherwise the resulting array will contain the same services twice.
        //
        // The reason is that the array service implementation already contains all
        // services added before this point [1], thus querying it will return
        // all services from the current container, and then we'll append the rest
        // from other containers, thus, effectively duplicating some services
        // to the resulting array.
        //
        // [1] https://github.com/dotnet/runtime/blob/main/src/libraries/Microsoft.Extensions.DependencyInjection/src/ServiceLookup/CallSiteFactory.cs#L109

        var destination = CreateArray(serviceType, length);
        // e.g. scopes returning 2 and 3 elements produce one array of 5, first scope's items at
        // 0..1.
        var destinationIndex = 0;
        foreach (var source in values)
        {
            Array.Copy(source, 0, destination, destinationIndex, source.Length);
            destinationIndex += source.Length;
        }

        return destination;
    }

    private static Array CreateArray(Type serviceType, int length)
    {
        return Array.CreateInstance(GetCollectionElementType(serviceType), length);
    }

    private static Type GetCollectionElementType(Type serviceType)
    {
        if (_types.TryGetValue(serviceType, out var result))
        {
            return result;
        }

        // Assumes a generic service type whose first type argument is the element type, such as
        // IEnumerable<T>; a non-generic type throws here.
        result = serviceType.GetGenericArguments()[0];
        _types.TryAdd(serviceType, result);
        return result;
    }

    /// <summary>
    /// Every scope is disposed even if an earlier one throws; failures are swallowed.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        foreach (var scope in _scopes)
        {
            try
            {
                await scope.DisposeAsync()
                    .ConfigureAwait(false);
            }
            catch
            {
            }
        }
    }
}
