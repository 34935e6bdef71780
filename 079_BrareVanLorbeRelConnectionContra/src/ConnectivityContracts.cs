/*
 * Empty class with no members, state or behavior.
 */
namespace BrareVan.LorbeRel.Connection.Contracts;

public class ConnectivityContracts
{
}
