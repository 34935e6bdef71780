using System;
using Autofac;

namespace LorbeRel.Service.Configuration;

/// <summary>
/// The built service container; disposing it disposes every service it created.
/// </summary>
public sealed class MelranexContainer(IContainer container) : IDisposable
{
    public T Resolve<T>() where T : notnull => container.Resolve<T>();

    public void Dispose() => container.Dispose();
}
