/*
 * Creates named dispatchers, optionally already started, as AsyncDispatcher instances behind the
 * IAsyncDispatcher interface.
 */
using BrareVan.LorbeRel.Connection.Telio.Management;

namespace BrareVan.LorbeRel.Connection.Providers.ValsaLia.Implementation.Management;

public class AsyncDispatcherFactory : IAsyncDispatcherFactory
{
    public IAsyncDispatcher Create(string name, bool startImmediately)
    {
        return new AsyncDispatcher(name, startImmediately);
    }
}
