// Stand-in for the SWIG-generated class `moosethreatprotectionappcsharp` over the vendor's native
// `moosethreatprotectionapp` tracker (the Threat Protection app analytics of 169), which can't be had
// here. It records every event it is sent, with the context set at that time, as one JSON line in
// "<database location>.events.jsonl" instead of queueing it for upload. Result codes are the
// tracker's own (0 success, 2 not initiated, 3 already initiated, 5 storage error).
// Compiled into BrareVan.FendaTo.ThreatProtectionApp (169) as a linked file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Threading.Tasks;

public static class moosethreatprotectionappcsharp
{
    public delegate void InitDelegate(uint result);
    public delegate void ErrorDelegate(uint contentType, uint userAgent, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ThreatprotectionappUTF8Marshaler))] string msg);

    private const uint Success = 0, NotInitiated = 2, AlreadyInitiated = 3, StorageError = 5;
    private static readonly object _lock = new();
    private static readonly Dictionary<string, object?> _context = new();
    private static string? _eventsFile;

    public static uint moose_threatprotectionapp_init(string databaseLocation, string appName, string appVersion, string fendaToVersion, bool isProd, InitDelegate init, ErrorDelegate error)
    {
        lock (_lock)
        {
            if (_eventsFile != null)
            {
                return AlreadyInitiated;
            }

            _eventsFile = databaseLocation + ".events.jsonl";
            _context["application.name"] = appName;
            _context["application.version"] = appVersion;
        }

        // Like the native tracker, init completes through the callback on another thread.
        Task.Run(() => init(Success));
        return Success;
    }

    public static uint moose_threatprotectionapp_deinit()
    {
        lock (_lock)
        {
            if (_eventsFile == null)
            {
                return NotInitiated;
            }

            _eventsFile = null;
            _context.Clear();
            return Success;
        }
    }

    public static uint threatprotectionapp_flush_changes()
    {
        lock (_lock)
        {
            return _eventsFile == null ? NotInitiated : Success;
        }
    }

    public static uint threatprotectionapp_send_developer_logging_log(int errorCode, ThreatprotectionappLogLevel level, string message) =>
        Send("developer.logging.log", new { errorCode, level = level.ToString(), message });

    public static uint threatprotectionapp_send_serviceQuality_fileScanner_checkFile(ThreatprotectionappDeletionStatus deletionStatus, ThreatprotectionappEventTrigger trigger, string fileHash, string scanId, ThreatprotectionappScanStatus scanStatus) =>
        Send("serviceQuality.fileScanner.checkFile", new { deletionStatus = deletionStatus.ToString(), trigger = trigger.ToString(), fileHash, scanId, scanStatus = scanStatus.ToString() });

    public static uint threatprotectionapp_send_userInterface_notifications_close(ThreatprotectionappNotificationCategory category, string itemName, string itemValue) =>
        Send("userInterface.notifications.close", new { category = category.ToString(), itemName, itemValue });

    public static uint threatprotectionapp_send_userInterface_notifications_open(ThreatprotectionappNotificationCategory category, string itemName, string itemValue) =>
        Send("userInterface.notifications.open", new { category = category.ToString(), itemName, itemValue });

    public static uint threatprotectionapp_send_userInterface_notifications_show(ThreatprotectionappNotificationCategory category, string itemName, string itemValue) =>
        Send("userInterface.notifications.show", new { category = category.ToString(), itemName, itemValue });

    public static uint threatprotectionapp_send_userInterface_uiItems_click(string fromReference, string itemName, ThreatprotectionappUserInterfaceItemType itemType, string itemValue) =>
        Send("userInterface.uiItems.click", new { fromReference, itemName, itemType = itemType.ToString(), itemValue });

    public static uint threatprotectionapp_send_userInterface_uiItems_hover(string fromReference, string itemName, ThreatprotectionappUserInterfaceItemType itemType, string itemValue) =>
        Send("userInterface.uiItems.hover", new { fromReference, itemName, itemType = itemType.ToString(), itemValue });

    public static uint threatprotectionapp_send_userInterface_uiItems_show(string fromReference, string itemName, ThreatprotectionappUserInterfaceItemType itemType, string itemValue) =>
        Send("userInterface.uiItems.show", new { fromReference, itemName, itemType = itemType.ToString(), itemValue });

    public static uint threatprotectionapp_set_context_application_config_userPreferences_adProtectionEnabled_value(bool value) => Set("application.config.userPreferences.adProtectionEnabled", value);
    public static uint threatprotectionapp_set_context_application_config_userPreferences_cookieConsentHidingEnabled_value(bool value) => Set("application.config.userPreferences.cookieConsentHidingEnabled", value);
    public static uint threatprotectionapp_set_context_application_config_userPreferences_deepScanEnabled_value(bool value) => Set("application.config.userPreferences.deepScanEnabled", value);
    public static uint threatprotectionapp_set_context_application_config_userPreferences_fileMalwareProtectionEnabled_value(bool value) => Set("application.config.userPreferences.fileMalwareProtectionEnabled", value);
    public static uint threatprotectionapp_set_context_application_config_userPreferences_tlsNotificationsEnabled_value(bool value) => Set("application.config.userPreferences.tlsNotificationsEnabled", value);
    public static uint threatprotectionapp_set_context_application_config_userPreferences_trackersProtectionEnabled_value(bool value) => Set("application.config.userPreferences.trackersProtectionEnabled", value);
    public static uint threatprotectionapp_set_context_application_config_userPreferences_urlStrippingEnabled_value(bool value) => Set("application.config.userPreferences.urlStrippingEnabled", value);
    public static uint threatprotectionapp_set_context_application_config_userPreferences_webMalwareProtectionEnabled_value(bool value) => Set("application.config.userPreferences.webMalwareProtectionEnabled", value);
    public static uint threatprotectionapp_unset_context_application_config_userPreferences_cookieConsentHidingEnabled_value() => Set("application.config.userPreferences.cookieConsentHidingEnabled", null);
    public static uint threatprotectionapp_unset_context_application_config_userPreferences_tlsNotificationsEnabled_value() => Set("application.config.userPreferences.tlsNotificationsEnabled", null);

    public static uint threatprotectionapp_set_context_device_brand(string value) => Set("device.brand", value);
    public static uint threatprotectionapp_set_context_device_fp(string value) => Set("device.fp", value);
    public static uint threatprotectionapp_set_context_device_location_city(string value) => Set("device.location.city", value);
    public static uint threatprotectionapp_set_context_device_location_country(string value) => Set("device.location.country", value);
    public static uint threatprotectionapp_set_context_device_location_region(string value) => Set("device.location.region", value);
    public static uint threatprotectionapp_set_context_device_model(string value) => Set("device.model", value);
    public static uint threatprotectionapp_set_context_device_os(string value) => Set("device.os", value);
    public static uint threatprotectionapp_set_context_device_resolution(string value) => Set("device.resolution", value);
    public static uint threatprotectionapp_set_context_device_timeZone(string value) => Set("device.timeZone", value);
    public static uint threatprotectionapp_set_context_device_type(ThreatprotectionappDeviceType value) => Set("device.type", value.ToString());
    public static uint threatprotectionapp_set_context_user_fp(string value) => Set("user.fp", value);
    public static uint threatprotectionapp_unset_context_device_brand() => Set("device.brand", null);
    public static uint threatprotectionapp_unset_context_device_fp() => Set("device.fp", null);
    public static uint threatprotectionapp_unset_context_device_location_city() => Set("device.location.city", null);
    public static uint threatprotectionapp_unset_context_device_location_country() => Set("device.location.country", null);
    public static uint threatprotectionapp_unset_context_device_location_region() => Set("device.location.region", null);
    public static uint threatprotectionapp_unset_context_device_model() => Set("device.model", null);
    public static uint threatprotectionapp_unset_context_device_os() => Set("device.os", null);
    public static uint threatprotectionapp_unset_context_device_resolution() => Set("device.resolution", null);
    public static uint threatprotectionapp_unset_context_device_timeZone() => Set("device.timeZone", null);
    public static uint threatprotectionapp_unset_context_device_type() => Set("device.type", null);
    public static uint threatprotectionapp_unset_context_user_fp() => Set("user.fp", null);

    // A null value unsets the context path.
    private static uint Set(string path, object? value)
    {
        lock (_lock)
        {
            if (_eventsFile == null)
            {
                return NotInitiated;
            }

            if (value == null)
            {
                _context.Remove(path);
            }
            else
            {
                _context[path] = value;
            }

            return Success;
        }
    }

    private static uint Send(string kind, object payload)
    {
        lock (_lock)
        {
            if (_eventsFile == null)
            {
                return NotInitiated;
            }

            try
            {
                string line = JsonSerializer.Serialize(new { kind, time = DateTimeOffset.UtcNow, payload, context = _context });
                File.AppendAllText(_eventsFile, line + Environment.NewLine);
                return Success;
            }
            catch (Exception e) when (e is IOException or UnauthorizedAccessException)
            {
                return StorageError;
            }
        }
    }
}

// Stand-in for SWIG's UTF-8 string marshaler of the same binding.
public class ThreatprotectionappUTF8Marshaler : ICustomMarshaler
{
    private static readonly ThreatprotectionappUTF8Marshaler _instance = new();
    public static ICustomMarshaler GetInstance(string cookie) => _instance;
    public IntPtr MarshalManagedToNative(object managedObj) => Marshal.StringToCoTaskMemUTF8((string)managedObj);
    public object MarshalNativeToManaged(IntPtr pNativeData) => Marshal.PtrToStringUTF8(pNativeData) ?? string.Empty;
    public void CleanUpNativeData(IntPtr pNativeData) => Marshal.FreeCoTaskMem(pNativeData);
    public void CleanUpManagedData(object managedObj) { }
    public int GetNativeDataSize() => -1;
}
