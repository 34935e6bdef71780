/*
 * Exposes a process id as one read-only integer property.
 */
namespace BrareVan.LorbeRel.Infrastructure.States;

internal interface IProcessIdProvider
{
    int ProcessId { get; }
}
