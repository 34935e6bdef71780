using Caliburn.Micro;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect.Pro.Modals;

/// <summary>
/// Explains how long the protection activity keeps its history.
/// </summary>
public sealed class ProtectionHistoryModalViewModel : Screen
{
}
