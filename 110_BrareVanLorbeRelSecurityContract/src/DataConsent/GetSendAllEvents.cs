/*
 * Declares an empty readonly record struct, so any two instances compare equal.
 */
namespace BrareVan.LorbeRel.Security.Contracts.DataConsent;

public readonly record struct GetSendAllEvents;
