using System.Runtime.InteropServices;

namespace PrineVan;

/// <summary>
/// The engine calls of the wrappers: the native prinevan.dll when it can be loaded, otherwise the managed
/// stand-in (stubs/PrineVan). Calls not listed here go to the native library only.
/// </summary>
public class PrineVanH : PrineVanNative
{
    private static readonly bool Native = NativeLibrary.TryLoad("prinevan.dll", typeof(PrineVanH).Assembly, null, out _);

    public static new Result NgCreate(IntPtr config) =>
        Native ? PrineVanNative.NgCreate(config) : StandInPrineVan.NgCreate(config);

    public static new Result NgDestroy() =>
        Native ? PrineVanNative.NgDestroy() : StandInPrineVan.NgDestroy();

    public static new Result NgEnableFileProtection(IntPtr quarantineFolder, ulong quarantineFolderLen, IntPtr driverName, ulong driverNameLen, IntPtr driverAltitude, ulong driverAltitudeLen, bool enableHistory) =>
        Native ? PrineVanNative.NgEnableFileProtection(quarantineFolder, quarantineFolderLen, driverName, driverNameLen, driverAltitude, driverAltitudeLen, enableHistory) : StandInPrineVan.NgEnableFileProtection(quarantineFolder, quarantineFolderLen, driverName, driverNameLen, driverAltitude, driverAltitudeLen, enableHistory);

    public static new Result NgDisableFileProtection() =>
        Native ? PrineVanNative.NgDisableFileProtection() : StandInPrineVan.NgDisableFileProtection();

    public static new Result NgStartFileProtection() =>
        Native ? PrineVanNative.NgStartFileProtection() : StandInPrineVan.NgStartFileProtection();

    public static new Result NgStopFileProtection() =>
        Native ? PrineVanNative.NgStopFileProtection() : StandInPrineVan.NgStopFileProtection();

    public static new Result NgInstallFilesystemDriver() =>
        Native ? PrineVanNative.NgInstallFilesystemDriver() : StandInPrineVan.NgInstallFilesystemDriver();

    public static new Result NgUninstallFilesystemDriver() =>
        Native ? PrineVanNative.NgUninstallFilesystemDriver() : StandInPrineVan.NgUninstallFilesystemDriver();

    public static new Result NgEnableWebProtection(IntPtr driverName, ulong driverNameLen) =>
        Native ? PrineVanNative.NgEnableWebProtection(driverName, driverNameLen) : StandInPrineVan.NgEnableWebProtection(driverName, driverNameLen);

    public static new Result NgDisableWebProtection() =>
        Native ? PrineVanNative.NgDisableWebProtection() : StandInPrineVan.NgDisableWebProtection();

    public static new Result NgWebProtectionDriverInstall() =>
        Native ? PrineVanNative.NgWebProtectionDriverInstall() : StandInPrineVan.NgWebProtectionDriverInstall();

    public static new Result NgWebProtectionDriverUninstall() =>
        Native ? PrineVanNative.NgWebProtectionDriverUninstall() : StandInPrineVan.NgWebProtectionDriverUninstall();

    public static new Result NgWebProtectionDriverStart() =>
        Native ? PrineVanNative.NgWebProtectionDriverStart() : StandInPrineVan.NgWebProtectionDriverStart();

    public static new Result NgWebProtectionDriverStop() =>
        Native ? PrineVanNative.NgWebProtectionDriverStop() : StandInPrineVan.NgWebProtectionDriverStop();

    public static new Result NgWebProtectionStart() =>
        Native ? PrineVanNative.NgWebProtectionStart() : StandInPrineVan.NgWebProtectionStart();

    public static new Result NgWebProtectionStop() =>
        Native ? PrineVanNative.NgWebProtectionStop() : StandInPrineVan.NgWebProtectionStop();

    public static new void NgFreeString(IntPtr str)
    {
        if (Native) PrineVanNative.NgFreeString(str); else StandInPrineVan.NgFreeString(str);
    }

    public static new Result NgManglerFree(IntPtr str) =>
        Native ? PrineVanNative.NgManglerFree(str) : StandInPrineVan.NgManglerFree(str);

    public static new void NgGetVersion(ref VersionPtr version)
    {
        if (Native) PrineVanNative.NgGetVersion(ref version); else StandInPrineVan.NgGetVersion(ref version);
    }

    public static new Result NgSetApiToken(IntPtr token, ulong tokenSize) =>
        Native ? PrineVanNative.NgSetApiToken(token, tokenSize) : StandInPrineVan.NgSetApiToken(token, tokenSize);

    public static new Result NgSetApiUrl(IntPtr url, ulong urlSize) =>
        Native ? PrineVanNative.NgSetApiUrl(url, urlSize) : StandInPrineVan.NgSetApiUrl(url, urlSize);

    public static new Result NgEnableScanner(Scanner scanner, bool enable) =>
        Native ? PrineVanNative.NgEnableScanner(scanner, enable) : StandInPrineVan.NgEnableScanner(scanner, enable);

    public static new Result NgAllowFileUpload(bool allow) =>
        Native ? PrineVanNative.NgAllowFileUpload(allow) : StandInPrineVan.NgAllowFileUpload(allow);

    public static new Result NgSetScannerTrust(Scanner scanner, ScannerTrustLevel trust) =>
        Native ? PrineVanNative.NgSetScannerTrust(scanner, trust) : StandInPrineVan.NgSetScannerTrust(scanner, trust);

    public static new Result NgSetFileScanTimeout(uint timeoutSeconds) =>
        Native ? PrineVanNative.NgSetFileScanTimeout(timeoutSeconds) : StandInPrineVan.NgSetFileScanTimeout(timeoutSeconds);

    public static new Result NgCancelFileScan(IntPtr uuid, ulong uuidSize) =>
        Native ? PrineVanNative.NgCancelFileScan(uuid, uuidSize) : StandInPrineVan.NgCancelFileScan(uuid, uuidSize);

    public static new IntPtr NgListQuarantinedFiles() =>
        Native ? PrineVanNative.NgListQuarantinedFiles() : StandInPrineVan.NgListQuarantinedFiles();

    public static new Result NgUnquarantineFile(byte[] file_uuid, IntPtr restoreFolderPath, ulong restoreFolderPathSize, bool overwrite) =>
        Native ? PrineVanNative.NgUnquarantineFile(file_uuid, restoreFolderPath, restoreFolderPathSize, overwrite) : StandInPrineVan.NgUnquarantineFile(file_uuid, restoreFolderPath, restoreFolderPathSize, overwrite);

    public static new Result NgDeleteQuarantinedFile(byte[] file_uuid) =>
        Native ? PrineVanNative.NgDeleteQuarantinedFile(file_uuid) : StandInPrineVan.NgDeleteQuarantinedFile(file_uuid);

    public static new Result NgDeleteAllQuarantinedFiles() =>
        Native ? PrineVanNative.NgDeleteAllQuarantinedFiles() : StandInPrineVan.NgDeleteAllQuarantinedFiles();

    public static new IntPtr NgFileProtectionHistoryQuery(IntPtr scanEntryFilter, ulong filterSize, int recordPerPage, int pageToken) =>
        Native ? PrineVanNative.NgFileProtectionHistoryQuery(scanEntryFilter, filterSize, recordPerPage, pageToken) : StandInPrineVan.NgFileProtectionHistoryQuery(scanEntryFilter, filterSize, recordPerPage, pageToken);

    public static new Result NgFileProtectionHistoryDelete(IntPtr scanEntryFilter, ulong filterSize) =>
        Native ? PrineVanNative.NgFileProtectionHistoryDelete(scanEntryFilter, filterSize) : StandInPrineVan.NgFileProtectionHistoryDelete(scanEntryFilter, filterSize);

    public static new Result NgFileProtectionHistoryDeleteById(byte[] entryId) =>
        Native ? PrineVanNative.NgFileProtectionHistoryDeleteById(entryId) : StandInPrineVan.NgFileProtectionHistoryDeleteById(entryId);

    public static new Result NgFileProtectionStatsGetHourlyDetectedCount(ulong fromNs, ulong toNs, int scanStatus, NgFileProtectionHourlyStatsCallback callback, IntPtr userData) =>
        Native ? PrineVanNative.NgFileProtectionStatsGetHourlyDetectedCount(fromNs, toNs, scanStatus, callback, userData) : StandInPrineVan.NgFileProtectionStatsGetHourlyDetectedCount(fromNs, toNs, scanStatus, callback, userData);

    public static new Result NgWebProtectionSetFeatureConfig(string features, out IntPtr jsonPtr) =>
        Native ? PrineVanNative.NgWebProtectionSetFeatureConfig(features, out jsonPtr) : StandInPrineVan.NgWebProtectionSetFeatureConfig(features, out jsonPtr);

    public static new Result NgWebProtectionSetLang(string lang, out IntPtr jsonPtr) =>
        Native ? PrineVanNative.NgWebProtectionSetLang(lang, out jsonPtr) : StandInPrineVan.NgWebProtectionSetLang(lang, out jsonPtr);

    public static new Result NgWebProtectionEnableErrorLogging(out IntPtr jsonPtr) =>
        Native ? PrineVanNative.NgWebProtectionEnableErrorLogging(out jsonPtr) : StandInPrineVan.NgWebProtectionEnableErrorLogging(out jsonPtr);

    public static new Result NgWebProtectionDisableErrorLogging(out IntPtr jsonPtr) =>
        Native ? PrineVanNative.NgWebProtectionDisableErrorLogging(out jsonPtr) : StandInPrineVan.NgWebProtectionDisableErrorLogging(out jsonPtr);

    public static new Result NgWebProtectionEnableExtendedErrorLogging(out IntPtr jsonPtr) =>
        Native ? PrineVanNative.NgWebProtectionEnableExtendedErrorLogging(out jsonPtr) : StandInPrineVan.NgWebProtectionEnableExtendedErrorLogging(out jsonPtr);

    public static new Result NgWebProtectionDisableExtendedErrorLogging(out IntPtr jsonPtr) =>
        Native ? PrineVanNative.NgWebProtectionDisableExtendedErrorLogging(out jsonPtr) : StandInPrineVan.NgWebProtectionDisableExtendedErrorLogging(out jsonPtr);

    public static new Result NgWebProtectionCategoriesGet(out IntPtr jsonPtr) =>
        Native ? PrineVanNative.NgWebProtectionCategoriesGet(out jsonPtr) : StandInPrineVan.NgWebProtectionCategoriesGet(out jsonPtr);

    public static new Result NgWebProtectionCategoriesSetEnable(out IntPtr jsonPtr, uint id, bool enable) =>
        Native ? PrineVanNative.NgWebProtectionCategoriesSetEnable(out jsonPtr, id, enable) : StandInPrineVan.NgWebProtectionCategoriesSetEnable(out jsonPtr, id, enable);

    public static new Result NgWebProtectionCategoriesSetEnableMultiple(out IntPtr jsonPtr, uint[] ids, int ids_count, bool enable) =>
        Native ? PrineVanNative.NgWebProtectionCategoriesSetEnableMultiple(out jsonPtr, ids, ids_count, enable) : StandInPrineVan.NgWebProtectionCategoriesSetEnableMultiple(out jsonPtr, ids, ids_count, enable);

    public static new Result NgWebProtectionUserFilterClear(out IntPtr jsonPtr) =>
        Native ? PrineVanNative.NgWebProtectionUserFilterClear(out jsonPtr) : StandInPrineVan.NgWebProtectionUserFilterClear(out jsonPtr);

    public static new Result NgWebProtectionUserFilterClearOne(out IntPtr jsonPtr, uint refId) =>
        Native ? PrineVanNative.NgWebProtectionUserFilterClearOne(out jsonPtr, refId) : StandInPrineVan.NgWebProtectionUserFilterClearOne(out jsonPtr, refId);

    public static new Result NgWebProtectionUserFilterClearCategoriesForOne(out IntPtr jsonPtr, uint refId, string catIds) =>
        Native ? PrineVanNative.NgWebProtectionUserFilterClearCategoriesForOne(out jsonPtr, refId, catIds) : StandInPrineVan.NgWebProtectionUserFilterClearCategoriesForOne(out jsonPtr, refId, catIds);

    public static new Result NgWebProtectionUserFilterSetMultipleCategoriesForReferrer(out IntPtr jsonPtr, uint refId, string catIds, bool enable) =>
        Native ? PrineVanNative.NgWebProtectionUserFilterSetMultipleCategoriesForReferrer(out jsonPtr, refId, catIds, enable) : StandInPrineVan.NgWebProtectionUserFilterSetMultipleCategoriesForReferrer(out jsonPtr, refId, catIds, enable);

    public static new Result NgWebProtectionUserFilterSetMultipleCategoriesForUrl(out IntPtr jsonPtr, uint refId, uint urlId, string catIds, bool enable) =>
        Native ? PrineVanNative.NgWebProtectionUserFilterSetMultipleCategoriesForUrl(out jsonPtr, refId, urlId, catIds, enable) : StandInPrineVan.NgWebProtectionUserFilterSetMultipleCategoriesForUrl(out jsonPtr, refId, urlId, catIds, enable);

    public static new Result NgWebProtectionStatsClear(out IntPtr jsonPtr) =>
        Native ? PrineVanNative.NgWebProtectionStatsClear(out jsonPtr) : StandInPrineVan.NgWebProtectionStatsClear(out jsonPtr);

    public static new Result NgWebProtectionStatsClearBlockedAttemptsByCategories(out IntPtr jsonPtr, string categoryIds) =>
        Native ? PrineVanNative.NgWebProtectionStatsClearBlockedAttemptsByCategories(out jsonPtr, categoryIds) : StandInPrineVan.NgWebProtectionStatsClearBlockedAttemptsByCategories(out jsonPtr, categoryIds);

    public static new Result NgWebProtectionStatsClearCategoriesForOne(out IntPtr jsonPtr, uint refererId, string categoryIds) =>
        Native ? PrineVanNative.NgWebProtectionStatsClearCategoriesForOne(out jsonPtr, refererId, categoryIds) : StandInPrineVan.NgWebProtectionStatsClearCategoriesForOne(out jsonPtr, refererId, categoryIds);

    public static new Result NgWebProtectionStatsClearTtl(out IntPtr jsonPtr, uint days) =>
        Native ? PrineVanNative.NgWebProtectionStatsClearTtl(out jsonPtr, days) : StandInPrineVan.NgWebProtectionStatsClearTtl(out jsonPtr, days);

    public static new Result NgWebProtectionStatsEnableAnalytics(out IntPtr jsonPtr) =>
        Native ? PrineVanNative.NgWebProtectionStatsEnableAnalytics(out jsonPtr) : StandInPrineVan.NgWebProtectionStatsEnableAnalytics(out jsonPtr);

    public static new Result NgWebProtectionStatsDisableAnalytics(out IntPtr jsonPtr) =>
        Native ? PrineVanNative.NgWebProtectionStatsDisableAnalytics(out jsonPtr) : StandInPrineVan.NgWebProtectionStatsDisableAnalytics(out jsonPtr);

    public static new Result NgWebProtectionStatsGetCounters(out IntPtr jsonPtr, string categoryIds) =>
        Native ? PrineVanNative.NgWebProtectionStatsGetCounters(out jsonPtr, categoryIds) : StandInPrineVan.NgWebProtectionStatsGetCounters(out jsonPtr, categoryIds);

    public static new Result NgWebProtectionStatsGetDetectedCount(out IntPtr jsonPtr, string categoryIds, uint days) =>
        Native ? PrineVanNative.NgWebProtectionStatsGetDetectedCount(out jsonPtr, categoryIds, days) : StandInPrineVan.NgWebProtectionStatsGetDetectedCount(out jsonPtr, categoryIds, days);

    public static new Result NgWebProtectionStatsGetReferer(out IntPtr jsonPtr, uint refererId) =>
        Native ? PrineVanNative.NgWebProtectionStatsGetReferer(out jsonPtr, refererId) : StandInPrineVan.NgWebProtectionStatsGetReferer(out jsonPtr, refererId);

    public static new Result NgWebProtectionStatsGetReferersList(out IntPtr jsonPtr, string categoryIds) =>
        Native ? PrineVanNative.NgWebProtectionStatsGetReferersList(out jsonPtr, categoryIds) : StandInPrineVan.NgWebProtectionStatsGetReferersList(out jsonPtr, categoryIds);

    public static new Result NgWebProtectionStatsHaveChanges(out IntPtr jsonPtr, string categoryIds) =>
        Native ? PrineVanNative.NgWebProtectionStatsHaveChanges(out jsonPtr, categoryIds) : StandInPrineVan.NgWebProtectionStatsHaveChanges(out jsonPtr, categoryIds);

    public static new Result NgWebProtectionStatsGetHourlyDetectedCount(long fromUnixTimestampUtc, long toUnixTimestampUtc, NgManglerHourlyStatsCallback callback, IntPtr userData, out uint errorCode) =>
        Native ? PrineVanNative.NgWebProtectionStatsGetHourlyDetectedCount(fromUnixTimestampUtc, toUnixTimestampUtc, callback, userData, out errorCode) : StandInPrineVan.NgWebProtectionStatsGetHourlyDetectedCount(fromUnixTimestampUtc, toUnixTimestampUtc, callback, userData, out errorCode);

    public static new Result NgGetBrowserList(out IntPtr jsonPtr) =>
        Native ? PrineVanNative.NgGetBrowserList(out jsonPtr) : StandInPrineVan.NgGetBrowserList(out jsonPtr);

    public static new Result NgEnableSystemProtection() =>
        Native ? PrineVanNative.NgEnableSystemProtection() : StandInPrineVan.NgEnableSystemProtection();

    public static new Result NgDisableSystemProtection() =>
        Native ? PrineVanNative.NgDisableSystemProtection() : StandInPrineVan.NgDisableSystemProtection();

    public static new Result NgSystemProtectionGetVulnerableApps(IntPtr userSid, ulong userSidSize, out IntPtr result) =>
        Native ? PrineVanNative.NgSystemProtectionGetVulnerableApps(userSid, userSidSize, out result) : StandInPrineVan.NgSystemProtectionGetVulnerableApps(userSid, userSidSize, out result);

    public static new Result NgStartSystemScan(IntPtr scanPath) =>
        Native ? PrineVanNative.NgStartSystemScan(scanPath) : StandInPrineVan.NgStartSystemScan(scanPath);

    public static new Result NgCancelSystemScan() =>
        Native ? PrineVanNative.NgCancelSystemScan() : StandInPrineVan.NgCancelSystemScan();

    public static new Result NgSetOnScanStartEvent(OnScanStartEventDelegate cb) =>
        Native ? PrineVanNative.NgSetOnScanStartEvent(cb) : StandInPrineVan.NgSetOnScanStartEvent(cb);

    public static new Result NgSetOnMalwareDetectedEvent(OnMalwareDetectedEventDelegate cb) =>
        Native ? PrineVanNative.NgSetOnMalwareDetectedEvent(cb) : StandInPrineVan.NgSetOnMalwareDetectedEvent(cb);

    public static new Result NgSetOnMalwareDeletedEvent(OnMalwareDeletedEventDelegate cb) =>
        Native ? PrineVanNative.NgSetOnMalwareDeletedEvent(cb) : StandInPrineVan.NgSetOnMalwareDeletedEvent(cb);

    public static new Result NgSetOnScanEndEvent(OnScanEndEventDelegate cb) =>
        Native ? PrineVanNative.NgSetOnScanEndEvent(cb) : StandInPrineVan.NgSetOnScanEndEvent(cb);

    public static new Result NgSetOnSystemScanProgressEvent(OnSystemScanProgressEventDelegate cb) =>
        Native ? PrineVanNative.NgSetOnSystemScanProgressEvent(cb) : StandInPrineVan.NgSetOnSystemScanProgressEvent(cb);

    public static new Result NgSetOnSystemScanCompletedEvent(OnSystemScanCompletedEventDelegate cb) =>
        Native ? PrineVanNative.NgSetOnSystemScanCompletedEvent(cb) : StandInPrineVan.NgSetOnSystemScanCompletedEvent(cb);
}
