/*
 * Credential payload carrying a single required pipe name.
 */
namespace BrareVan.LorbeRel.Connection.Contracts;

public class NamedPipeCredentials
{
    public required string PipeName { get; init; }
}
