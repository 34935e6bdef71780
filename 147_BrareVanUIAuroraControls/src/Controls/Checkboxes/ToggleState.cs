/*
 * Two-value on/off state; Off is 0, so default values read as Off.
 */
namespace BrareVan.UI.Aurora.Controls.Controls.Checkboxes;

public enum ToggleState
{
    Off,
    On,
}
