/*
 * Builds a named dispatcher, optionally started as soon as it is created.
 */
namespace BrareVan.LorbeRel.Connection.Telio.Management;

public interface IAsyncDispatcherFactory
{
    IAsyncDispatcher Create(string name, bool startImmediately);
}
