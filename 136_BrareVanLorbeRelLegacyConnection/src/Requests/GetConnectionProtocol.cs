/*
 * Empty record whose type alone distinguishes it from similar queries.
 */
namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Requests;
public record GetConnectionProtocol;
