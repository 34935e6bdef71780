using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Application
{
    public record DisplayDashboard : IBaseEvent;

    public record FeatureAvailabilityChanged : IBaseEvent;
}

namespace LorbeRel.Core.Messages.DefaultTab
{
    /// <summary>Sets the tab that the main screen opens on its next activation.</summary>
    public record SetDefaultTabRequest(string? TabId) : IBaseEvent;
}

namespace LorbeRel.Core.Messages.EvriLix
{
    public record DisplayEvriLixTab : IBaseEvent;
}

namespace LorbeRel.Core.Messages.Shell
{
    public record FocusApp : IBaseEvent;
}

namespace LorbeRel.Core.Messages.Tray
{
    public record ShowShell : IBaseEvent;

    public record CloseTray : IBaseEvent;
}

namespace LorbeRel.Core.Messages.Dialog
{
    /// <summary>Asks the shell to show one of its modal dialogs; some dialogs read a flag from <see cref="CustomObject"/>.</summary>
    public record ModalDialogShowRequested(LorbeRel.Core.Enums.DialogService DialogServiceEnum, object? CustomObject = null) : IBaseEvent;
}

namespace LorbeRel.Core.Messages.Feedback
{
    public record ShowFeedbackModal(LorbeRel.Core.Models.HelpDesk.FeedbackFormTypes FormType) : IBaseEvent;
}

namespace LorbeRel.Core.Messages.Expiration
{
    public record CreditCardExpirationWarningClosed : IBaseEvent;
}

namespace LorbeRel.Core.Messages.MFA
{
    public record MfaStatusUpdated : IBaseEvent;
}

namespace LorbeRel.Core.Messages.DeepLink
{
    public record DeepLinkCalled(Uri DeepLinkUri) : IBaseEvent;

    public record ClaimOnlinePurchaseDeepLinkCalled : IBaseEvent;
}

namespace LorbeRel.Core.Messages.Membership
{
    public record ActivateExpiredSubscriptionClicked(string ClickLocation) : IBaseEvent;

    public record ActivateFreshSubscriptionClicked(string ClickLocation) : IBaseEvent;

    public record ActivateExpiredThreatProtectionProSubscriptionClicked(string ClickLocation) : IBaseEvent;

    public record ManageSubscriptionClicked : IBaseEvent;
}

namespace LorbeRel.Core.Messages.Servers
{
    public record UpdateServers : IBaseEvent;

    public record RecommendedServerChanged(LorbeRel.Core.Models.Servers.ServerDescription RecommendedServer) : IBaseEvent;
}

namespace LorbeRel.Core.Messages.Status
{
    public record CancelConnection : IBaseEvent;
}

namespace LorbeRel.Core.Messages.AutoConnect
{
    public record AutoConnectSuspendedStateChanged(bool IsSuspended) : IBaseEvent;

    public record AutoConnectChanged(bool IsNetworkAutoConnectable, bool IsWifiTrusted) : IBaseEvent;

    public record AutoConnectProtocolChanged : IBaseEvent;
}

namespace LorbeRel.Core.Messages.Updates
{
    public record UpdateFound : IBaseEvent;

    public record UpdateFoundV2 : IBaseEvent;

    public record NoUpdateWasFound : IBaseEvent;

    public record FoundNoUpdate : IBaseEvent;

    public record UpdateDownloaded : IBaseEvent;

    public record UpdateDownloadedV2 : IBaseEvent;

    public record UpdateFailedToDownload : IBaseEvent;

    public record UpdateInstallFailed : IBaseEvent;

    public record UpdateLater : IBaseEvent;

    /// <summary>
    /// The updater needs the user: <see cref="ActionMessage"/> is the message to publish when the user accepts,
    /// <see cref="ActionName"/> the text of the button that does it.
    /// </summary>
    public record UpdaterRequiredUserInput(object ActionMessage, string ActionName) : IBaseEvent
    {
        /// <summary>Type of <see cref="ActionMessage"/>, for callers that publish by type.</summary>
        public Type Action => ActionMessage.GetType();
    }
}
