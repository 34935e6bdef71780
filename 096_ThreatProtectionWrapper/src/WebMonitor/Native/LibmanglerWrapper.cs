/*
 * Declares the P/Invoke bindings through which managed code calls the native libmangler library.
 * The calls cover start, pause and teardown, configuration, category and user-filter settings,
 * statistics queries and releasing native memory. Every entry point uses the Cdecl convention. All
 * of them except LibMangler_Free and LibMangler_Stats_GetHourlyDetectedCount return a raw IntPtr
 * that callers must interpret themselves. The class holds no state and enforces no call order, so
 * any sequencing is left to the native library and to the callers.
 */
using System;
using System.Runtime.InteropServices;
using ThreatProtection.Wrapper.Contracts.WebMonitor;

namespace ThreatProtection.Wrapper.WebMonitor.Native;

/// <summary>
/// Internal static class for function and enum imports.
/// </summary>
internal static class LibmanglerWrapper
{
    /// <summary>
    /// The runtime resolves this bare name by adding platform prefixes and suffixes, such as
    /// libmangler.so, libmangler.dylib or libmangler.dll, when an import is first called. A missing
    /// library therefore surfaces as a DllNotFoundException at that first call rather than at
    /// startup.
    /// </summary>
    private const string ThreatProtectionLibrary = "libmangler";

    // LibMangler_Go, LibMangler_Pause, LibMangler_Deinit, LibMangler_Init, LibMangler_SetFeatureConfig,
    // LibMangler_GenerateCertificate, LibMangler_SetToken,
    // LibMangler_SetLang, LibMangler_SetEndpoint

    [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr LibMangler_Go();

    /// <summary>
    /// Signatures here are not checked against the native exports at load time, so a parameter list
    /// that differs from the export only misbehaves when it is called.
    /// </summary>
    [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr LibMangler_Pause();

    [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr LibMangler_Deinit();

    /// <summary>
    /// Paths, names and callbacks all cross as raw pointers, so the caller must allocate any
    /// unmanaged strings and free them only once native code no longer needs them. Any delegate
    /// turned into log_callback or init_callback must stay referenced for as long as native code
    /// may invoke it, or the garbage collector can reclaim it.
    /// </summary>
    [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr LibMangler_Init(
        IntPtr path, int update_interval,
        IntPtr database_path,
        IntPtr app_name,
        IntPtr app_version,
        int events_prod,
        IntPtr log_callback,
        IntPtr init_callback);

    /// <summary>
    /// Only the pointer is passed; the layout or encoding of what it points to is decided by the
    /// native side, not by this declaration.
    /// </summary>
    [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr LibMangler_SetFeatureConfig(
        IntPtr config);

    [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr LibMangler_GenerateCertificate(
        IntPtr name);

    /// <summary>
    /// This import and its neighbours take a single unmarshalled pointer, so the caller owns the
    /// string memory behind it and its encoding.
    /// </summary>
    [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr LibMangler_SetToken(
        IntPtr name);

    [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr LibMangler_SetLang(
        IntPtr name);

    [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr LibMangler_SetEndpoint(
        IntPtr name);

    // LibMangler_Categories_Get, LibMangler_Categories_SetEnable,
    // LibMangler_UserFilter_SetNarrow, LibMangler_UserFilter_UpdateAllNarrowForReferrer,
    // LibMangler_UserFilter_SetWide, LibMangler_UserFilter_Clear, LibMangler_UserFilter_ClearOne,
    // LibMangler_Stats_ClearBlockedAttempts, LibMangler_Stats_Clear, LibMangler_Stats_ClearOne,
    // LibMangler_Stats_ClearTTL

    [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr LibMangler_Categories_Get();

    /// <summary>
    /// With no MarshalAs attribute, bool marshals as a 4-byte Win32 BOOL, where any nonzero value
    /// means true. The same applies to every bool parameter in this class.
    /// </summary>
    [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr LibMangler_Categories_SetEnable(
        int cat_id, bool enable);

    /// <summary>
    /// LibmanglerUserFilterState crosses as its underlying integer, so its numeric values must
    /// match what the native library expects.
    /// </summary>
    [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr LibMangler_UserFilter_SetNarrow(
        int referer_id,
        int url_id,
        LibmanglerUserFilterState state);

    [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr LibMangler_UserFilter_UpdateAllNarrowForReferrer(
        int referer_id,
        LibmanglerUserFilterState state);

    [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr LibMangler_UserFilter_SetWide(
        int referer_id,
        LibmanglerUserFilterState state);

    [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr LibMangler_UserFilter_Clear();

    /// <summary>
    /// The referrer id is passed as a signed 32-bit value with no range check on the managed side.
    /// </summary>
    [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr LibMangler_UserFilter_ClearOne(int referer_id);

    [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr LibMangler_Stats_ClearBlockedAttempts();

    [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr LibMangler_Stats_Clear();

    [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr LibMangler_Stats_ClearOne(int referer_id);

    /// <summary>
    /// days_to_keep reaches native code unchanged; zero or negative values are not filtered here.
    /// </summary>
    [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr LibMangler_Stats_ClearTTL(int days_to_keep);

    // LibMangler_Version, LibMangler_SetRenewTokenCallback, LibMangler_EnableErrorLogging,
    // LibMangler_DisableErrorLogging, LibMangler_SetReporterCallbackLevel, LibMangler_EnableTokenSelfHealing,
    // LibMangler_DisableTokenSelfHealing, LibMangler_EnableExtendedErrorLogging,
    // LibMangler_DisableExtendedErrorLogging, LibMangler_Stats_EnableAnalytics,
    // LibMangler_Stats_DisableAnalytics, LibMangler_Categories_SetEnableMultiple,
    // LibMangler_UserFilter_SetMultipleCategoriesForUrl, LibMangler_UserFilter_SetMultipleCategoriesForReferrer,
    // LibMangler_UserFilter_SetCategoryForUrl, LibMangler_UserFilter_SetCategoryForReferrer,
    // LibMangler_Stats_ClearBlockedAttemptsByCategories, LibMangler_Stats_ClearCategoriesForOne,
    // LibMangler_UserFilter_ClearCategoriesForOne

    [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr LibMangler_Version();

    /// <summary>
    /// If callback comes from a delegate, that delegate must stay alive for as long as native code
    /// may call it.
    /// </summary>
    [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr LibMangler_SetRenewTokenCallback(
        IntPtr callback);

    [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr LibMangler_EnableErrorLogging();

    [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr LibMangler_DisableErrorLogging();

    /// <summary>
    /// The log level crosses as the enum's underlying integer value.
    /// </summary>
    [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr LibMangler_SetReporterCallbackLevel(LibmanglerLogLevel level);

    [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr LibMangler_EnableTokenSelfHealing();

    [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr LibMangler_DisableTokenSelfHealing();

    [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr LibMangler_EnableExtendedErrorLogging();

    [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr LibMangler_DisableExtendedErrorLogging();

    /// <summary>Enables the collection of user statistics.</summary>
    [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr LibMangler_Stats_EnableAnalytics();

    /// <summary>Disables the collection of user statistics.</summary>
    [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr LibMangler_Stats_DisableAnalytics();

    /// <summary>
    /// An int[] is blittable, so the marshaller passes a pointer into the managed array for the
    /// duration of the call. ArraySubType U4 makes native code read the elements as unsigned, so an
    /// id of -1 arrives as 4294967295. length is a one-element array, so native code receives a
    /// pointer to its first element rather than a plain integer.
    /// </summary>
    [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr LibMangler_Categories_SetEnableMultiple(
        [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U4, SizeParamIndex = 1)] int[] cat_id,
        [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U4, SizeConst = 1)] int[] length,
        bool enabled);

    /// <summary>
    /// LPStr sends a temporary null-terminated copy of cat_ids, which is ANSI on Windows and UTF-8
    /// elsewhere on .NET Core, and frees it after the call. Native code must copy the text if it
    /// keeps it.
    /// </summary>
    [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr LibMangler_UserFilter_SetMultipleCategoriesForUrl(
        int ref_id,
        int url_id,
        [MarshalAs(UnmanagedType.LPStr)] string cat_ids,
        bool enabled);

    [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr LibMangler_UserFilter_SetMultipleCategoriesForReferrer(
        int ref_id,
        [MarshalAs(UnmanagedType.LPStr)] string cat_ids,
        bool enabled);

    /// <summary>
    /// The single-category form takes cat_id as a plain int rather than a string.
    /// </summary>
    [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr LibMangler_UserFilter_SetCategoryForUrl(
        int ref_id,
        int url_id,
        int cat_id,
        bool enabled);

    [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr LibMangler_UserFilter_SetCategoryForReferrer(
        int ref_id, int cat_id,
        bool enabled);

    /// <summary>
    /// cat_ids is marshalled as a temporary LPStr copy, as in the calls above; its list syntax is
    /// defined by the native side.
    /// </summary>
    [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr LibMangler_Stats_ClearBlockedAttemptsByCategories(
        [MarshalAs(UnmanagedType.LPStr)] string cat_ids);

    /// <summary>
    /// This takes the same temporary LPStr string plus a referrer id.
    /// </summary>
    [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr LibMangler_Stats_ClearCategoriesForOne(
        int ref_id,
        [MarshalAs(UnmanagedType.LPStr)] string cat_ids);

    /// <summary>
    /// The shape matches LibMangler_Stats_ClearCategoriesForOne, but this call targets the user
    /// filter instead of the statistics.
    /// </summary>
    [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr LibMangler_UserFilter_ClearCategoriesForOne(
        int ref_id,
        [MarshalAs(UnmanagedType.LPStr)] string cat_ids);

    /// <summary>
    /// Deallocate memory which was previously allocated on the native side.
    /// **IMPORTANT:** Call this function to help prevent memory leaks.
    /// </summary>
    [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
    public static extern void LibMangler_Free(IntPtr ptr);

    /// <summary>
    /// catids is marshalled as a temporary LPStr, so passing null sends a null pointer.
    /// </summary>
    [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr LibMangler_Stats_GetCounters(
        [MarshalAs(UnmanagedType.LPStr)] string catids);

    /// <summary>
    /// days is a uint, so a signed value must be cast explicitly by the caller, and -1 cast this
    /// way would arrive as 4294967295.
    /// </summary>
    [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr LibMangler_Stats_GetDetectedCount(
        [MarshalAs(UnmanagedType.LPStr)] string catids, uint days);

    [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr LibMangler_Stats_HaveChanges(
        [MarshalAs(UnmanagedType.LPStr)] string catids);

    /// <summary>
    /// The result is a raw pointer; turning it into managed data is left to the caller.
    /// </summary>
    [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr LibMangler_Stats_GetReferersList(
        [MarshalAs(UnmanagedType.LPStr)] string catids);

    /// <summary>
    /// The referrer id crosses as a signed 32-bit int.
    /// </summary>
    [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr LibMangler_Stats_GetReferer(
        int refid);

    /// <summary>
    /// Unlike the other queries, this returns an int directly rather than a pointer. Both
    /// timestamps are 64-bit values. callback and userData are raw addresses whose targets the
    /// managed caller chooses, and any delegate behind callback must stay referenced while native
    /// code can use it.
    /// </summary>
    [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
    public static extern int LibMangler_Stats_GetHourlyDetectedCount(
        long fromUtcTimestamp, long toUnixTimestamp, IntPtr callback, IntPtr userData);
}
