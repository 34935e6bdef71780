namespace LorbeRel.Core.Models.UiStates;

public enum ConnectionType
{
    Auto,
    AutomaticQuickConnect,
    Category,
    City,
    Country,
    CountryCity,
    DedicatedServer,
    EdgeQuickConnect,
    LastServer,
    LastServerFastest,
    LastServerRecommended,
    Meshnet,
    ObfuscatedAuto,
    PeerDevice,
    Quick,
    QuickConnect,
    SpecificServer,
    TrafficRouting,
    Type,
    TypeAverageServerLoad,
    TypeCity,
    TypeServerPicker
}
