/*
 * Builds and shows Windows toasts with the community toolkit; showing, clearing and startup all
 * check the UseMsToolkitNotificationToasts flag. Before startup it either uninstalls the toolkit
 * registration (flag off) or overwrites the toolkit's app icon file with a bundled PNG. Show hands
 * the building to a dedicated STA background thread. The returned task completes when the toast
 * has been shown, or faults with the thrown error. Icon paths come from a Resources folder beside
 * the entry assembly.
 */
#nullable disable
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Liberation.Configuration;
using LorbeRel.Core.Common;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Shared;
using Microsoft.Extensions.Logging;
using Microsoft.Toolkit.Uwp.Notifications;

using Windows.UI.Notifications;
using Notification = BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications.Notification;
using BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications;

namespace BrareVan.LorbeRel.Notifications.ToastNotifications;

public class ToastNotifierAdapter : IToastNotifierAdapter, IBeforeStartup
{
    /// <summary>
    /// These static fields are assigned by the instance constructor, so each new instance rewrites
    /// them. _defaultToastIconPath is the logo fallback used in BuildAndShowToast.
    /// </summary>
    private static readonly string _protocolAction = Consts.NotificationCenterProtocolAction;
    private static Uri _defaultToastIconPath = null;
    private static string _toastAttributionAreaIconPath = null;

    private readonly ILogger<ToastNotifierAdapter> _log;
    private readonly IFeatureConfigFacade _featureConfigFacade;

    public ToastNotifierAdapter(ISandboxAssembliesCacheProvider sandboxAssembliesCacheProvider, IFeatureConfigFacade featureConfigFacade, ILogger<ToastNotifierAdapter> log)
    {
        // For example, an entry directory D gives D\Resources\toast.ico and
        // D\Resources\WindowsToastAttributionAreaIcon.png.
        var resourcesDirectory = Path.Combine(sandboxAssembliesCacheProvider.EntryAssemblyDirectory(), "Resources");
        _defaultToastIconPath = new Uri(Path.Combine(resourcesDirectory, "toast.ico"));
        _toastAttributionAreaIconPath = Path.Combine(resourcesDirectory, "WindowsToastAttributionAreaIcon.png");

        _featureConfigFacade = featureConfigFacade;
        _log = log;
    }

    public Task OnBeforeStartup()
    {
        return HackToastIcon();
    }

    public async Task Show(Notification notification)
    {
        if (await _featureConfigFacade.UseMsToolkitNotificationToasts())
        {
            // The awaited task is the one the STA thread completes. ConfigureAwait(false) lets the
            // continuation run without returning to the caller's context.
            await Task.Run(() => ShowToastOnBackgroundThread(notification))
                .ConfigureAwait(false);
        }
    }

    public async Task ClearNotification(string messageId, string group)
    {
        if (await _featureConfigFacade.UseMsToolkitNotificationToasts())
        {
            // The "LorbeRel" default mirrors the group set in BuildAndShowToast, so a toast shown
            // with a null group is cleared with a null group.
            ToastNotificationManagerCompat.History.Remove(messageId, group ?? "LorbeRel");
        }
    }

    private async Task HackToastIcon()
    {
        try
        {
            var toolkitType = typeof(ToastNotificationManagerCompat);
            // This next line is needed so the ToastNotificationManagerCompat static
            // constructor is ran first, otherwise the InstallAttributeApi is always true
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(toolkitType.TypeHandle);
            // With the flag off, Uninstall is the only action and no icon file is touched.
            if (!await _featureConfigFacade.UseMsToolkitNotificationToasts())
            {
                ToastNotificationManagerCompat.Uninstall();
                return;
            }

            // Win32AppInfo is reached by reflection with a null target for the static Get. If the
            // type, method or property is missing, or the path is empty, the method returns
            // without touching any file.
            var win32AppInfo = toolkitType.Assembly.GetType($"{toolkitType.Namespace}.Win32AppInfo");
            var win32AppInfoObject = win32AppInfo?.GetMethod("Get")?.Invoke(null, Array.Empty<object>());
            if (win32AppInfo?.GetProperty("IconPath")?.GetValue(win32AppInfoObject) is not string appIconPath ||
                 appIconPath.IsNullOrEmpty())
            {
                return;
            }

            // File.Copy without an overwrite flag throws if the target exists, so the existing
            // icon is deleted first.
            File.Delete(appIconPath);
            File.Copy(_toastAttributionAreaIconPath, appIconPath);
        }
        catch (Exception e)
        {
            // Any failure is only logged, so startup continues with the toolkit's own icon.
            _log.LogError(e, "Unable to apply Windows Notification Toast workaround");
        }
    }

    private Task ShowToastOnBackgroundThread(Notification notification)
    {
        // Bridges the raw thread to a Task, so awaiting callers see either completion or the
        // thrown exception.
        var tcs = new TaskCompletionSource();

        var thread = new Thread(() =>
        {
            try
            {
                BuildAndShowToast(notification);
                tcs.SetResult();
            }
            catch (Exception exception)
            {
                tcs.SetException(exception);
                _log.LogError(exception, "Error showing toast notification on background thread");
            }
        });

        // The thread is set to STA rather than left to the thread pool, whose threads are MTA.
        // IsBackground keeps it from holding the process open at exit.
        thread.SetApartmentState(ApartmentState.STA);
        thread.IsBackground = true;
        thread.Start();

        return tcs.Task;
    }

    private void BuildAndShowToast(Notification notification)
    {
        var builder = new ToastContentBuilder().SetToastDuration(ToastDuration.Long);

        // KeepOnScreen selects the Alarm scenario; otherwise the scenario is Default.
        builder.SetToastScenario(notification.KeepOnScreen ? ToastScenario.Alarm : ToastScenario.Default);

        // Adds the title line first and the content line second, followed by the logo, hero image
        // and actions.
        builder.AddText(notification.Title)
            .AddText(notification.Content)
            .BuildAppLogoOverrideImage(notification.AppLogoOverrideImage, _defaultToastIconPath, notification.UseIconFallback)
            .BuildHeroImage(notification.HeroImage)
            .BuildActions(notification.Actions);

        // A non-empty value replaces any activation set by non-button actions. For example, "x"
        // becomes "<protocol action>:x".
        if (!notification.DefaultActionArguments.IsNullOrEmpty())
        {
            builder = builder.SetProtocolActivation(new Uri($"{_protocolAction}:{notification.DefaultActionArguments}"));
        }
        builder.Show(toast =>
        {
            // This Tag and Group pair is what ClearNotification removes and what
            // GetActiveNotificationIds reads back.
            toast.Tag = notification.MessageId;
            toast.Group = notification.Group ?? "LorbeRel";
        });
    }
}
