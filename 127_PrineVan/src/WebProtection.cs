/*
 * Exposes a native web-protection library (PrineVanH) as managed methods that report failures
 * through NgException. Driver and protection lifecycle calls only return a native status, which is
 * checked with NgException.ThrowOnNgError. Most mangler calls also write a pointer to a UTF-8 JSON
 * envelope of the form {data, error}. That envelope is parsed into ManglerResult<T>, its error is
 * checked, and the buffer is freed with NgManglerFree. Hourly statistics arrive through a callback
 * that copies native structs into managed objects instead. The browser list arrives as a plain
 * JSON string that is freed with NgFreeString.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Text.Json;

namespace PrineVan;

public class WebProtection(string driverName)
{
    private readonly string _driverName = driverName;

    /// <summary>
    /// Each lifecycle member from here through Stop makes one native call that has no output
    /// buffer, so nothing needs freeing. The returned status goes to NgException.ThrowOnNgError
    /// together with a context message.
    /// </summary>
    [SuppressMessage("Interoperability", "CA1416:Validate platform compatibility", Justification = "Windows CPI library - it is called only on Windows.")]
    public void Disable() => NgException.ThrowOnNgError(PrineVanH.NgDisableWebProtection(), "Could not disable web protection");

    /// <summary>
    /// Installing, uninstalling, starting and stopping the driver are separate native entry points
    /// from starting and stopping protection. This class enforces no order between them.
    /// </summary>
    [SuppressMessage("Interoperability", "CA1416:Validate platform compatibility", Justification = "Windows CPI library - it is called only on Windows.")]
    public void InstallDriver() => NgException.ThrowOnNgError(PrineVanH.NgWebProtectionDriverInstall(), "Could not install driver");

    [SuppressMessage("Interoperability", "CA1416:Validate platform compatibility", Justification = "Windows CPI library - it is called only on Windows.")]
    public void UninstallDriver() => NgException.ThrowOnNgError(PrineVanH.NgWebProtectionDriverUninstall(), "Could not uninstall driver");

    [SuppressMessage("Interoperability", "CA1416:Validate platform compatibility", Justification = "Windows CPI library - it is called only on Windows.")]
    public void StartDriver() => NgException.ThrowOnNgError(PrineVanH.NgWebProtectionDriverStart(), "Could not start driver");

    [SuppressMessage("Interoperability", "CA1416:Validate platform compatibility", Justification = "Windows CPI library - it is called only on Windows.")]
    public void StopDriver() => NgException.ThrowOnNgError(PrineVanH.NgWebProtectionDriverStop(), "Could not stop driver");

    /// <summary>
    /// Start and Stop act on web protection itself rather than on the driver.
    /// </summary>
    [SuppressMessage("Interoperability", "CA1416:Validate platform compatibility", Justification = "Windows CPI library - it is called only on Windows.")]
    public void Start() => NgException.ThrowOnNgError(PrineVanH.NgWebProtectionStart(), "Could not start web protection");

    [SuppressMessage("Interoperability", "CA1416:Validate platform compatibility", Justification = "Windows CPI library - it is called only on Windows.")]
    public void Stop() => NgException.ThrowOnNgError(PrineVanH.NgWebProtectionStop(), "Could not stop web protection");

    #region Mangler
    /// <summary>
    /// A null error object counts as success. An error is raised through NgException.ThrowFailure
    /// only when its message is non-empty, so a reply of { code: 7, message: "" } is treated as
    /// success.
    /// </summary>
    private static void ThrowOnManglerError(ManglerError? err)
    {
        if (err == null)
        {
            return;
        }
        if (!string.IsNullOrEmpty(err.Message))
        {
            NgException.ThrowFailure($"Mangler error: {err.Message} with code: {err.Code}");
        }
    }

    /// <summary>
    /// This is the number-based counterpart for calls that report mangler status as a plain uint
    /// instead of JSON. Zero means success. Any other value, for example 5, produces a failure text
    /// ending in ": error code 5".
    /// </summary>
    private static void ThrowOnManglerErrorCode(uint errorCode, string message)
    {
        if (errorCode != 0)
        {
            NgException.ThrowFailure($"{message}: error code {errorCode}");
        }
    }

    /// <summary>
    /// This is the shared reply handler for mangler calls. It reads the pointer as UTF-8 text,
    /// deserializes it into ManglerResult&lt;T&gt;, checks the error part and returns the data
    /// part. For a value type T, a reply without "data" yields the default value, such as 0 for int
    /// or false for bool.
    /// </summary>
    private static T? GetManglerDataAndFreeMemory<T>(nint ptr)
    {
        try
        {
            // If GetUtf8String gives null, an empty string is deserialized in its place.
            var manglerData = Json.Deserialize<ManglerResult<T>>(ptr.GetUtf8String() ?? string.Empty);
            // The error check runs before the data is returned, so callers never see data from a
            // reply that carries an error message.
            ThrowOnManglerError(manglerData.Error);
            return manglerData.Data;
        }
        finally
        {
            // The free sits in finally, so the native buffer is released whether parsing succeeds,
            // the error check raises, or data is returned. A zero pointer is skipped because there
            // is nothing to free.
            if (ptr != IntPtr.Zero)
            {
                NgException.ThrowOnNgError(PrineVanH.NgManglerFree(ptr), "Could not free mangler memory");
            }
        }
    }

    /// <summary>
    /// This handles commands whose reply data is not needed. Reading the data as JsonElement
    /// accepts any JSON shape, so only the error check and the free have any effect.
    /// </summary>
    private static void ThrowOnManglerErrorAndFreeMemory(nint ptr)
    {
        _ = GetManglerDataAndFreeMemory<JsonElement>(ptr);
    }

    [SuppressMessage("Interoperability", "CA1416:Validate platform compatibility", Justification = "Windows CPI library - it is called only on Windows.")]
    public void SetFeatureConfig(string features)
    {
        // Every mangler command follows this order: check the native status first, then parse and
        // free the reply written to resultPtr.
        NgException.ThrowOnNgError(PrineVanH.NgWebProtectionSetFeatureConfig(features, out var resultPtr), "Could not set feature config");
        ThrowOnManglerErrorAndFreeMemory(resultPtr);
    }

    /// <summary>
    /// The language string is passed to the native call as given. Any failure in the reply envelope
    /// surfaces through ThrowOnManglerError.
    /// </summary>
    [SuppressMessage("Interoperability", "CA1416:Validate platform compatibility", Justification = "Windows CPI library - it is called only on Windows.")]
    public void SetLang(string language)
    {
        NgException.ThrowOnNgError(PrineVanH.NgWebProtectionSetLang(language, out var resultPtr), "Could not set lang");
        ThrowOnManglerErrorAndFreeMemory(resultPtr);
    }

    /// <summary>
    /// The plain and extended error-logging switches are four separate native calls, and each one
    /// returns its own reply buffer to check and free.
    /// </summary>
    [SuppressMessage("Interoperability", "CA1416:Validate platform compatibility", Justification = "Windows CPI library - it is called only on Windows.")]
    public void EnableErrorLogging()
    {
        NgException.ThrowOnNgError(PrineVanH.NgWebProtectionEnableErrorLogging(out var resultPtr), "Could not enable error logging");
        ThrowOnManglerErrorAndFreeMemory(resultPtr);
    }

    [SuppressMessage("Interoperability", "CA1416:Validate platform compatibility", Justification = "Windows CPI library - it is called only on Windows.")]
    public void DisableErrorLogging()
    {
        NgException.ThrowOnNgError(PrineVanH.NgWebProtectionDisableErrorLogging(out var resultPtr), "Could not disable error logging");
        ThrowOnManglerErrorAndFreeMemory(resultPtr);
    }

    [SuppressMessage("Interoperability", "CA1416:Validate platform compatibility", Justification = "Windows CPI library - it is called only on Windows.")]
    public void EnableExtendedErrorLogging()
    {
        NgException.ThrowOnNgError(PrineVanH.NgWebProtectionEnableExtendedErrorLogging(out var resultPtr), "Could not enable extended error logging");
        ThrowOnManglerErrorAndFreeMemory(resultPtr);
    }

    [SuppressMessage("Interoperability", "CA1416:Validate platform compatibility", Justification = "Windows CPI library - it is called only on Windows.")]
    public void DisableExtendedErrorLogging()
    {
        NgException.ThrowOnNgError(PrineVanH.NgWebProtectionDisableExtendedErrorLogging(out var resultPtr), "Could not disable extended error logging");
        ThrowOnManglerErrorAndFreeMemory(resultPtr);
    }

    [SuppressMessage("Interoperability", "CA1416:Validate platform compatibility", Justification = "Windows CPI library - it is called only on Windows.")]
    public WebCategory[]? CategoriesGet()
    {
        NgException.ThrowOnNgError(PrineVanH.NgWebProtectionCategoriesGet(out var resultPtr), "Could not get categories");
        // The result may be null when the reply carries no data.
        return GetManglerDataAndFreeMemory<WebCategory[]?>(resultPtr);
    }

    [SuppressMessage("Interoperability", "CA1416:Validate platform compatibility", Justification = "Windows CPI library - it is called only on Windows.")]
    public void CategoriesSetEnable(uint categoryId, bool enabled)
    {
        // Only one category id is sent here. The failure message includes that id, for example
        // "Could not toggle category 12".
        NgException.ThrowOnNgError(PrineVanH.NgWebProtectionCategoriesSetEnable(out var resultPtr, categoryId, enabled), $"Could not toggle category {categoryId}");
        ThrowOnManglerErrorAndFreeMemory(resultPtr);
    }

    [SuppressMessage("Interoperability", "CA1416:Validate platform compatibility", Justification = "Windows CPI library - it is called only on Windows.")]
    public void CategoriesSetEnableMultiple(uint[] categoryIds, bool enable)
    {
        // Unlike the other members that take category ids, this one passes the uint array and its
        // length straight to the native function rather than as JSON text. Its failure message
        // lists the ids, for example "Could not toggle categories: 3, 7".
        NgException.ThrowOnNgError(PrineVanH.NgWebProtectionCategoriesSetEnableMultiple(out var resultPtr, categoryIds, categoryIds.Length, enable), "Could not toggle categories: " + string.Join(", ", categoryIds));
        ThrowOnManglerErrorAndFreeMemory(resultPtr);
    }

    [SuppressMessage("Interoperability", "CA1416:Validate platform compatibility", Justification = "Windows CPI library - it is called only on Windows.")]
    public void UserFilterClear()
    {
        // This clears all user filters. UserFilterClearOne below limits the clear to one referer
        // id.
        NgException.ThrowOnNgError(PrineVanH.NgWebProtectionUserFilterClear(out var resultPtr), "Could not clear user filter");
        ThrowOnManglerErrorAndFreeMemory(resultPtr);
    }

    [SuppressMessage("Interoperability", "CA1416:Validate platform compatibility", Justification = "Windows CPI library - it is called only on Windows.")]
    public void UserFilterClearOne(uint refererId)
    {
        NgException.ThrowOnNgError(PrineVanH.NgWebProtectionUserFilterClearOne(out var resultPtr, refererId), $"Could not clear user filter for referer {refererId}");
        ThrowOnManglerErrorAndFreeMemory(resultPtr);
    }

    [SuppressMessage("Interoperability", "CA1416:Validate platform compatibility", Justification = "Windows CPI library - it is called only on Windows.")]
    public void UserFilterClearCategoriesForOne(uint refererId, uint[] categoryIds)
    {
        // Here the category ids cross the native boundary as JSON text produced by Json.Serialize.
        // For example, {3, 7} is sent as a JSON array, and the same ids are joined with ", " in
        // the failure message.
        var categoryIdsJson = Json.Serialize(categoryIds);
        NgException.ThrowOnNgError(PrineVanH.NgWebProtectionUserFilterClearCategoriesForOne(out var resultPtr, refererId, categoryIdsJson), $"Could not clear user filter for referer {refererId} and categories {string.Join(", ", categoryIds)}");
        ThrowOnManglerErrorAndFreeMemory(resultPtr);
    }

    [SuppressMessage("Interoperability", "CA1416:Validate platform compatibility", Justification = "Windows CPI library - it is called only on Windows.")]
    public void UserFilterSetMultipleCategoriesForReferrer(uint refererId, uint[] categoryIds, bool enable)
    {
        var categoryIdsJson = Json.Serialize(categoryIds);
        // The enable flag sets the chosen categories either on or off for the referer in a single
        // call.
        NgException.ThrowOnNgError(PrineVanH.NgWebProtectionUserFilterSetMultipleCategoriesForReferrer(out var resultPtr, refererId, categoryIdsJson, enable), $"Could not set user filter for referer {refererId} and categories {string.Join(", ", categoryIds)}");
        ThrowOnManglerErrorAndFreeMemory(resultPtr);
    }

    [SuppressMessage("Interoperability", "CA1416:Validate platform compatibility", Justification = "Windows CPI library - it is called only on Windows.")]
    public void UserFilterSetMultipleCategoriesForUrl(uint refererId, uint urlId, uint[] categoryIds, bool enable)
    {
        var categoryIdsJson = Json.Serialize(categoryIds);
        // URL-level filtering needs both the referer id and the URL id, and both appear in the
        // failure message.
        NgException.ThrowOnNgError(PrineVanH.NgWebProtectionUserFilterSetMultipleCategoriesForUrl(out var resultPtr, refererId, urlId, categoryIdsJson, enable), $"Could not set user filter for URL ID {urlId}, referer {refererId} and categories {string.Join(", ", categoryIds)}");
        ThrowOnManglerErrorAndFreeMemory(resultPtr);
    }

    [SuppressMessage("Interoperability", "CA1416:Validate platform compatibility", Justification = "Windows CPI library - it is called only on Windows.")]
    public void StatsClear()
    {
        // This clears all stats. The members below narrow the clear by category, by referer, or by
        // age.
        NgException.ThrowOnNgError(PrineVanH.NgWebProtectionStatsClear(out var resultPtr), "Could not clear stats");
        ThrowOnManglerErrorAndFreeMemory(resultPtr);
    }

    [SuppressMessage("Interoperability", "CA1416:Validate platform compatibility", Justification = "Windows CPI library - it is called only on Windows.")]
    public void StatsClearBlockedAttemptsByCategories(uint[] categoryIds)
    {
        var categoryIdsJson = Json.Serialize(categoryIds);
        NgException.ThrowOnNgError(PrineVanH.NgWebProtectionStatsClearBlockedAttemptsByCategories(out var resultPtr, categoryIdsJson), $"Could not clear blocked attempts stats for categories {string.Join(", ", categoryIds)}");
        ThrowOnManglerErrorAndFreeMemory(resultPtr);
    }

    [SuppressMessage("Interoperability", "CA1416:Validate platform compatibility", Justification = "Windows CPI library - it is called only on Windows.")]
    public void StatsClearCategoriesForOne(uint refererId, uint[] categoryIds)
    {
        var categoryIdsJson = Json.Serialize(categoryIds);
        NgException.ThrowOnNgError(PrineVanH.NgWebProtectionStatsClearCategoriesForOne(out var resultPtr, refererId, categoryIdsJson), $"Could not clear stats for referer {refererId} and categories {string.Join(", ", categoryIds)}");
        ThrowOnManglerErrorAndFreeMemory(resultPtr);
    }

    [SuppressMessage("Interoperability", "CA1416:Validate platform compatibility", Justification = "Windows CPI library - it is called only on Windows.")]
    public void StatsClearTtl(uint days)
    {
        // The days value is passed through unchanged. The message wording implies that stats older
        // than that many days are cleared.
        NgException.ThrowOnNgError(PrineVanH.NgWebProtectionStatsClearTtl(out var resultPtr, days), $"Could not clear stats older than {days} days");
        ThrowOnManglerErrorAndFreeMemory(resultPtr);
    }

    [SuppressMessage("Interoperability", "CA1416:Validate platform compatibility", Justification = "Windows CPI library - it is called only on Windows.")]
    public void StatsEnableAnalytics()
    {
        // Analytics enable and disable are separate calls, each with its own reply to check and
        // free.
        NgException.ThrowOnNgError(PrineVanH.NgWebProtectionStatsEnableAnalytics(out var resultPtr), "Could not enable analytics");
        ThrowOnManglerErrorAndFreeMemory(resultPtr);
    }

    [SuppressMessage("Interoperability", "CA1416:Validate platform compatibility", Justification = "Windows CPI library - it is called only on Windows.")]
    public void StatsDisableAnalytics()
    {
        NgException.ThrowOnNgError(PrineVanH.NgWebProtectionStatsDisableAnalytics(out var resultPtr), "Could not disable analytics");
        ThrowOnManglerErrorAndFreeMemory(resultPtr);
    }

    [SuppressMessage("Interoperability", "CA1416:Validate platform compatibility", Justification = "Windows CPI library - it is called only on Windows.")]
    public StatsDetectedAndAllowed StatsGetCounters(uint[] categoryIds)
    {
        var categoryIdsJson = Json.Serialize(categoryIds);
        NgException.ThrowOnNgError(PrineVanH.NgWebProtectionStatsGetCounters(out var resultPtr, categoryIdsJson), $"Could not get counters for categories {string.Join(", ", categoryIds)}");
        // The null-forgiving ! only tells the compiler the data is present. It adds no runtime
        // check.
        return GetManglerDataAndFreeMemory<StatsDetectedAndAllowed>(resultPtr)!;
    }

    [SuppressMessage("Interoperability", "CA1416:Validate platform compatibility", Justification = "Windows CPI library - it is called only on Windows.")]
    public int StatsGetDetectedCount(uint[] categoryIds, uint days)
    {
        var categoryIdsJson = Json.Serialize(categoryIds);
        NgException.ThrowOnNgError(PrineVanH.NgWebProtectionStatsGetDetectedCount(out var resultPtr, categoryIdsJson, days), $"Could not get detected count for categories {string.Join(", ", categoryIds)} and {days} days");
        // If the reply has no data, this returns 0 rather than null, because T is int.
        return GetManglerDataAndFreeMemory<int>(resultPtr);
    }

    [SuppressMessage("Interoperability", "CA1416:Validate platform compatibility", Justification = "Windows CPI library - it is called only on Windows.")]
    public RefererStatsData StatsGetReferer(uint refererId)
    {
        NgException.ThrowOnNgError(PrineVanH.NgWebProtectionStatsGetReferer(out var resultPtr, refererId), $"Could not get stats for referer {refererId}");
        // The ! operator only affects nullable analysis here, as in StatsGetCounters.
        return GetManglerDataAndFreeMemory<RefererStatsData>(resultPtr)!;
    }

    [SuppressMessage("Interoperability", "CA1416:Validate platform compatibility", Justification = "Windows CPI library - it is called only on Windows.")]
    public RefererUpdateInfo[]? StatsGetReferersList(uint[] categoryIds)
    {
        var categoryIdsJson = Json.Serialize(categoryIds);
        NgException.ThrowOnNgError(PrineVanH.NgWebProtectionStatsGetReferersList(out var resultPtr, categoryIdsJson), $"Could not get referers list stats for categories {string.Join(", ", categoryIds)}");
        // The result may be null when the reply has no data.
        return GetManglerDataAndFreeMemory<RefererUpdateInfo[]>(resultPtr);
    }

    [SuppressMessage("Interoperability", "CA1416:Validate platform compatibility", Justification = "Windows CPI library - it is called only on Windows.")]
    public bool StatsHaveChanges(uint[] categoryIds)
    {
        var categoryIdsJson = Json.Serialize(categoryIds);
        NgException.ThrowOnNgError(PrineVanH.NgWebProtectionStatsHaveChanges(out var resultPtr, categoryIdsJson), $"Could not check if stats have changes for categories {string.Join(", ", categoryIds)}");
        // A reply without data gives false.
        return GetManglerDataAndFreeMemory<bool>(resultPtr);
    }

    [SuppressMessage("Interoperability", "CA1416:Validate platform compatibility", Justification = "Windows CPI library - it is called only on Windows.")]
    public List<NgManglerHourlyStatsData> StatsGetHourlyDetectedCount(long fromUnixTimestampUtc, long toUnixTimestampUtc)
    {
        // The callback fills this list, and the list is returned once the native call returns. The
        // code therefore relies on the callback running during that call.
        var entries = new List<NgManglerHourlyStatsData>();

        // These are the strides for walking the native arrays. Marshal.SizeOf gives each struct's
        // unmanaged size, not its managed size.
        var dataSize = Marshal.SizeOf<NgManglerHourlyStatsDataPtr>();
        var catSize = Marshal.SizeOf<NgManglerCategoryDetectedCount>();

        // The third callback argument receives the user pointer passed below (IntPtr.Zero) and is
        // ignored, because the lambda reaches entries by capture.
        PrineVanH.NgManglerHourlyStatsCallback fn = (hourlyDataPtr, count, _) =>
        {
            for (int i = 0; i < (int)count; i++)
            {
                // Record i sits at the base pointer plus i strides. For example, if dataSize were
                // 24, record 2 would be read at offset 48.
                var hourlyDataPtrItem = Marshal.PtrToStructure<NgManglerHourlyStatsDataPtr>(hourlyDataPtr + i * dataSize);
                var categoriesCount = (int)hourlyDataPtrItem.CategoriesSize;
                // A record whose CategoriesSize is 0 yields an empty array, and its Categories
                // pointer is never read.
                var categories = new NgManglerCategoryDetectedCount[categoriesCount];
                for (int j = 0; j < categoriesCount; j++)
                {
                    // Each category entry is read at its own offset, j times catSize past that
                    // record's Categories pointer.
                    categories[j] = Marshal.PtrToStructure<NgManglerCategoryDetectedCount>(hourlyDataPtrItem.Categories + j * catSize);
                }

                // Copying into managed objects inside the callback means the returned list holds
                // no native pointers.
                var converted = new NgManglerHourlyStatsData
                {
                    UnixTimestampUtc = hourlyDataPtrItem.UnixTimestampUtc,
                    Categories = categories,
                };

                entries.Add(converted);
            }
        };

        // Two status layers are checked in order. The return value is the native call status, and
        // errorCode carries the mangler status, because this path has no JSON envelope.
        NgException.ThrowOnNgError(PrineVanH.NgWebProtectionStatsGetHourlyDetectedCount(
            fromUnixTimestampUtc, 
            toUnixTimestampUtc, 
            fn, 
            IntPtr.Zero, 
            out uint errorCode), $"Could not get hourly detected count from {fromUnixTimestampUtc} to {toUnixTimestampUtc}");
        // This check is reached only after the native status passed. Entries may already have been
        // collected when it raises.
        ThrowOnManglerErrorCode(errorCode, $"Mangler error while getting hourly detected count from {fromUnixTimestampUtc} to {toUnixTimestampUtc}");

        return entries;
    }

    #endregion

    #region Web Protection
    [SuppressMessage("Interoperability", "CA1416:Validate platform compatibility", Justification = "Windows CPI library - it is called only on Windows.")]
    public List<Browser> GetBrowserList()
    {
        // The browser list comes back as a bare JSON array of Browser objects, not a mangler
        // envelope, so it has no error part to check.
        NgException.ThrowOnNgError(PrineVanH.NgGetBrowserList(out var resultPtr), "Could not get browser list");
        try
        {
            return Json.Deserialize<List<Browser>>(resultPtr.GetUtf8String() ?? string.Empty);
        }
        finally
        {
            // This buffer is freed with NgFreeString rather than NgManglerFree, without a
            // zero-pointer test. Because the free sits in finally, it runs whether or not
            // deserialization succeeds.
            PrineVanH.NgFreeString(resultPtr);
        }
    }
    #endregion
}
