// Stands in for the vendor's native prinevan.dll engine behind the PrineVanH facade (127), used when the
// native library can't be loaded. It keeps the engine's bookkeeping in memory with the engine's result codes:
// feature enable/start state, scanners, file scans (the EICAR test signature counts as malware), the malware
// callbacks and the action they choose (quarantine into the quarantine folder, delete), scan history with its
// filters and paging, quarantine restore/delete, hourly statistics, web categories and user filters.
// There is no filesystem driver or web traffic here: files are scanned by a system scan of a folder, and
// the web statistics hold only what is recorded into them (nothing, on this machine).
// Compiled into PrineVan (127) as a linked file; PrineVanH picks it.
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Json;

namespace PrineVan;

internal static class StandInPrineVan
{
    private static readonly byte[] Eicar = Encoding.ASCII.GetBytes(@"X5O!P%@AP[4\PZX54(P^)7CC)7}$EICAR-STANDARD-ANTIVIRUS-TEST-FILE!$H+H*");
    private static readonly object Lock = new();
    private static readonly IntPtr VersionText = Marshal.StringToCoTaskMemUTF8("stand-in");
    private static readonly (uint Id, string Name)[] CategoryNames =
    [
        (1, "malware"), (2, "adblock"), (3, "tracking"), (4, "urlstripping"), (5, "cookies"), (6, "cookieleakdetection"),
        (7, "tlsnotifications"), (8, "preemptivescan"), (9, "scamdetection"), (10, "cryptoaddress"), (11, "emailscanner")
    ];

    private static bool _created, _fpEnabled, _fpStarted, _fpDriver, _fpHistory, _webEnabled, _webDriver, _webDriverStarted, _webStarted, _systemEnabled;
    private static string _quarantineFolder = string.Empty;
    private static readonly Dictionary<Scanner, bool> Scanners = new();
    private static readonly Dictionary<uint, bool> Categories = new();
    private static readonly Dictionary<uint, HashSet<uint>> ReferrerFilters = new();
    private static readonly List<FileProtectionScanEntry> History = [];
    private static readonly List<QuarantinedFile> Quarantine = [];
    private static CancellationTokenSource? _systemScan;
    private static PrineVanNative.OnScanStartEventDelegate? _onScanStart;
    private static PrineVanNative.OnMalwareDetectedEventDelegate? _onMalwareDetected;
    private static PrineVanNative.OnMalwareDeletedEventDelegate? _onMalwareDeleted;
    private static PrineVanNative.OnScanEndEventDelegate? _onScanEnd;
    private static PrineVanNative.OnSystemScanProgressEventDelegate? _onProgress;
    private static PrineVanNative.OnSystemScanCompletedEventDelegate? _onCompleted;

    public static Result NgCreate(IntPtr config) => Locked(() => _created ? Result.AlreadyExists : Set(() => _created = true));

    public static Result NgDestroy() => Locked(() =>
    {
        _systemScan?.Cancel();
        _created = _fpEnabled = _fpStarted = _webEnabled = _webStarted = _systemEnabled = false;
        return Result.Ok;
    });

    public static void NgGetVersion(ref VersionPtr version) =>
        version = new VersionPtr
        {
            PrineVanPtr = VersionText, ScanLibraryPtr = VersionText, ManglerLibraryPtr = VersionText, NshieldProxyPtr = VersionText,
            MshieldDriverPtr = VersionText, SentinelLibraryPtr = VersionText, StickLibraryPtr = VersionText
        };

    public static Result NgSetApiToken(IntPtr token, ulong tokenSize) => Created(() => tokenSize == 0 ? Result.BadParameters : Result.Ok);

    public static Result NgSetApiUrl(IntPtr url, ulong urlSize) => Created(() => Result.Ok);

    public static void NgFreeString(IntPtr str) => Marshal.FreeCoTaskMem(str);

    public static Result NgManglerFree(IntPtr str)
    {
        Marshal.FreeCoTaskMem(str);
        return Result.Ok;
    }

    // File protection

    public static Result NgEnableFileProtection(IntPtr quarantineFolder, ulong quarantineFolderLen, IntPtr driverName, ulong driverNameLen,
        IntPtr driverAltitude, ulong driverAltitudeLen, bool enableHistory) => Created(() =>
    {
        if (_fpEnabled)
        {
            return Result.FileProtectionAlreadyEnabled;
        }

        _quarantineFolder = quarantineFolder.GetUtf8String(quarantineFolderLen) ?? string.Empty;
        try
        {
            Directory.CreateDirectory(_quarantineFolder);
        }
        catch (Exception e) when (e is IOException or UnauthorizedAccessException or ArgumentException)
        {
            return Result.QuarantineCanNotCreateFolder;
        }

        _fpHistory = enableHistory;
        return Set(() => _fpEnabled = true);
    });

    public static Result NgDisableFileProtection() => WithFileProtection(() => Set(() => _fpEnabled = _fpStarted = false));

    public static Result NgInstallFilesystemDriver() => WithFileProtection(() => Set(() => _fpDriver = true));

    public static Result NgUninstallFilesystemDriver() => WithFileProtection(() => _fpDriver ? Set(() => _fpDriver = false) : Result.DriverNotInstalled);

    public static Result NgStartFileProtection() => WithFileProtection(() =>
        _fpStarted ? Result.FileProtectionAlreadyStarted : Set(() => _fpStarted = true));

    public static Result NgStopFileProtection() => WithFileProtection(() => _fpStarted ? Set(() => _fpStarted = false) : Result.FileProtectionStopped);

    public static Result NgEnableScanner(Scanner scanner, bool enable) => Created(() => Set(() => Scanners[scanner] = enable));

    public static Result NgAllowFileUpload(bool allow) => Created(() => Result.Ok);

    public static Result NgSetScannerTrust(Scanner scanner, ScannerTrustLevel trust) =>
        Created(() => Enum.IsDefined(trust) ? Result.Ok : Result.BadParameters);

    public static Result NgSetFileScanTimeout(uint timeoutSeconds) => Created(() => Result.Ok);

    public static Result NgCancelFileScan(IntPtr uuid, ulong uuidSize) => WithFileProtection(() => Result.Ok);

    public static Result NgSetOnScanStartEvent(PrineVanNative.OnScanStartEventDelegate cb) => Set(() => _onScanStart = cb);

    public static Result NgSetOnMalwareDetectedEvent(PrineVanNative.OnMalwareDetectedEventDelegate cb) => Set(() => _onMalwareDetected = cb);

    public static Result NgSetOnMalwareDeletedEvent(PrineVanNative.OnMalwareDeletedEventDelegate cb) => Set(() => _onMalwareDeleted = cb);

    public static Result NgSetOnScanEndEvent(PrineVanNative.OnScanEndEventDelegate cb) => Set(() => _onScanEnd = cb);

    public static Result NgSetOnSystemScanProgressEvent(PrineVanNative.OnSystemScanProgressEventDelegate cb) => Set(() => _onProgress = cb);

    public static Result NgSetOnSystemScanCompletedEvent(PrineVanNative.OnSystemScanCompletedEventDelegate cb) => Set(() => _onCompleted = cb);

    /// <summary>
    /// Scans every file below the folder (the user's Downloads when none is given) on a background thread.
    /// </summary>
    public static Result NgStartSystemScan(IntPtr scanPath) => WithFileProtection(() =>
    {
        if (_systemScan is { IsCancellationRequested: false })
        {
            return Result.SystemScanAlreadyRunning;
        }

        var root = scanPath.GetUtf8String()
                   ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
        var cts = _systemScan = new CancellationTokenSource();
        Task.Run(() => SystemScan(root, cts));
        return Result.Ok;
    });

    public static Result NgCancelSystemScan() => Locked(() =>
    {
        if (_systemScan is not { IsCancellationRequested: false })
        {
            return Result.SystemScanCancelled;
        }

        _systemScan.Cancel();
        return Result.Ok;
    });

    public static IntPtr NgListQuarantinedFiles() => Locked(() => ToJson(new QuarantinedFiles { result = Result.Ok, data = Quarantine.ToList() }));

    public static Result NgUnquarantineFile(byte[] file_uuid, IntPtr restoreFolderPath, ulong restoreFolderPathSize, bool overwrite) =>
        ChangeQuarantined(file_uuid, file =>
        {
            var folder = restoreFolderPath.GetUtf8String(restoreFolderPathSize);
            var target = string.IsNullOrEmpty(folder) ? file.OriginalFileName : Path.Combine(folder, Path.GetFileName(file.OriginalFileName));
            if (File.Exists(target) && !overwrite)
            {
                return (Result.FileAlreadyExists, file);
            }

            File.Move(file.QuarantinedFileName, target, overwrite);
            return (Result.Ok, file with { State = QuarantinedFileState.Restored });
        });

    public static Result NgDeleteQuarantinedFile(byte[] file_uuid) => ChangeQuarantined(file_uuid, file =>
    {
        File.Delete(file.QuarantinedFileName);
        return (Result.Ok, file with { State = QuarantinedFileState.Deleted });
    });

    public static Result NgDeleteAllQuarantinedFiles() => Locked(() =>
    {
        foreach (var file in Quarantine.Where(f => f.State == QuarantinedFileState.Quarantined).ToList())
        {
            File.Delete(file.QuarantinedFileName);
            Quarantine[Quarantine.IndexOf(file)] = file with { State = QuarantinedFileState.Deleted };
        }

        return Result.Ok;
    });

    public static IntPtr NgFileProtectionHistoryQuery(IntPtr scanEntryFilter, ulong filterSize, int recordPerPage, int pageToken) => Locked(() =>
    {
        var filter = ReadJson<FileProtectionScanEntryFilter>(scanEntryFilter, filterSize);
        var matching = History.Where(entry => Matches(entry, filter)).OrderByDescending(entry => entry.Timestamp).ToList();
        var perPage = Math.Max(recordPerPage, 1);
        return ToJson(new FileProtectionQueryResult
        {
            Result = Result.Ok,
            ScanEntries = matching.Skip(Math.Max(pageToken, 0) * perPage).Take(perPage).ToList(),
            RecordsCount = matching.Count,
            PagesCount = (matching.Count + perPage - 1) / perPage
        });
    });

    public static Result NgFileProtectionHistoryDelete(IntPtr scanEntryFilter, ulong filterSize) => Locked(() =>
    {
        var filter = ReadJson<FileProtectionScanEntryFilter>(scanEntryFilter, filterSize);
        History.RemoveAll(entry => Matches(entry, filter));
        return Result.Ok;
    });

    public static Result NgFileProtectionHistoryDeleteById(byte[] entryId) => Locked(() =>
        History.RemoveAll(entry => entry.Id == Guid.Parse(Encoding.ASCII.GetString(entryId))) > 0 ? Result.Ok : Result.HistoryEntryNotFound);

    public static Result NgFileProtectionStatsGetHourlyDetectedCount(ulong fromNs, ulong toNs, int scanStatus,
        PrineVanNative.NgFileProtectionHourlyStatsCallback callback, IntPtr userData)
    {
        const ulong hourNs = 3_600_000_000_000;
        FileProtectionHourlyStats[] hours;
        lock (Lock)
        {
            hours = History
                .Select(entry => (ulong)DateTimeToNanosecondsConverter.ToNanoseconds(entry.Timestamp))
                .Zip(History, (ns, entry) => (ns, entry))
                .Where(x => x.ns >= fromNs && x.ns <= toNs && (scanStatus == (int)ScanStatus.Any || (int?)x.entry.ScanResult == scanStatus))
                .GroupBy(x => x.ns / hourNs * hourNs)
                .OrderBy(g => g.Key)
                .Select(g => new FileProtectionHourlyStats(g.Key, (uint)g.Count()))
                .ToArray();
        }

        WithArray(hours, (ptr, count) => callback(ptr, (UIntPtr)count, userData));
        return Result.Ok;
    }

    // Web protection

    public static Result NgEnableWebProtection(IntPtr driverName, ulong driverNameLen) => Created(() => Set(() => _webEnabled = true));

    public static Result NgDisableWebProtection() => Web(() => Set(() => _webEnabled = _webStarted = false));

    public static Result NgWebProtectionDriverInstall() => Web(() => Set(() => _webDriver = true));

    public static Result NgWebProtectionDriverUninstall() => Web(() => _webDriver ? Set(() => _webDriver = false) : Result.DriverNotInstalled);

    public static Result NgWebProtectionDriverStart() => Web(() => _webDriver ? Set(() => _webDriverStarted = true) : Result.DriverNotInstalled);

    public static Result NgWebProtectionDriverStop() => Web(() => _webDriverStarted ? Set(() => _webDriverStarted = false) : Result.DriverNotRunning);

    public static Result NgWebProtectionStart() => Web(() => _webDriver ? Set(() => _webStarted = true) : Result.DriverNotInstalled);

    public static Result NgWebProtectionStop() => Web(() => Set(() => _webStarted = false));

    public static Result NgWebProtectionSetFeatureConfig(string features, out IntPtr jsonPtr) => Mangler(out jsonPtr, () => JsonDocument.Parse(features).RootElement.ValueKind);

    public static Result NgWebProtectionSetLang(string lang, out IntPtr jsonPtr) => Mangler(out jsonPtr, () => lang);

    public static Result NgWebProtectionEnableErrorLogging(out IntPtr jsonPtr) => Mangler(out jsonPtr, () => true);

    public static Result NgWebProtectionDisableErrorLogging(out IntPtr jsonPtr) => Mangler(out jsonPtr, () => false);

    public static Result NgWebProtectionEnableExtendedErrorLogging(out IntPtr jsonPtr) => Mangler(out jsonPtr, () => true);

    public static Result NgWebProtectionDisableExtendedErrorLogging(out IntPtr jsonPtr) => Mangler(out jsonPtr, () => false);

    public static Result NgWebProtectionCategoriesGet(out IntPtr jsonPtr) => Mangler(out jsonPtr, () =>
        CategoryNames.Select(c => new WebCategory { Id = c.Id, Name = c.Name, Enabled = Categories.GetValueOrDefault(c.Id) }).ToArray());

    public static Result NgWebProtectionCategoriesSetEnable(out IntPtr jsonPtr, uint id, bool enable) =>
        NgWebProtectionCategoriesSetEnableMultiple(out jsonPtr, [id], 1, enable);

    public static Result NgWebProtectionCategoriesSetEnableMultiple(out IntPtr jsonPtr, uint[] ids, int ids_count, bool enable) => Mangler(out jsonPtr, () =>
    {
        foreach (var id in ids.Take(ids_count))
        {
            if (CategoryNames.All(c => c.Id != id))
            {
                throw new ArgumentException($"Unknown category {id}");
            }

            Categories[id] = enable;
        }

        return true;
    });

    public static Result NgWebProtectionUserFilterClear(out IntPtr jsonPtr) => Mangler(out jsonPtr, () =>
    {
        ReferrerFilters.Clear();
        return true;
    });

    public static Result NgWebProtectionUserFilterClearOne(out IntPtr jsonPtr, uint refId) => Mangler(out jsonPtr, () => ReferrerFilters.Remove(refId));

    public static Result NgWebProtectionUserFilterClearCategoriesForOne(out IntPtr jsonPtr, uint refId, string catIds) =>
        NgWebProtectionUserFilterSetMultipleCategoriesForReferrer(out jsonPtr, refId, catIds, true);

    /// <summary>
    /// A referrer's filter holds the categories turned off for it; enabling a category takes it out.
    /// </summary>
    public static Result NgWebProtectionUserFilterSetMultipleCategoriesForReferrer(out IntPtr jsonPtr, uint refId, string catIds, bool enable) =>
        Mangler(out jsonPtr, () =>
        {
            var disabled = ReferrerFilters.TryGetValue(refId, out var set) ? set : ReferrerFilters[refId] = [];
            foreach (var id in JsonSerializer.Deserialize<uint[]>(catIds) ?? [])
            {
                _ = enable ? disabled.Remove(id) : disabled.Add(id);
            }

            return disabled.Order().ToArray();
        });

    public static Result NgWebProtectionUserFilterSetMultipleCategoriesForUrl(out IntPtr jsonPtr, uint refId, uint urlId, string catIds, bool enable) =>
        NgWebProtectionUserFilterSetMultipleCategoriesForReferrer(out jsonPtr, refId, catIds, enable);

    public static Result NgWebProtectionStatsClear(out IntPtr jsonPtr) => Mangler(out jsonPtr, () => true);

    public static Result NgWebProtectionStatsClearBlockedAttemptsByCategories(out IntPtr jsonPtr, string categoryIds) => Mangler(out jsonPtr, () => true);

    public static Result NgWebProtectionStatsClearCategoriesForOne(out IntPtr jsonPtr, uint refererId, string categoryIds) => Mangler(out jsonPtr, () => true);

    public static Result NgWebProtectionStatsClearTtl(out IntPtr jsonPtr, uint days) => Mangler(out jsonPtr, () => true);

    public static Result NgWebProtectionStatsEnableAnalytics(out IntPtr jsonPtr) => Mangler(out jsonPtr, () => true);

    public static Result NgWebProtectionStatsDisableAnalytics(out IntPtr jsonPtr) => Mangler(out jsonPtr, () => false);

    public static Result NgWebProtectionStatsGetCounters(out IntPtr jsonPtr, string categoryIds) => Mangler(out jsonPtr, () => new StatsDetectedAndAllowed());

    public static Result NgWebProtectionStatsGetDetectedCount(out IntPtr jsonPtr, string categoryIds, uint days) => Mangler(out jsonPtr, () => 0);

    public static Result NgWebProtectionStatsGetReferer(out IntPtr jsonPtr, uint refererId) => Mangler(out jsonPtr, () => new RefererStatsData
    {
        Referer = new RefererInfo { DisabledCategories = ReferrerFilters.GetValueOrDefault(refererId)?.Select(id => (int)id).ToArray() ?? [] }
    });

    public static Result NgWebProtectionStatsGetReferersList(out IntPtr jsonPtr, string categoryIds) => Mangler(out jsonPtr, () => Array.Empty<RefererUpdateInfo>());

    public static Result NgWebProtectionStatsHaveChanges(out IntPtr jsonPtr, string categoryIds) => Mangler(out jsonPtr, () => false);

    public static Result NgWebProtectionStatsGetHourlyDetectedCount(long fromUnixTimestampUtc, long toUnixTimestampUtc,
        PrineVanNative.NgManglerHourlyStatsCallback callback, IntPtr userData, out uint errorCode)
    {
        errorCode = 0;
        callback(IntPtr.Zero, UIntPtr.Zero, userData);
        return _webEnabled ? Result.Ok : Result.NotInitialized;
    }

    public static Result NgGetBrowserList(out IntPtr jsonPtr)
    {
        jsonPtr = ToJson(Array.Empty<Browser>());
        return Result.Ok;
    }

    // System protection

    public static Result NgEnableSystemProtection() => Created(() => Set(() => _systemEnabled = true));

    public static Result NgDisableSystemProtection() => Created(() => Set(() => _systemEnabled = false));

    /// <summary>
    /// No inventory of installed applications exists here, so no application is found vulnerable.
    /// </summary>
    public static Result NgSystemProtectionGetVulnerableApps(IntPtr userSid, ulong userSidSize, out IntPtr result)
    {
        result = ToJson(Array.Empty<VulnerableApp>());
        return _systemEnabled ? Result.Ok : Result.NotInitialized;
    }

    private static void SystemScan(string root, CancellationTokenSource cts)
    {
        ulong scanned = 0, skipped = 0, malware = 0, errors = 0;
        var result = Result.Ok;
        try
        {
            foreach (var path in Directory.EnumerateFiles(root, "*", new EnumerationOptions { RecurseSubdirectories = true }))
            {
                if (cts.IsCancellationRequested)
                {
                    result = Result.SystemScanCancelled;
                    break;
                }

                var status = ScanFile(path);
                _ = status switch { ScanStatus.Malware => malware++, ScanStatus.Error => errors++, _ => 0UL };
                scanned++;
                var progress = new SystemScanProgressPtr { FilesScanned = scanned, FilesSkipped = skipped, MalwareFound = malware, Errors = errors };
                _onProgress?.Invoke(in progress);
            }
        }
        catch (Exception e) when (e is IOException or UnauthorizedAccessException)
        {
            result = Result.Fail;
        }

        lock (Lock)
        {
            if (_systemScan == cts)
            {
                _systemScan = null;
            }
        }

        var final = new SystemScanProgressPtr { FilesScanned = scanned, FilesSkipped = skipped, MalwareFound = malware, Errors = errors };
        _onCompleted?.Invoke(in final, result);
    }

    /// <summary>
    /// One file through the engine's flow: scan start, detection and the action the callback chooses, scan end,
    /// then a history entry.
    /// </summary>
    internal static ScanStatus ScanFile(string path, ScanFlow flow = ScanFlow.SystemScan)
    {
        var id = Guid.NewGuid();
        var strings = new List<IntPtr>();
        var info = new FileInfoPtr
        {
            UuidPtr = Alloc(id.ToString(), strings, out var uuidSize), UuidSize = uuidSize,
            FileNamePtr = Alloc(path, strings, out var nameSize), FileNameSize = nameSize,
            WhereFromPtr = Alloc(string.Empty, strings, out var fromSize), WhereFromSize = fromSize,
            DetectionTime = (ulong)DateTimeToNanosecondsConverter.ToNanoseconds(DateTime.UtcNow), ScanFlow = flow
        };
        try
        {
            _onScanStart?.Invoke(in info);
            ScanStatus status;
            byte[] content = [];
            try
            {
                content = File.ReadAllBytes(path);
                status = content.AsSpan().IndexOf(Eicar) >= 0 ? ScanStatus.Malware : ScanStatus.Clean;
            }
            catch (Exception e) when (e is IOException or UnauthorizedAccessException)
            {
                status = ScanStatus.Error;
            }

            var action = Action.NoAction;
            var result = new ScanResult { FileName = path, Status = status, FileSize = (ulong)content.Length, Hash = Convert.ToHexString(System.Security.Cryptography.SHA256.HashData(content)) };
            if (status == ScanStatus.Malware)
            {
                var chosen = (byte)MalwareAction.None;
                WithJson(new[] { result }, (ptr, len) => _onMalwareDetected?.Invoke(in info, ptr, len, ref chosen));
                action = Act(id, path, (MalwareAction)chosen, in info);
            }

            WithJson(new[] { result with { ActionTaken = action } }, (ptr, len) => _onScanEnd?.Invoke(in info, ptr, len));
            if (_fpHistory)
            {
                lock (Lock)
                {
                    History.Add(new FileProtectionScanEntry
                    {
                        Id = id, Path = path, ScanResult = status, Action = action, State = EntryState.StateFinished,
                        Results = [new FileProtectionScanResultItem { Name = path, ScanStatus = status }], Timestamp = DateTime.UtcNow,
                        MaliciousAction = action switch
                        {
                            Action.QuarantinedAction => MaliciousAction.QuarantineOnly,
                            Action.CleanedAction => MaliciousAction.CleanOnly,
                            _ => null
                        }
                    });
                }
            }

            return status;
        }
        finally
        {
            strings.ForEach(Marshal.FreeCoTaskMem);
        }
    }

    private static Action Act(Guid id, string path, MalwareAction chosen, in FileInfoPtr info)
    {
        switch (chosen)
        {
            case MalwareAction.Quarantine:
                var quarantined = Path.Combine(_quarantineFolder, id.ToString("N"));
                File.Move(path, quarantined);
                lock (Lock)
                {
                    Quarantine.Add(new QuarantinedFile { UUID = id, QuarantinedFileName = quarantined, OriginalFileName = path, State = QuarantinedFileState.Quarantined, Timestamp = DateTime.UtcNow });
                }

                // The engine reports the file gone from its place after either action.
                _onMalwareDeleted?.Invoke(in info, Result.Ok);
                return Action.QuarantinedAction;
            case MalwareAction.Delete:
                File.Delete(path);
                _onMalwareDeleted?.Invoke(in info, Result.Ok);
                return Action.CleanedAction;
            default:
                return Action.NoAction;
        }
    }

    /// <summary>
    /// Times compare as the engine reads them, unsigned nanoseconds, so an open end (DateTime.MaxValue) bounds
    /// nothing; the set criteria must all (And) or any (Or) hold.
    /// </summary>
    private static bool Matches(FileProtectionScanEntry entry, FileProtectionScanEntryFilter filter)
    {
        bool?[] criteria =
        [
            string.IsNullOrEmpty(filter.Path) ? null : entry.Path.Contains(filter.Path, StringComparison.OrdinalIgnoreCase),
            filter.ScanResult.Count == 0 ? null : entry.ScanResult is { } status && filter.ScanResult.Contains(status),
            filter.State is null ? null : entry.State == filter.State,
            filter.MaliciousAction is null ? null : entry.MaliciousAction == filter.MaliciousAction
        ];
        var set = criteria.OfType<bool>().ToArray();
        var ns = Ns(entry.Timestamp);
        return ns >= Ns(filter.From) && ns <= Ns(filter.To)
               && (set.Length == 0 || (filter.Condition == FilterCondition.And ? set.All(c => c) : set.Any(c => c)));

        static ulong Ns(DateTime time) => (ulong)DateTimeToNanosecondsConverter.ToNanoseconds(time);
    }

    private static Result ChangeQuarantined(byte[] uuid, Func<QuarantinedFile, (Result, QuarantinedFile)> change) => Locked(() =>
    {
        var id = Guid.Parse(Encoding.ASCII.GetString(uuid));
        var index = Quarantine.FindIndex(f => f.UUID == id && f.State == QuarantinedFileState.Quarantined);
        if (index < 0)
        {
            return Result.FileDoesNotExist;
        }

        try
        {
            var (result, file) = change(Quarantine[index]);
            Quarantine[index] = file;
            return result;
        }
        catch (IOException)
        {
            return Result.UnquarantineFileFailed;
        }
    });

    private static Result Mangler<T>(out IntPtr jsonPtr, Func<T> operation)
    {
        lock (Lock)
        {
            if (!_webEnabled)
            {
                jsonPtr = IntPtr.Zero;
                return Result.NotInitialized;
            }

            try
            {
                jsonPtr = ToJson(new ManglerResult<T> { Data = operation() });
            }
            catch (Exception e) when (e is ArgumentException or JsonException)
            {
                jsonPtr = ToJson(new ManglerResult<T> { Error = new ManglerError { Code = 1, Message = e.Message } });
            }

            return Result.Ok;
        }
    }

    private static Result Created(Func<Result> operation) => Locked(() => _created ? operation() : Result.NotInitialized);

    private static Result WithFileProtection(Func<Result> operation) => Created(() => _fpEnabled ? operation() : Result.FileProtectionDisabled);

    private static Result Web(Func<Result> operation) => Created(() => _webEnabled ? operation() : Result.NotInitialized);

    private static T Locked<T>(Func<T> operation)
    {
        lock (Lock)
        {
            return operation();
        }
    }

    private static Result Set<T>(Func<T> assignment)
    {
        assignment();
        return Result.Ok;
    }

    private static T ReadJson<T>(IntPtr ptr, ulong length) => Json.Deserialize<T>(ptr.GetUtf8String(length) ?? "{}");

    private static IntPtr ToJson<T>(T value) => Marshal.StringToCoTaskMemUTF8(Json.Serialize(value));

    private static IntPtr Alloc(string value, List<IntPtr> owned, out ulong length)
    {
        length = (ulong)Encoding.UTF8.GetByteCount(value);
        var ptr = Marshal.StringToCoTaskMemUTF8(value);
        owned.Add(ptr);
        return ptr;
    }

    private static void WithJson<T>(T value, Action<IntPtr, ulong> use)
    {
        var ptr = Alloc(Json.Serialize(value), [], out var length);
        try
        {
            use(ptr, length);
        }
        finally
        {
            Marshal.FreeCoTaskMem(ptr);
        }
    }

    private static void WithArray<T>(T[] items, Action<IntPtr, int> use) where T : struct
    {
        var size = Marshal.SizeOf<T>();
        var ptr = Marshal.AllocCoTaskMem(Math.Max(size * items.Length, 1));
        try
        {
            for (var i = 0; i < items.Length; i++)
            {
                Marshal.StructureToPtr(items[i], ptr + i * size, false);
            }

            use(ptr, items.Length);
        }
        finally
        {
            Marshal.FreeCoTaskMem(ptr);
        }
    }
}
