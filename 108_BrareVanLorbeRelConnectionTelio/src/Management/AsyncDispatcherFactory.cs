/*
 * A factory that builds dispatchers, each with a given name and an optional immediate start.
 */
using BrareVan.LorbeRel.Connection.Telio.Management.Interfaces;

namespace BrareVan.LorbeRel.Connection.Telio.Management;

public class AsyncDispatcherFactory : IAsyncDispatcherFactory
{
    public IAsyncDispatcher Create(string name, bool startImmediately)
        => new AsyncDispatcher(name, startImmediately);
}
