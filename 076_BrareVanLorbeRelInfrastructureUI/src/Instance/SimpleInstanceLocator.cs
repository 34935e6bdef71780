using System;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Instance;

/// <summary>
/// Instance locator that takes instance from constructor.
/// </summary>
/// <typeparam name="T">Instance type.</typeparam>
internal sealed class SimpleInstanceLocator<T> : IInstanceLocator<T>, IDisposable
{
    /// <summary>
    /// The same instance is returned on every call and is never disposed by this locator.
    /// </summary>
    private readonly T _instance;

    public SimpleInstanceLocator(T instance) => _instance = instance;

    public T GetInstance() => _instance;

    public void DisposeInstance()
    {
    }

    public void Dispose()
    {
    }
}
