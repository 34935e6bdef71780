/*
 * Lists the conditions that can stand between the user and a meshnet action, from start-up
 * conflicts with other features to per-device operations. Members up to
 * DisableWindowsMultiUsersCheck carry a TranslationKey attribute with four resource keys, as many
 * keys as MeshnetTranslatedDescriptionType has members. Members from Connection onward carry no
 * such attribute.
 */
using LorbeRel.Core.Attributes;
using LorbeRel.Resources;

namespace BrareVan.LorbeRel.Meshnet.App.Models.Demander;

internal enum MeshnetDemandType
{
    /// <summary>
    /// As the first member, None is the zero value, so an uninitialised MeshnetDemandType reads as
    /// no demand.
    /// </summary>
    None,
    [TranslationKey(TranslationKeys.MeshnetDisconnect, TranslationKeys.Meshnet_Disconnect_StayConnected_MessageBox_Message_Line1, TranslationKeys.Meshnet_Disconnect_StayConnected_MessageBox_Message_Line2, TranslationKeys.MeshnetDisconnectButton)]
    DisconnectOrStayConnected,
    /// <summary>
    /// Same keys as DisconnectOrStayConnected except the first message line, which has an
    /// auto-protocol variant.
    /// </summary>
    [TranslationKey(TranslationKeys.MeshnetDisconnect, TranslationKeys.Meshnet_Disconnect_StayConnected_MessageBox_Message_Line1Autoprotocol, TranslationKeys.Meshnet_Disconnect_StayConnected_MessageBox_Message_Line2, TranslationKeys.MeshnetDisconnectButton)]
    DisconnectOrStayConnectedAutoProtocol,
    [TranslationKey(TranslationKeys.MeshnetReconnectAndChangeProtocolTitleStandard, TranslationKeys.Meshnet_Reconnect_ChangedFromUdpToTcp_MessageBox_DescriptionStandard, TranslationKeys.Meshnet_Reconnect_ChangedFromUdpToTcp_MessageBox_ReconnectButton, TranslationKeys.MeshnetDisconnectButton)]
    ReconnectAndChangeProtocolToValsaLia,
    /// <summary>
    /// Differs from ReconnectAndChangeProtocolToValsaLia only in its title and description keys;
    /// the two button keys are shared.
    /// </summary>
    [TranslationKey(TranslationKeys.MeshnetReconnectAndChangeProtocolTitle, TranslationKeys.Meshnet_Reconnect_ChangedFromUdpToTcp_MessageBox_Description, TranslationKeys.Meshnet_Reconnect_ChangedFromUdpToTcp_MessageBox_ReconnectButton, TranslationKeys.MeshnetDisconnectButton)]
    ReconnectAndChangeProtocolToValsaLiaAutoProtocol,
    /// <summary>
    /// Uses exactly the same keys as ReconnectAndChangeProtocolToValsaLiaAutoProtocol, so both show
    /// identical text.
    /// </summary>
    [TranslationKey(TranslationKeys.MeshnetReconnectAndChangeProtocolTitle, TranslationKeys.Meshnet_Reconnect_ChangedFromUdpToTcp_MessageBox_Description, TranslationKeys.Meshnet_Reconnect_ChangedFromUdpToTcp_MessageBox_ReconnectButton, TranslationKeys.MeshnetDisconnectButton)]
    Reconnect,
    /// <summary>
    /// Its third key is MeshnetDisableButton, not a reconnect key, matching the conflict and
    /// post-quantum members below.
    /// </summary>
    [TranslationKey(TranslationKeys.MeshnetChangeToValsaLia_MessageBox_Title, TranslationKeys.MeshnetChangeToValsaliaListed_MessageBox_Message, TranslationKeys.MeshnetDisableButton, TranslationKeys.MeshnetDisconnectButton)]
    ChangeProtocolToValsaLia,
    [TranslationKey(TranslationKeys.MeshnetDisableThreatProtection, TranslationKeys.MeshnetConflictsWithOtherFeaturesList, TranslationKeys.MeshnetDisableButton, TranslationKeys.MeshnetDisconnectButton)]
    ConflictingWithOtherFeatures,
    [TranslationKey(TranslationKeys.MeshnetDisableAdvancedBrowserProtection, TranslationKeys.ConflictWithAdvancedBrowserProtectionList, TranslationKeys.MeshnetDisableButton, TranslationKeys.MeshnetDisconnectButton)]
    ConflictingWithAdvancedBrowserProtection,
    [TranslationKey(TranslationKeys.MeshnetDisableAdAndTrackerBlocker, TranslationKeys.ConflictWithAdAndTrackerBlockerList, TranslationKeys.MeshnetDisableButton, TranslationKeys.MeshnetDisconnectButton)]
    ConflictingWithAdAndTrackerBlocker,
    [TranslationKey(TranslationKeys.MeshnetDisablePostQuantumTitle, TranslationKeys.MeshnetDisablePostQuantumContent, TranslationKeys.MeshnetDisableButton, TranslationKeys.MeshnetDisconnectButton)]
    DisablePostQuantum,
    /// <summary>
    /// Uses Meshnet_Button_Disable as its third key, a different key from the MeshnetDisableButton
    /// that DisablePostQuantum uses.
    /// </summary>
    [TranslationKey(TranslationKeys.MeshnetDisablePostQuantumAndReconnectTitle, TranslationKeys.MeshnetDisablePostQuantumAndReconnectContent, TranslationKeys.Meshnet_Button_Disable, TranslationKeys.MeshnetDisconnectButton)]
    DisablePostQuantumAndReconnect,
    /// <summary>
    /// The only attributed member whose last key is not MeshnetDisconnectButton; both of its button
    /// keys are agree and disagree keys.
    /// </summary>
    [TranslationKey(TranslationKeys.MeshnetRoutingOtherUserSessionTitle, TranslationKeys.MeshnetRoutingOtherUserSessionContent, TranslationKeys.MeshnetRoutedOtherUserSessionAgreeButton, TranslationKeys.MeshnetRoutedOtherUserSessionDisagreeButton)]
    DisableWindowsMultiUsersCheck,
    /// <summary>
    /// From here on no member has a TranslationKey attribute, so none of them carries resource keys
    /// of its own.
    /// </summary>
    Connection,
    DeviceRemove,
    DnsRemove,
    DeviceDisable,
    DeviceRename,
    ConnectToDevice,
    SendFiles,
    TrafficRouting,
    LocalNetworkAccess,
    AcceptInvite
}
