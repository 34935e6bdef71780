/*
 * Lists the failure kinds carried by the meshnet exceptions' ExceptionType property and their
 * ExceptionType Data entry.
 */
namespace BrareVan.LorbeRel.Meshnet.Contracts.Errors
{
    /// <summary>
    /// Values are implicit and sequential, from PublicKeyError = 0 to FailedToDisableFirewall = 41.
    /// Inserting or reordering members therefore changes the number of every later member, which
    /// matters anywhere the numeric value is kept.
    /// </summary>
    public enum MeshnetExceptionType
    {
        PublicKeyError,
        KeysGenerationFailed,
        ServiceError,
        EnableFailed,
        DisableFailed,
        BlockIncomingConnectionFailed,
        AllowIncomingConnectionFailed,
        SetupFailed,
        ApiError,
        MachineIdentifierError,
        LocalIdentifierError,
        GetDevicesFailed,
        GetMeshUserFailed,
        DeleteFailed,
        InviteFailed,
        InviteAcceptFailed,
        InviteCancelFailed,
        GetMeshStateFailed,
        UpdateEndpointsFailed,
        RefreshFailed,
        GetSentInvitesFailed,
        GetReceivedInvitesFailed,
        InviteRejectFailed,
        FailedToBlockTrafficRouting,
        FailedToAllowTrafficRouting,
        FailedToApplyFirewallRules,
        FailedToDisableAppliedRules,
        FailedToAllowLocalNetworkAccess,
        FailedToBlockLocalNetworkAccess,
        FailedToAllowReceiveFiles,
        FailedToBlockReceiveFiles,
        FailedToAllowAcceptAllFiles,
        FailedToBlockAcceptAllFiles,
        FailedToAllowMelranexDropListener,
        FailedToRenamePeerDevice,
        FailedToRenameYourDevice,
        MeshnetReturnedError,
        NftExceptionOccurred,
        MeshnetApplyFwRulesException,
        MeshnetRemoveFwRulesException,
        UuidGenerationError,
        /// <summary>
        /// The trailing comma is allowed, and members appended after this one leave the existing
        /// numbers unchanged.
        /// </summary>
        FailedToDisableFirewall,
    }
}
