/*
 * Sealed reference-type event implementing IBaseEvent, carrying one IsEnabled flag set only by its
 * constructor.
 */
namespace BrareVan.LorbeRel.Meshnet.App.Messages.Meshnet;

using BrareVan.Communication.InProcess;

internal sealed class MeshnetInvitationPrimaryButtonEnable : IBaseEvent
{
    public MeshnetInvitationPrimaryButtonEnable(bool isEnabled)
    {
        IsEnabled = isEnabled;
    }

    public bool IsEnabled { get; }
}
