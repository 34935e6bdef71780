/*
 * Disposable scope that yields services of T, either by runtime Type or by string key.
 */
using System;
using System.Collections.Generic;

namespace BrareVan.LorbeRel.Shell.Abstractions;

public interface ICombinedServiceScope : IDisposable
{
    IEnumerable<T> GetServices<T>(Type type);

    IEnumerable<T> GetKeyedServices<T>(string key);
}
