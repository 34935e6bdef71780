namespace LorbeRel.Application.ViewModels.Connection.Dashboard.ViewModels;

/// <summary>
/// The dashboard card layout: default, or expanded to give a card (the map) the whole area.
/// </summary>
public enum CardLayoutState
{
    Default,
    Expanded
}
