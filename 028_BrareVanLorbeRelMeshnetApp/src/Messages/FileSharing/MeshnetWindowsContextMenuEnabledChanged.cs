/*
 * Read-only struct event implementing IBaseEvent; it carries one IsEnabled flag, fixed when
 * constructed and never changed.
 */
namespace BrareVan.LorbeRel.Meshnet.App.Messages.FileSharing;

using BrareVan.Communication.InProcess;

internal readonly struct MeshnetWindowsContextMenuEnabledChanged : IBaseEvent
{
    public MeshnetWindowsContextMenuEnabledChanged(bool isEnabled)
    {
        IsEnabled = isEnabled;
    }

    public bool IsEnabled { get; }
}
