/*
 * Three states of the meshnet on/off toggle, including one for in progress.
 */
namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Enums;

internal enum MeshnetToggleState
{
    Enabled,
    Disabled,
    InProgress,
}
