/*
 * Empty record struct, a value-type message that carries no data.
 */
namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Requests;
public record struct GetRetryServersIds;
