namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Enums;

/// <summary>Which meshnet banner the server search shows: none, turn meshnet on, or link devices.</summary>
public enum MeshnetBannersState
{
    None,
    TurnOn,
    LinkDevices
}
