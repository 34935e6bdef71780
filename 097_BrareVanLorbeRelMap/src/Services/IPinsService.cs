/*
 * Contract for pins: fetch them asynchronously, apply display names, and raise events on state
 * changes.
 */
namespace BrareVan.LorbeRel.Map.Services;

internal interface IPinsService
{
    event EventHandler<PinModel[]>? PinsStatesChanged;
    event EventHandler<PinStateChangedEventArgs>? PinStateChanged;

    Task<PinModel[]> GetPins();
    void ApplyDisplayNames(IEnumerable<PinModel> pins);
}
