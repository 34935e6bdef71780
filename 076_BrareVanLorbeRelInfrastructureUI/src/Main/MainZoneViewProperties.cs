/*
 * Holds layout settings for a main zone view: ordering weight, automation id and docking side.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Main;

public class MainZoneViewProperties
{
    public int Weight { get; set; }

    public string AutomationId { get; set; }

    public Dock Docking { get; set; }
}
