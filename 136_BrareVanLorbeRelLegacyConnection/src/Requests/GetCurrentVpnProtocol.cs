/*
 * Field-less record whose instances are all equal by value.
 */
namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Requests;
public record GetCurrentVpnProtocol;
