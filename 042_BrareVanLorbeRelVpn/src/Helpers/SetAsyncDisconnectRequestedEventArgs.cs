using BrareVan.LorbeRel.Vpn.Contracts.Enums;

namespace BrareVan.LorbeRel.Vpn.Helpers;

/// <summary>A disconnect request as the intent setting sees it: where it came from.</summary>
public record SetAsyncDisconnectRequestedEventArgs(ConnectionActionIntentOrigin Origin);
