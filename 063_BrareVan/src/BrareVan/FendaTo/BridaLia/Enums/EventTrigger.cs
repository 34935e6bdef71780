namespace BrareVan.FendaTo.BridaLia.Enums;

/// <summary>
/// Values start at 1, so default (0) is undefined and is reported as App.
/// </summary>
public enum EventTrigger
{
    User = 1,
    App = 2,
    // Triggers the sign-in code reports; the native enum knows only User and App (CastEventTrigger sends App)
    External = 3,
    Service = 4
}
