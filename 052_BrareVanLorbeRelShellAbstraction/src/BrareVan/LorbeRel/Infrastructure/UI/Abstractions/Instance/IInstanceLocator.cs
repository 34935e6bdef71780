/*
 * Disposable locator, covariant in T, that returns an instance and can dispose that instance
 * separately.
 */
using System;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Instance;

public interface IInstanceLocator<out T> : IDisposable
{
    T GetInstance();
    void DisposeInstance();
}
