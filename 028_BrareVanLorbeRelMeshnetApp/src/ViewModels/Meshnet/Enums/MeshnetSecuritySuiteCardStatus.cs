namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Enums;

/// <summary>
/// Specifies the current status of a SecuritySuiteCard in the Meshnet UI.
/// The status drives both the visual indicator and the card behavior.
/// </summary>
internal enum MeshnetSecuritySuiteCardStatus
{
    /// <summary>
    /// The setting is disabled and no user interaction is required
    /// (e.g., grey dot, "Off" label).
    /// </summary>
    Off,

    /// <summary>
    /// The user must take action in order to proceed
    /// (e.g., red dot, "Action needed" label).
    /// </summary>
    ActionNeeded,

    /// <summary>
    /// An incoming file transfer request requires a response
    /// (e.g., red dot, "Incoming file").
    /// </summary>
    IncomingFile,

    /// <summary>
    /// There is an invitation waiting to be accepted or rejected
    /// (e.g., red dot, "Pending invitation").
    /// </summary>
    PendingInvitation,

    /// <summary>
    /// The setting is currently enabled and there is nothing pending from the user
    /// (e.g., green dot, "On").
    /// </summary>
    On
}
