using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels;

/// <summary>Opens the invite-a-device modal.</summary>
internal readonly struct ShowMeshnetInviteModal : IBaseEvent;

/// <summary>Names of the user journey events the meshnet screens log.</summary>
internal enum UserJourney
{
    LinkYourOwnDeviceLearnMoreClicked,
    LinkYourOwnDevicePopUpCloseClicked,
    LinkedDeviceLearnMoreHyperlinkClicked,
    LinkedDevicesReceivedInvitationsTabClicked,
    LinkedDevicesSentInvitationsTabClicked,
    MeshnetCancelInvitationButtonClicked,
    MeshnetCancelInvitationKeepButtonClicked,
    MeshnetInviteDevicesClicked,
    SentInvitationCancelClicked,
    SentInvitationLinkExternalDeviceHyperlinkClicked
}

internal enum MeshnetJourneys
{
    DeviceDetailsClicked,
    MeshnetDeviceLinkingClicked,
    MeshnetFileShareClicked,
    MeshnetRemoteAccessHyperlinkClicked,
    MeshnetTrafficRoutingHyperlinkClicked,
    RenameCancelCLicked,
    RenameResetToMelranexNameClicked,
    RenameSaveCLicked
}

/// <summary>The user journey events of the linked-devices screens, by name.</summary>
internal interface IMeshnetTracker
{
    void LinkYourOwnDeviceLearnMoreClicked();
    void LinkedDevicesReceivedInvitationsTabClicked();
    void LinkedDevicesSentInvitationsTabClicked();
    void MeshnetCancelInvitationButtonClicked();
    void MeshnetCancelInvitationKeepButtonClicked();
    void MeshnetInviteDevicesClicked();
    void MeshnetLinkDeviceRespondButtonClicked();
    void ReceivedInvitationLinkExternalDeviceHyperlinkClicked();
    void SentInvitationCancelClicked();
    void SentInvitationLinkExternalDeviceHyperlinkClicked();
}
