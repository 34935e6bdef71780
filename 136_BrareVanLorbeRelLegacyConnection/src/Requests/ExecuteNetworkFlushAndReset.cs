/*
 * Field-less record, so any two instances compare equal as values.
 */
namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Requests;
public record ExecuteNetworkFlushAndReset;
