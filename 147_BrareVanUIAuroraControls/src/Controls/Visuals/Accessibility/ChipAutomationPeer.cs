/*
 * Supplies a Chip's accessible name, preferring any name from the base peer and otherwise falling
 * back to the chip's Text, or an empty string.
 */
using System.Windows.Automation.Peers;
using BrareVan.UI.Aurora.Controls.Accessibility;

namespace BrareVan.UI.Aurora.Controls.Controls.Visuals.Accessibility;

internal class ChipAutomationPeer : GenericAutomationPeer
{
    public ChipAutomationPeer(Chip owner)
        : base(owner)
    {
    }

    protected override string GetNameCore()
    {
        string name = base.GetNameCore();

        if (!string.IsNullOrEmpty(name))
        {
            return name;
        }

        return ((Chip)Owner).Text ?? string.Empty;
    }
}
