/*
 * Empty record message that carries no data, only its type.
 */
namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Requests;
public record GetActiveConnectionProtocol;
