/*
 * Supplies the running process's id through IProcessIdProvider, read from Environment.ProcessId.
 */
using System.Diagnostics.CodeAnalysis;

namespace BrareVan.LorbeRel.Infrastructure.States;

[ExcludeFromCodeCoverage]
internal sealed class CurrentProcessIdProvider : IProcessIdProvider
{
    public int ProcessId => Environment.ProcessId;
}
