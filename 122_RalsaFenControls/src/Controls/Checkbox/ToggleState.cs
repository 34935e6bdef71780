namespace RalsaFen.Controls.Controls.Checkbox;

/// <summary>
/// State of a toggle; the Toggling states are the in-between steps of a three-state toggle.
/// </summary>
public enum ToggleState
{
    Off,
    TogglingOn,
    On,
    TogglingOff
}
