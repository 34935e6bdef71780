using System.Collections.Generic;
using System.Runtime.InteropServices;
using moose.bridalia;

namespace BrareVan.FendaTo.BridaLia.Internal;

/// <summary>
/// The tracker calls of init, UI, developer and heartbeat events and the test-group, token-renew-date and meshnet context: the native
/// moosebridalia when it can be loaded, otherwise the file-recording stand-in.
/// </summary>
internal static class BridaliaTracker
{
    private const string TestGroupPath = "application.bridalia.config.currentstate.testgroup.value";
    private const string TokenRenewDatePath = "application.bridalia.config.currentstate.tokenrenewdate.value";
    private const string MeshnetEnabledPath = "application.bridalia.config.currentstate.meshnetenabled";
    private const string MeshnetPreferencePath = "application.bridalia.config.userpreferences.meshnetenabled.value";
    private static readonly bool _native = NativeLibrary.TryLoad("moosebridalia", typeof(BridaliaTracker).Assembly, null, out _);

    public static uint MooseBridaliaInit(string eventPath, bool prod, InitCallback init, ErrorListener error) =>
        _native ? Bridalia.MooseBridaliaInit(eventPath, prod, init, error) : FileBridaliaTracker.Init(eventPath, prod, init, error);

    public static uint MooseBridaliaDeinit() => _native ? Bridalia.MooseBridaliaDeinit() : FileBridaliaTracker.Deinit();

    public static uint MooseBridaliaFlushChanges() => _native ? Bridalia.MooseBridaliaFlushChanges() : FileBridaliaTracker.Flush();

    public static uint BridaliaSetContextApplicationBridaliaConfigCurrentStateTestGroupValue(string value) =>
        _native ? Bridalia.BridaliaSetContextApplicationBridaliaConfigCurrentStateTestGroupValue(value) : FileBridaliaTracker.SetContext(TestGroupPath, value);

    public static uint BridaliaUnsetContextApplicationBridaliaConfigCurrentStateTestGroupValue() =>
        _native ? Bridalia.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateTestGroupValue() : FileBridaliaTracker.SetContext(TestGroupPath, null);

    public static uint BridaliaSetContextApplicationBridaliaConfigCurrentStateTokenRenewDateValue(int value) =>
        _native ? Bridalia.BridaliaSetContextApplicationBridaliaConfigCurrentStateTokenRenewDateValue(value) : FileBridaliaTracker.SetContext(TokenRenewDatePath, value.ToString());

    public static uint BridaliaSetContextApplicationBridaliaConfigCurrentStateMeshnetEnabled(bool value) =>
        _native ? Bridalia.BridaliaSetContextApplicationBridaliaConfigCurrentStateMeshnetEnabled(value) : FileBridaliaTracker.SetContext(MeshnetEnabledPath, value.ToString());

    public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesMeshnetEnabledValue(bool value) =>
        _native ? Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesMeshnetEnabledValue(value) : FileBridaliaTracker.SetContext(MeshnetPreferencePath, value.ToString());

    public static uint BridaliaSendServiceQualityStatusHeartbeat(int period, MemoryUsageParams memoryUsage, string debugJson) =>
        _native ? Bridalia.BridaliaSendServiceQualityStatusHeartbeat(period, memoryUsage, debugJson) : FileBridaliaTracker.Record("servicequality.status.heartbeat", new { period, memoryUsage }, debugJson);

    public static uint BridaliaSendUserInterfaceNotificationsClose(NotificationParams notificationParams, string debugJson) =>
        _native ? Bridalia.BridaliaSendUserInterfaceNotificationsClose(notificationParams, debugJson) : FileBridaliaTracker.Record("userinterface.notifications.close", notificationParams, debugJson);

    public static uint BridaliaSendUserInterfaceNotificationsOpen(NotificationParams notificationParams, string debugJson) =>
        _native ? Bridalia.BridaliaSendUserInterfaceNotificationsOpen(notificationParams, debugJson) : FileBridaliaTracker.Record("userinterface.notifications.open", notificationParams, debugJson);

    public static uint BridaliaSendUserInterfaceNotificationsShow(NotificationParams notificationParams, string debugJson) =>
        _native ? Bridalia.BridaliaSendUserInterfaceNotificationsShow(notificationParams, debugJson) : FileBridaliaTracker.Record("userinterface.notifications.show", notificationParams, debugJson);

    public static uint BridaliaSendUserInterfaceUiItemsClick(UiItemsParams uiItemsParams, string debugJson) =>
        _native ? Bridalia.BridaliaSendUserInterfaceUiItemsClick(uiItemsParams, debugJson) : FileBridaliaTracker.Record("userinterface.uiitems.click", uiItemsParams, debugJson);

    public static uint BridaliaSendUserInterfaceUiItemsHover(UiItemsParams uiItemsParams, string debugJson) =>
        _native ? Bridalia.BridaliaSendUserInterfaceUiItemsHover(uiItemsParams, debugJson) : FileBridaliaTracker.Record("userinterface.uiitems.hover", uiItemsParams, debugJson);

    public static uint BridaliaSendUserInterfaceUiItemsShow(UiItemsParams uiItemsParams, string debugJson) =>
        _native ? Bridalia.BridaliaSendUserInterfaceUiItemsShow(uiItemsParams, debugJson) : FileBridaliaTracker.Record("userinterface.uiitems.show", uiItemsParams, debugJson);

    public static uint BridaliaSendDebuggerLoggingLog(string arbitraryJsonValue, List<string> developerContextPaths, string debugJson = "") =>
        _native ? Bridalia.BridaliaSendDebuggerLoggingLog(arbitraryJsonValue, developerContextPaths, debugJson) : FileBridaliaTracker.Record("debugger.logging.log", new { arbitraryJsonValue, developerContextPaths }, debugJson);

    public static uint BridaliaSendDebuggerExceptionHandlingCatchException(string arbitraryJsonValue, List<string> developerContextPaths, string debugJson = "") =>
        _native ? Bridalia.BridaliaSendDebuggerExceptionHandlingCatchException(arbitraryJsonValue, developerContextPaths, debugJson) : FileBridaliaTracker.Record("debugger.exceptionhandling.catchexception", new { arbitraryJsonValue, developerContextPaths }, debugJson);
}
