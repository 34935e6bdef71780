/*
 * Read-only struct event implementing IBaseEvent with one IsEnabled flag; a default instance
 * reports false.
 */
namespace BrareVan.LorbeRel.Meshnet.App.Messages.Meshnet;

using BrareVan.Communication.InProcess;

internal readonly struct FileSharingEnabledChanged : IBaseEvent
{
    public FileSharingEnabledChanged(bool isEnabled)
    {
        IsEnabled = isEnabled;
    }

    public bool IsEnabled { get; }
}
