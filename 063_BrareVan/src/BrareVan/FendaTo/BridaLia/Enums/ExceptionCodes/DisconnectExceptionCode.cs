/*
 * Disconnect reason codes: None is -1 and means no code, app-lifecycle reasons start at 1000000,
 * and the user- or detection-driven reasons follow from 1000007 upward.
 */
namespace BrareVan.FendaTo.BridaLia.Enums.ExceptionCodes;

public enum DisconnectExceptionCode
{
    None = -1,

    AppUpdated = 1000000,
    AppCrashed = 1000001,
    AppClosedDueToMemoryOptimization = 1000002,
    AppClosedDueToUserInterruption = 1000003,
    AppClosedDueToOtherReason = 1000004,

    /// <summary>
    /// App closed due to device shutdown.
    /// </summary>
    AppClosedDueToDeviceShutdown = 1000005,

    PauseInitiatedByUser = 1000007,
    ReconnectInitiatedByUser = 1000008,
    UserGotConnectedButRetryWasInitiated = 1000009,
    InitiatedByNoNetDetection = 1000010,
    ConnectionDrop = 1000011
}
