/*
 * A feature lists the connection technologies it is compatible with.
 */
using BrareVan.LorbeRel.Connection.Contracts.Models;

namespace BrareVan.LorbeRel.Connection.Contracts;

public interface IConnectionFeature
{
    IEnumerable<ConnectionTechnology> CompatibleWith { get; }
}
