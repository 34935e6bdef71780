/*
 * Credential payload holding a required username and password pair.
 */
namespace BrareVan.LorbeRel.Connection.Contracts;

public class BasicAuthCredentials
{
    public required string Username { get; init; }
    public required string Password { get; init; }
}
