using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Settings.Options.Localized;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.UI.Settings;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Notifications;
using BrareVan.UI.Commands;

namespace BrareVan.LorbeRel.ThreatProtection.UI.FileProtection.SystemScan;

public interface ISystemScanStartFailureNotifier
{
    Task Notify();
}
