/*
 * Holds string constants whose values are each exactly the text of the constant's own name, so
 * callers share one spelling for every identifier instead of repeating the literal.
 */
namespace BrareVan.LorbeRel.DiagnosticsTool.Application.Common;

/// <summary>
/// Every member is a const, so each value is compiled into the code that uses it; changing a value
/// means rebuilding those callers, not only this assembly.
/// </summary>
public static class AutomationIds
{
    /// <summary>
    /// Renaming a constant leaves its string value untouched, so anything matched on the text keeps
    /// working until the value itself is edited.
    /// </summary>
    public const string RunDiagnosticsButton = "RunDiagnosticsButton";

    public const string NetworkFlushButton = "NetworkFlushButton";

    public const string AppResetButton = "AppResetButton";

    public const string KillSwitchResetButton = "KillSwitchResetButton";

    public const string LogView = "LogView";

    public const string ShowLogDetailsButton = "ShowLogDetailsButton";

    public const string DiagnosticsStatusLabel = "DiagnosticsStatusLabel";

    public const string DnsToggleButton = "DnsToggleButton";

    public const string EnableAuditPolButton = "EnableAuditPolButton";

    public const string DisableAuditPolButton = "DisableAuditPolButton";

    public const string DiagnosticsDisclaimerPrivacyPolicyLink = "DiagnosticsDisclaimerPrivacyPolicyLink";

    public const string DiagnosticsCopyToClipboardButton = "DiagnosticsCopyToClipboardButton";

    public const string DiagnosticsSentPopupCloseButton = "DiagnosticsSentPopupCloseButton";

    public const string VisualCppRuntimeInstallButton = "VisualCppRuntimeInstallButton";

    public const string VisualCppRuntimeCloseButton = "VisualCppRuntimeCloseButton";

    public const string VisualCppRuntimeClickOnDownloadUrlButton = "VisualCppRuntimeClickOnDownloadUrlButton";

    public const string DiagnosticsSentTicketNumberLabel = "DiagnosticsSentTicketNumberLabel";

    public const string UploadToEvriLixPopupCloseButton = "UploadToEvriLixPopupCloseButton";

    public const string IncludeInstalledAppsCheckbox = "IncludeInstalledAppsCheckbox";

    public const string AttachSystemDumpsCheckbox = "AttachSystemDumpsCheckbox";

    public const string DiagnosticsWarningContinueButton = "DiagnosticsWarningContinueButton";
}
