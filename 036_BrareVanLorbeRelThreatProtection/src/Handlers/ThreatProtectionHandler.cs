/*
 * Turns threat protection events from the in-process messaging layer into UI actions: toast
 * notifications, follow-up UI events, popups asking the user what to do with malware, and a
 * settings change. The constructor subscribes three event callbacks, registers one query responder
 * and two command handlers on shared targets. Dispose removes each of them, so the handler keeps
 * receiving messages until it is disposed. File scan events are routed by activity type, and a
 * malware detection or quarantine publishes MalwareRemoved before its toast is shown. The
 * quarantined-malware popup is reached both as a command and as an event handler, and both routes
 * run the same method.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.Liberation.Configuration;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Events;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.FileProtection;
using BrareVan.LorbeRel.ThreatProtection.UI.Messages;
using BrareVan.LorbeRel.ThreatProtection.UI.Messages.Statistics;
using BrareVan.LorbeRel.ThreatProtection.UI.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Services;
using BrareVan.UI.Localization.Extensions;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.ToastNotifications;
using LorbeRel.Core.Models.InAppNotifications;
using ThreatProtection.Contracts.FileProtection;
using ThreatProtection.Contracts.WebProtection;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Handlers;

/// <summary>
/// Implements IEventHandler for two message types and also registers its own callbacks on the
/// event, command and query targets, so it receives messages through both mechanisms.
/// </summary>
internal class ThreatProtectionHandler : 
    IEventHandler<VulnerableAppsDetected>, 
    IEventHandler<ThreatProtectionShowQuarantinedMalwareUserChoicePopup>,
    IDisposable
{
    private readonly IActionCenterNotificationManager _notificationManager;
    private readonly IEventFacade _eventFacade;
    private readonly ICommandTarget _commandTarget;
    /// <summary>
    /// Read through CurrentValue each time a toast is built, so a configuration change affects the
    /// next notification without recreating the handler.
    /// </summary>
    private readonly IOptionsMonitor<ThreatProtectionFeatureConfig> _threatProtectionFeatureConfig;
    private readonly IThreatProtectionUserSettingsManager _tpUserSettingsManager;
    private readonly IEventTarget _eventTarget;
    private readonly IQuery _query;
    private readonly IMalwareTreatmentUserChoice _malwareTreatmentUserChoice;
    private readonly IFileProtectionService _fileProtectionService;
    /// <summary>
    /// Used only to find the folder that holds the badge icon shown on every toast.
    /// </summary>
    private readonly ISandboxAssembliesCacheProvider _assembliesCacheProvider;

    public ThreatProtectionHandler( IActionCenterNotificationManager notificationManager,
        IEventFacade eventFacade, 
        ICommandTarget commandTarget,
        IOptionsMonitor<ThreatProtectionFeatureConfig> threatProtectionFeatureConfig,
        IThreatProtectionUserSettingsManager tpUserSettingsManager,
        IEventTarget eventTarget,
        IQuery query,
        IMalwareTreatmentUserChoice malwareTreatmentUserChoice,
        IFileProtectionService fileProtectionService,
        ISandboxAssembliesCacheProvider assembliesCacheProvider)
    {
        _notificationManager = notificationManager;
        _eventFacade = eventFacade;
        _commandTarget = commandTarget;
        _threatProtectionFeatureConfig = threatProtectionFeatureConfig;
        _tpUserSettingsManager = tpUserSettingsManager;
        _eventTarget = eventTarget;
        _query = query;
        _malwareTreatmentUserChoice = malwareTreatmentUserChoice;
        _fileProtectionService = fileProtectionService;
        _assembliesCacheProvider = assembliesCacheProvider;

        // Each subscription here is paired with an Unsubscribe in Dispose that uses the same
        // method group, so renaming or adding a callback has to be mirrored there.
        _eventTarget.Subscribe<FileScanInfo>(HandleFileActivityEvent);
        _eventTarget.Subscribe<FileHistoryUpdated>(HandleFileHistoryUpdated);
        _eventTarget.Subscribe<UpdateWebProtectionHistory>(HandleWebProtectionHistoryUpdated);
        
        // The returned flag is not checked, so a failed registration goes unobserved.
        _query
            .TryRegister<FileScanInfo, DeleteFileConfirmationResponse>(DeleteOrKeepMalware);

        // Commands are keyed only by message type, which is why Dispose can remove them by type
        // without the delegate.
        _commandTarget.Add<ThreatProtectionTurnOnDeepScan>(TurnOnDeepScan);
        _commandTarget.Add<ThreatProtectionShowQuarantinedMalwareUserChoicePopup>(DeleteOrRestoreQuarantinedMalware);
    }

    public async Task HandleFileActivityEvent(FileScanInfo arg, CancellationToken ct)
    {
        // Activity types without a case here are ignored.
        switch (arg.FileActivityType)
        {
            case FileActivityEventType.MaliciousFileDetection:
                // The publish is awaited before the toast, so if publishing throws, no
                // notification is shown.
                await _eventFacade.Publish(new MalwareRemoved(), ct);
                await ShowToastNotification(
                    ThreatProtectionTranslationKeys.DetectedHarmfulFileNotificationTitle.GetEnumValue(),
                    ThreatProtectionTranslationKeys.DetectedHarmfulFileNotificationContent.GetEnumValue() + " " + arg.FilePath,
                    "malware_detection",
                    ViewModels.Files.ThreatProtectionFeatures.FileProtection);
                break;
            case FileActivityEventType.DoubleExtensionsFileDetected:
                await ShowToastNotification(
                    ThreatProtectionTranslationKeys.DetectedDoubleExtension.GetEnumValue(),
                    ThreatProtectionTranslationKeys.DetectedDoubleExtensionContent.GetEnumValue() + " " + arg.FilePath,
                    "double_extension_detection",
                    ViewModels.Files.ThreatProtectionFeatures.FileProtection);
                break;
            case FileActivityEventType.DeepScanNeededDetected:
                // Not awaited and not given the token, so the deep scan request goes out without
                // delaying this handler.
                _eventFacade.PublishAndForget(new ThreatProtectionDeepScanRequired());
                break;
            case FileActivityEventType.MaliciousFileQuarantine:
                await _eventFacade.Publish(new MalwareRemoved(), ct);
                // Unlike the detection case, this toast's action carries the serialized file in
                // its navigation key.
                await ShowQuarantineToastNotification(arg);
                break;
        }
    }
    
    /// <summary>
    /// Forwards a file history change as a UI refresh event; the token is not used because nothing
    /// is awaited.
    /// </summary>
    private Task HandleFileHistoryUpdated(FileHistoryUpdated message, CancellationToken ct)
    {
        _eventFacade.PublishAndForget(new ThreatProtectionUpdateFileHistory());
        return Task.CompletedTask;
    }

    private Task HandleWebProtectionHistoryUpdated(UpdateWebProtectionHistory message, CancellationToken ct)
    {
        // The threat list refresh is fire-and-forget, while the returned task is the statistics
        // publish, so callers wait only for that one.
        _eventFacade.PublishAndForget(new RefreshWebProtectionThreats());
        return _eventFacade.Publish(new WebProtectionStatisticsChanged(), ct);
    }

    /// <summary>
    /// Query responder for FileScanInfo: the popup result goes back to the caller whatever the user
    /// chose, and only UserKeptMalware also publishes MalwareKept. CancellationToken.None is used
    /// because this query signature has no token.
    /// </summary>
    public async Task<DeleteFileConfirmationResponse> DeleteOrKeepMalware(FileScanInfo arg)
    {
        var result = await _malwareTreatmentUserChoice.ShowDeleteMalwareConfirmationPopupOld(arg);
        if (result.UserChoice == MalwareUserChoice.UserKeptMalware)
        {
            await _eventFacade.Publish(new MalwareKept(), CancellationToken.None);
        }

        return result; 
    }
    
    private async Task DeleteOrRestoreQuarantinedMalware(
        ThreatProtectionShowQuarantinedMalwareUserChoicePopup file, CancellationToken ct)
    {
        var result = await
            _malwareTreatmentUserChoice.ShowDeleteMalwareConfirmationPopup(file.File.Id);

        switch (result.UserChoice)
        {
            // Deletes the quarantined item by its Id; no follow-up event is published for this
            // choice.
            case MalwareUserChoice.Delete:
                await _fileProtectionService.DeleteQuarantinedFile(new FileProtectionCommands.DeleteQuarantinedFile(file.File.Id));
                break;
            case MalwareUserChoice.Restore:
                // Restores into the folder of the original path, for example "C:\Users\a\x.exe"
                // gives "C:\Users\a".
                var path = Path.GetDirectoryName(file.File.FilePath);
                var unquarantineFileCommand = new FileProtectionCommands.UnquarantineFile()
                {
                    Id = file.File.Id, Overwrite = true, RestoreFolderPath = path
                };

                var isFileRestoredSuccessfully = await _fileProtectionService.UnquarantineFile(unquarantineFileCommand);

                // MalwareKept is published only after a successful restore; a failed restore ends
                // without an event.
                if (!isFileRestoredSuccessfully)
                    break;

                await _eventFacade.Publish(new MalwareKept(), ct);
                break;
            // MoreInfo, like any choice without a case, does nothing further here.
            case MalwareUserChoice.MoreInfo:
                break;
        }
    }

    public Task Handle(VulnerableAppsDetected message, CancellationToken token)
    {
        return ShowToastNotification(
            ThreatProtectionTranslationKeys.ThreatProtection_VulnerabilityFoundToastTitle.GetEnumValue(),
            ThreatProtectionTranslationKeys.ThreatProtection_VulnerabilityFoundToastBody.GetEnumValue() ?? "",
            "vulnerability_detection",
            ViewModels.Files.ThreatProtectionFeatures.VulnerabilityDetection);
    }

    /// <summary>
    /// Event route into the same popup flow that the constructor also registers as a command.
    /// </summary>
    public Task Handle(ThreatProtectionShowQuarantinedMalwareUserChoicePopup notification, CancellationToken cancellationToken)
    {
        return DeleteOrRestoreQuarantinedMalware(notification, cancellationToken);
    }

    /// <summary>
    /// The message content is ignored; receiving the command only turns on the cloud-based scanner
    /// setting.
    /// </summary>
    private Task TurnOnDeepScan(ThreatProtectionTurnOnDeepScan message, CancellationToken ct)
    {
        _tpUserSettingsManager.SetCloudBasedThreatScannerEnabled(true);
        return Task.CompletedTask;
    }

    private string GetNavigationKeyForFeature(ViewModels.Files.ThreatProtectionFeatures feature)
    {
        // With the flag off, every feature navigates to the same anti-malware tab. With it on,
        // each known feature has its own tab, and any other value falls back to ProView.
        if (_threatProtectionFeatureConfig.CurrentValue.IsPhase3Enabled == false)
        {
            return UI.Common.NavigationConstants.AntiMalwareTab;
        }

        return feature switch
        {
            ViewModels.Files.ThreatProtectionFeatures.FileProtection => UI.Common.NavigationConstants
                .ProtectionActivityMaliciousFiles,
            ViewModels.Files.ThreatProtectionFeatures.VulnerabilityDetection => UI.Common.NavigationConstants
                .ProtectionActivityRecommendedActions,
            ViewModels.Files.ThreatProtectionFeatures.WebProtection => UI.Common.NavigationConstants
                .ProtectionActivity,
            _ => UI.Common.NavigationConstants.ProView
        };
    }

    /// <summary>
    /// The title also serves as the analytics identifier, and notificationItemName labels both the
    /// shown and the opened analytics events.
    /// </summary>
    private async Task ShowToastNotification(
        string title,
        string content,
        string notificationItemName,
        ViewModels.Files.ThreatProtectionFeatures feature)
    {
        // Computed on every call so the current configuration picks the tab.
        string tabNavigationKey = GetNavigationKeyForFeature(feature);

        await _notificationManager.ShowNotificationAsync(new()
        {
            AppLogoOverrideImage = GetBadgeIconAlertUri(),
            Actions = new List<global::BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications.NotificationAction>()
            {
                // The single action opens the ThreatProtection page at the tab chosen above.
                new(ThreatProtectionTranslationKeys.ShowDetails.GetEnumValue(),
                global::BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications.NotificationActionArgs.CreateNavigationAction(
                    "ThreatProtection", tabNavigationKey))
            },
            NotificationAnalyticsData = new global::BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications.NotificationAnalyticsData(title)
            {
                ShowAnalytics = new global::BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications.NotificationAnalyticsEvent(
                    global::BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications.ItemType.NotificationShown,
                    notificationItemName),
                InteractionAnalytics = new global::BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications.NotificationAnalyticsEvent(
                    global::BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications.ItemType.NotificationOpened,
                    notificationItemName)
            },
            Title = title,
            Content = content,
            MessageId = Guid.NewGuid().ToString(),
            KeepOnScreen = true,
        }, 0).ConfigureAwait(false);
    }

    /// <summary>
    /// Uses fixed localized strings for the title, subtitle and button, while navigation carries
    /// the scanned file. Its analytics events are labeled "vulnerability_detection".
    /// </summary>
    private async Task ShowQuarantineToastNotification(FileScanInfo file)
    {
        var title = ThreatProtectionTranslationKeys.ThreatProtectionQuarantinedMalwareNotificationTitle.GetEnumValue();
        var content = ThreatProtectionTranslationKeys.ThreatProtectionQuarantinedMalwareNotificationSubtitle.GetEnumValue();
        var notificationButtonContent = ThreatProtectionTranslationKeys.ThreatProtectionQuarantinedMalwareNotificationButtonContent.GetEnumValue();
        
        await _notificationManager.ShowNotificationAsync(new()
        {
            AppLogoOverrideImage = GetBadgeIconAlertUri(),
            Actions = new List<global::BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications.NotificationAction>()
            {
                new(notificationButtonContent, global::BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications.NotificationActionArgs
                    .CreateNavigationAction("ThreatProtection", GetNavigationKeyWithFileInfo(file)))
            },
            NotificationAnalyticsData = new global::BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications.NotificationAnalyticsData(title)
            {
                ShowAnalytics = new(
                    global::BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications.ItemType.NotificationShown,
                    "vulnerability_detection"),
                InteractionAnalytics = new(
                    global::BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications.ItemType.NotificationOpened,
                    "vulnerability_detection")
            },
            Title = title,
            Content = content,
            MessageId = Guid.NewGuid().ToString(),
            KeepOnScreen = true,
        }, 0).ConfigureAwait(false);
    }

    private Uri GetBadgeIconAlertUri()
    {
        // The entry assembly directory must be absolute, because the Uri(string) constructor
        // rejects a relative path.
        return new Uri(Path.Combine(
            _assembliesCacheProvider.EntryAssemblyDirectory(),
            "Views",
            "ThreatProtection",
            "Assets",
            "BadgeIconAlert.png"));
    }

    /// <summary>
    /// Serializes the whole FileScanInfo to JSON, encodes it as UTF-8 and then standard Base64, and
    /// appends it as a "&amp;file=" parameter. The reader must reverse both steps; for example JSON
    /// "{}" becomes "e30=". Base64 output can contain '+', '/' and '=', and it is appended
    /// unescaped.
    /// </summary>
    private static string GetNavigationKeyWithFileInfo(FileScanInfo file)
    {
        var json = JsonSerializer.Serialize(file);
        var encodedFile = Convert.ToBase64String(Encoding.UTF8.GetBytes(json));
        return UI.Common.NavigationConstants.ProtectionActivityMaliciousFiles + $"&file={encodedFile}";
    }

    /// <summary>
    /// Reverses each registration made in the constructor: three event subscriptions, two commands
    /// and the query, which is removed by its request and response type pair.
    /// </summary>
    public void Dispose() {
        _eventTarget.Unsubscribe<FileScanInfo>(HandleFileActivityEvent);
        _eventTarget.Unsubscribe<FileHistoryUpdated>(HandleFileHistoryUpdated);
        _eventTarget.Unsubscribe<UpdateWebProtectionHistory>(HandleWebProtectionHistoryUpdated);
        
        _commandTarget.Remove<ThreatProtectionTurnOnDeepScan>();
        _commandTarget.Remove<ThreatProtectionShowQuarantinedMalwareUserChoicePopup>();

        _query.Unregister<FileScanInfo, DeleteFileConfirmationResponse>();
    }
}
