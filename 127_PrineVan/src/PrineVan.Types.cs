using System;
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace PrineVan
{
    /// <summary>
    /// Scanner trust level
    /// </summary>
    public enum ScannerTrustLevel : int
    {
        /// <summary>
        /// Don't trust
        /// </summary>
        DontTrust = 0,
        /// <summary>
        /// Trust malicious result
        /// </summary>
        TrustMaliciousResult = 1,
        /// <summary>
        /// Trust clean result
        /// </summary>
        TrustCleanResult = 2,
        /// <summary>
        /// Trust clean and malicious result
        /// </summary>
        TrustCleanAndMaliciousResult = 3
    }
    /// <summary>
    /// Scanner identifier
    /// </summary>
    public enum Scanner : int
    {
        /// <summary>
        /// Hash based scanner
        /// </summary>
        Hash = 0,
        /// <summary>
        /// Machine learning based scanner
        /// </summary>
        Ml = 1,
        /// <summary>
        /// PDF based scanner
        /// </summary>
        Pdf = 2,
    };
    /// <summary>
    /// Scan status
    /// </summary>
    public enum ScanStatus
    {
        /// <summary>
        /// Any status
        /// </summary>
        Any = -2,
        /// <summary>
        /// Scan cancelled
        /// </summary>
        Cancelled = -1,
        /// <summary>
        /// File is clean
        /// </summary>
        Clean = 0,
        /// <summary>
        /// Scan unknown
        /// </summary>
        Unknown = 1,
        /// <summary>
        /// Scan error
        /// </summary>
        Error = 2,
        /// <summary>
        /// File contains malware
        /// </summary>
        Malware = 3,
        /// <summary>
        /// File is not supported
        /// </summary>
        Unsupported = 4,
        /// <summary>
        /// File has double extension
        /// </summary>
        DoubleExtension = 5,
        // Names the history entries and the callbacks use for the same statuses.
        InProgress = 6,
        TimeOut = 7,
        NotListed = 8,
        Success = Clean,
        Indeterminate = Unknown,
        NgScanFinished = Clean,
        NgScanMalwareDetected = Malware,
        NgScanEngineError = Error,
        NgScanNotVirusFormat = Unsupported,
        NgScanCanceled = Cancelled,
        NgScanInProgress = InProgress,
        NgScanTimeOut = TimeOut,
        NgScanNotListed = NotListed
    };

    /// <summary>
    /// Scan flow
    /// </summary>
    public enum ScanFlow
    {
        /// <summary>
        /// Unknown is 0, so default(ScanFlow) and any zero-initialised field or struct reads as
        /// Unknown rather than as a real flow.
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// The numbers are explicit, so they stay fixed if members are reordered. Stored or
        /// exchanged values depend on them, so a new flow needs a new number.
        /// </summary>
        OnDownload = 1,
        OnDemand = 2,
        SystemScan = 3,
    }

    /// <summary>
    /// Web protection category identifier
    /// </summary>
    public enum WebProtectionCategoryId : uint
    {
        /// <summary>
        /// The underlying type is uint and numbering starts at 1, so no member has the value 0.
        /// default(WebProtectionCategoryId) is therefore 0 and matches no named category;
        /// Enum.IsDefined returns false for it.
        /// </summary>
        Malware = 1,
        /// <summary>
        /// The ids run without gaps from 1 to 17. Each number identifies one category, so a member
        /// must never be renumbered or its number reused; a new category takes the next free value,
        /// here 18.
        /// </summary>
        Adblock = 2,
        Tracking = 3,
        URLStripping = 4,
        Cookies = 5,
        CookieLeakDetection = 6,
        JanglerTLSAlert = 7,
        JanglerPreemptiveScan = 8,
        JanglerScamDetection = 9,
        JanglerCryptoAddressScamDetection = 10,
        JanglerEmailScanner = 11,
        QoSEvents = 12,
        ContentServer = 13,
        /// <summary>
        /// UserNarrowAllow and UserWideAllow are two separate ids, 14 and 15, and are not flags.
        /// Because uint values are matched exactly, combining them with | gives 15 | 14 = 15, which
        /// is UserWideAllow, not both.
        /// </summary>
        UserNarrowAllow = 14,
        UserWideAllow = 15,
        JanglerLoader = 16,
        /// <summary>
        /// The trailing comma lets a member be appended without editing this line.
        /// </summary>
        ChainedWhitelistTracking = 17,
    }

    /// <summary>
    /// Operation result
    /// </summary>
    public enum Result
    {
        /// <summary>
        /// Operation was successful
        /// </summary>
        [Description("Operation was successful.")]
        Success = 0,
        Ok = Success,

        /// <summary>
        /// Operation failed
        /// </summary>
        [Description("General failure.")]
        Fail = 1,

        /// <summary>
        /// Operation failed because PrineVan already exists. Use NgDestroy to destroy it.
        /// </summary>
        [Description("PrineVan already exists. Use NgDestroy to destroy.")]
        AlreadyExists = 2,

        /// <summary>
        /// Operation failed because PrineVan was destroyed. Use NgCreate to create it.
        /// </summary>
        [Description("PrineVan doesn't exist. Use NgCreate to create.")]
        NotInitialized = 3,

        /// <summary>
        /// Operation failed because file protection was not enabled
        /// </summary>
        [Description("File protection is disabled. Use NgEnableFileProtection to enable.")]
        FileProtectionDisabled = 4,

        /// <summary>
        /// Operation failed because this operating system is not supported
        /// </summary>
        [Description("Incompatible operating system.")]
        IncompatibleOs = 5,

        /// <summary>
        /// Operation failed because file protection was not started
        /// </summary>
        [Description("File protection is stopped. Use NgStartFileProtection to start.")]
        FileProtectionStopped = 6,

        /// <summary>
        /// Operation failed because some parameters were missing or incorrect
        /// </summary>
        [Description("Invalid parameters were provided.")]
        BadParameters = 7,

        /// <summary>
        /// File already exists.
        /// </summary>
        [Description("File already exists.")]
        FileAlreadyExists = 8,

        /// <summary>
        /// File does not exist.
        /// </summary>
        [Description("File does not exist.")]
        FileDoesNotExist = 9,

        /// <summary>
        /// Folder already exists.
        /// </summary>
        [Description("Folder already exists.")]
        FolderAlreadyExists = 10,

        /// <summary>
        /// Folder does not exist.
        /// </summary>
        [Description("Folder does not exist.")]
        FolderDoesNotExist = 11,

        /// <summary>
        /// Operation failed because file protection was already enabled
        /// </summary>
        [Description("File protection is already enabled. Use NgDisableFileProtection to disable.")]
        FileProtectionAlreadyEnabled = 12,

        /// <summary>
        /// Operation failed because file protection is already started
        /// </summary>
        [Description("File protection is already started. Use NgStopFileProtection to stop.")]
        FileProtectionAlreadyStarted = 13,

        /// <summary>
        /// File protection configuration error
        /// </summary>
        [Description("File protection configuration error.")]
        FileProtectionConfigError = 14,

        /// <summary>
        /// A callback is currently active. This error is returned when an API function
        /// is called from within a callback, which is not allowed.
        /// </summary>
        [Description("A callback is currently active. This error is returned when an API function is called from within a callback, which is not allowed.")]
        ForbiddenInCallback = 50,

        /// <summary>
        /// Moose tracker init failed.
        /// </summary>
        [Description("PrineVan moose tracker init failed")]
        MooseTrackerInitFailed = 51,

        // Database related errors
        /// <summary>
        /// Operation failed because the database could not be initialized.
        /// </summary>
        [Description("Failed to initialize the database.")]
        DatabaseInitFailed = 100,

        /// <summary>
        /// Operation failed because the database statement could not be prepared.
        /// </summary>
        [Description("Failed to prepare the database statement.")]
        DatabasePrepareFailed = 101,

        /// <summary>
        /// Operation failed because the database statement could not be bound.
        /// </summary>
        [Description("Failed to bind the database parameters.")]
        DatabaseBindFailed = 102,

        /// <summary>
        /// Operation failed because the database statement could not be executed.
        /// </summary>
        [Description("Failed to execute the database statement.")]
        DatabaseExecuteFailed = 103,

        /// <summary>
        /// Operation failed because the database is not initialized.
        /// </summary>
        [Description("Database is not initialized.")]
        DatabaseNotInitialized = 104,

        /// <summary>
        /// The indexer database file (SQLite) is corrupted (SQLITE_CORRUPT). The file
        /// cannot be read or written.
        /// </summary>
        [Description("SQLite database is corrupted (SQLITE_CORRUPT).")]
        DatabaseCorrupted = 105,

        // Driver errors
        /// <summary>
        /// SYS file not found
        /// </summary>
        [Description("Driver SYS file not found.")]
        DriverSysFileNotFound = 200,

        /// <summary>
        /// Operation failed because the driver could not be initialized.
        /// </summary>
        [Description("Failed to initialize the driver.")]
        DriverInitFailed = 201,

        /// <summary>
        /// Operation failed because the driver could not be deinitialized.
        /// </summary>
        [Description("Failed to deinitialize the driver.")]
        DriverDenitFailed = 202,

        /// <summary>
        /// Operation failed because the driver is not running.
        /// </summary>
        [Description("Driver is not running.")]
        DriverNotRunning = 203,

        /// <summary>
        /// Operation failed because the driver is not installed.
        /// </summary>
        [Description("Driver is not installed.")]
        DriverNotInstalled = 204,

        /// <summary>
        /// Operation failed because it was not possible to open the Service Control Manager.
        /// </summary>
        [Description("Failed to open Service Control Manager.")]
        DriverOpenSCManagerFailed = 205,

        /// <summary>
        /// Operation failed because it was not possible to open the service.
        /// </summary>
        [Description("Failed to open the service.")]
        DriverOpenServiceFailed = 206,

        /// <summary>
        /// Operation failed because it was not possible to start the service.
        /// </summary>
        [Description("Failed to start the service.")]
        DriverStartServiceFailed = 207,

        /// <summary>
        /// Operation failed because it was not possible to stop the service.
        /// </summary>
        [Description("Failed to stop the service.")]
        DriverStopServiceFailed = 208,

        /// <summary>
        /// Operation failed because it was not possible to delete the service.
        /// </summary>
        [Description("Failed to delete the service.")]
        DriverDeleteServiceFailed = 209,

        /// <summary>
        /// Operation failed because it was not possible to set registry.
        /// </summary>
        [Description("Failed to set registry.")]
        DriverSetRegistryFailed = 210,

        /// <summary>
        /// Operation failed because it was not possible to delete the service and reboot requested.
        /// </summary>
        [Description("Failed to delete the service. Reboot required.")]
        DriverDeleteServiceFailedRebootRequired = 211,

        // Scanner errors
        /// <summary>
        /// Operation failed because the scanner could not be initialized.
        /// </summary>
        [Description("Failed to initialize the scanner.")]
        ScannerInitFailed = 300,

        /// <summary>
        /// Operation failed because the scanner is not initialized.
        /// </summary>
        [Description("Scanner is not initialized.")]
        ScannerNotInitialized = 301,

        /// <summary>
        /// Operation failed because the scanner is already initialized.
        /// </summary>
        [Description("Scanner is already initialized.")]
        ScannerAlreadyInitialized = 302,

        /// <summary>
        /// Scanner is in token callback state. No valid token present.
        /// </summary>
        [Description("Scanner is in token callback state. No valid token present.")]
        ScannerTokenCallbackState = 303,

        /// <summary>
        /// Operation failed because failed to create quarantine folder
        /// </summary>
        [Description("Failed to create quarantine folder.")]
        QuarantineCanNotCreateFolder = 304,

        /// <summary>
        /// Failed to get quarantined files from indexer.
        /// </summary>
        [Description("Failed to get quarantined files from indexer.")]
        QuarantineListFetchFailed = 305,

        /// <summary>
        /// File unquarantine failed.
        /// </summary>
        [Description("Failed to unquarantine file.")]
        UnquarantineFileFailed = 306,

        /// <summary>
        /// File unquarantine failed because integrity check failed.
        /// </summary>
        [Description("Failed to unquarantine file due to integrity check failure.")]
        UnquarantineFailedCorruptedFile = 307,

        /// <summary>
        /// File unquarantine failed because indexer data is incomplete.
        /// </summary>
        [Description("Failed to unquarantine file due to incomplete indexer data.")]
        UnquarantineFailedIndexDataIncomplete = 308,

        /// <summary>
        /// File unquarantine failed because the filepath is a symlink.
        /// </summary>
        [Description("Failed to unquarantine file due to symlink.")]
        UnquarantineSymlinkNotSupported = 309,

        /// <summary>
        /// Indexer initialization failed.
        /// </summary>
        [Description("Failed to initialize the indexer.")]
        IndexerInitFailed = 310,

        /// <summary>
        /// Failed to delete the file.
        /// </summary>
        [Description("Failed to delete the file.")]
        CannotDeleteFile = 311,

        /// <summary>
        /// Failed to subscribe to Endpoint Security events
        /// </summary>
        [Description("Failed to subscribe to Endpoint Security events.")]
        ESSubscribeFailed = 312,

        /// <summary>
        /// Full disk access is needed for Endpoint Security.
        /// </summary>
        [Description("Full disk access is needed for Endpoint Security.")]
        ESFullDiskAccessNeeded = 313,

        /// <summary>
        /// Failed to quarantine file.
        /// </summary>
        [Description("Failed to quarantine file.")]
        QuarantineFileFailed = 314,

        /// <summary>
        /// File was quarantined in-place due to insufficient space in quarantine folder.
        /// </summary>
        [Description("File was quarantined in-place due to insufficient space in quarantine folder.")]
        QuarantineInPlace = 315,

        /// <summary>
        /// Failed to open or scan the file because it could not be accessed.
        /// </summary>
        [Description("Failed to open or scan the file.")]
        CannotScanFile = 316,

        /// <summary>
        /// No interactive user account could be resolved, so there is no account to attribute
        /// quarantine or scan history to, and no identity to restore a quarantined file under.
        /// </summary>
        [Description("No interactive OS user account could be resolved, so there is no account to attribute quarantine or scan history to, and no identity to restore a quarantined file under.")]
        NoInteractiveUser = 317,

        /// <summary>
        /// Failed to download the unsupported browser list.
        /// </summary>
        [Description("Failed to download the unsupported browser list.")]
        BrowserListDownloadFailed = 400,

        /// <summary>
        /// Failed to detect and collect installed browsers.
        /// </summary>
        [Description("Failed to detect and collect installed browsers.")]
        BrowserListDetectionFailed = 401,

        // Scan history errors
        /// <summary>
        /// No scan history entry matches the given id.
        /// </summary>
        [Description("No scan history entry matches the given id.")]
        HistoryEntryNotFound = 500,

        // Last-operation outcomes that history entries carry.
        NgResErrorFileNotFound = 600,
        NgResOkRestoreFromQuarantine = 601,
        NgResOkRestoreFromClean = 602,
        NgResErrorFileAlreadyInQuarantine = 603,
        NgResErrorAlreadyCleanedMoved = 604,
        NgResErrorAlreadyCleanedDeleted = 605,

        /// <summary>
        /// Cannot delete a scan history entry while its scan is still pending or in progress.
        /// </summary>
        [Description("Cannot delete a scan history entry while its scan is pending or in progress; cancel the scan first.")]
        HistoryCanNotDeleteEntry = 501,

        /// <summary>
        /// A system scan is already running.
        /// </summary>
        [Description("A system scan is already running. Use NgCancelSystemScan to cancel it first.")]
        SystemScanAlreadyRunning = 502,

        /// <summary>
        /// The system scan was cancelled before completion. Reported via NgOnSystemScanCompletedEvent.
        /// </summary>
        [Description("The system scan was cancelled before completion. Reported via NgOnSystemScanCompletedEvent.")]
        SystemScanCancelled = 503,

        /// <summary>
        /// A bundled library failed signature validation (unsigned, tampered, revoked, or an
        /// internal validation error) and was not loaded.
        /// </summary>
        [Description("A bundled library failed signature validation (unsigned, tampered, revoked, or an internal validation error) and was not loaded.")]
        InvalidSignature = 600,

        /// <summary>
        /// A bundled library has a valid signature, but it was not issued by Melranex Security
        /// (wrong publisher or untrusted issuing CA) and was not loaded.
        /// </summary>
        [Description("A bundled library carries a valid signature, but not from Melranex Security (wrong publisher or untrusted issuing CA). The library was not loaded.")]
        InvalidIssuer = 601,

        // AI agent protection errors
        /// <summary>
        /// AI agent protection has not been enabled.
        /// </summary>
        [Description("AI agent protection is disabled. Use NgEnableAiAgentProtection to enable.")]
        AiAgentProtectionDisabled = 700,

        /// <summary>
        /// A hook configuration file could not be written or removed although its content was one
        /// that PrineVan could edit: a permission, disk or rename failure, or a configuration
        /// file that cannot be read or replaced safely (a symlink, not a regular file, or too large).
        /// Retrying may succeed. Compare kNgResultAiAgentAgentConfigUnusable, which retrying cannot fix.
        /// </summary>
        [Description("Writing or removing the AI agent hook configuration failed although its content was one PrineVan could edit - a permission, disk or rename failure, a configuration file that cannot be read or replaced safely (a symlink, not a regular file, or too large). Retry, and check the desktop user's configuration directory. On Windows it also means a hook client on a network share (see NgEnableAiAgentProtection), which a retry cannot fix. Compare kNgResultAiAgentAgentConfigUnusable, which a retry cannot fix either.")]
        AiAgentHookInstallFailed = 701,

        /// <summary>
        /// The verdict endpoint could not be bound or handed to the desktop user although its
        /// directory was acceptable. Usually transient. Compare kNgResultAiAgentEndpointRejected.
        /// </summary>
        [Description("The verdict socket could not be bound or handed to the desktop user, although its directory was acceptable. Usually transient, so retry. Compare kNgResultAiAgentEndpointRejected, which a retry alone cannot fix.")]
        AiAgentVerdictServerFailed = 702,

        /// <summary>
        /// The verdict socket directory or its socket name was rejected, so nothing was bound.
        /// </summary>
        [Description("NgEnableAiAgentProtection or NgAiAgentProtectionStart refused the default verdict socket directory or the socket name, so nothing was bound. The directory must be PrineVan's and writable by no other user, and anything at the socket's name a socket PrineVan may replace. A retry alone does not help.")]
        AiAgentEndpointRejected = 703,

        /// <summary>
        /// The hook client executable was rejected, or could not be checked.
        /// </summary>
        [Description("The hook client executable was rejected by NgEnableAiAgentProtection (see its rules), or NgAiAgentProtectionInstallHooks found the desktop user cannot run it, or could not check, and wrote nothing.")]
        AiAgentHookClientRejected = 704,

        /// <summary>
        /// An AI agent's own configuration file holds content PrineVan refuses to rewrite,
        /// so that agent's hook was not installed or removed and its file was left as it was. The other
        /// agents' hooks are installed or removed as usual.
        /// </summary>
        [Description("An AI agent's own configuration file holds content PrineVan refuses to rewrite, so that agent's hook was not installed or removed and its file was left as it was. The other agents' hooks are installed or removed as usual. Claude Code's settings.json or Cursor's hooks.json is not a JSON object, nests too deeply, or holds \"hooks\" or its PreToolUse list in the wrong type; Cursor's hooks.json declares a version other than 1; or Codex's config.toml holds an unterminated tp-agentsec block or, when installing, does not parse or would not parse with the hook added (for example the user's own PreToolUse key under [hooks]). A retry cannot help - ask the user to repair or remove the file.")]
        AiAgentAgentConfigUnusable = 705,

        /// <summary>
        /// No desktop user could be resolved to install or remove a hook for. Nothing was written.
        /// </summary>
        [Description("There is no desktop user to install or remove a hook for - PrineVan is elevated and nobody is at the console, or that user's home cannot be resolved. Nothing was written. Retry once somebody is logged on.")]
        AiAgentNoDesktopUser = 706,

        /// <summary>
        /// The hook would name a socket the desktop user cannot open. Nothing was written.
        /// </summary>
        [Description("The desktop user is not the one the verdict socket was made for, so a hook written now would name a socket that user cannot open. Nothing was written. Call NgDisableAiAgentProtection and NgEnableAiAgentProtection, then install again.")]
        AiAgentServedUserChanged = 707,

        // System protection errors
        /// <summary>
        /// The applications check could not complete: the applications could not be enumerated, or
        /// Core API could not be reached or was answering with an error.
        /// </summary>
        [Description("The applications check failed; the applications could not be enumerated or Core API could not be reached or answered with an error.")]
        SystemProtectionCheckFailed = 800,

        /// <summary>
        /// Core API asked the client to pause a while before checking again.
        /// Retry after the reported wait.
        /// </summary>
        [Description("Core API asked to wait before the next applications check; retry after the reported wait.")]
        SystemProtectionThrottled = 801,

        /// <summary>
        /// An applications check is already running; wait for its result or cancel it before starting
        /// another one.
        /// </summary>
        [Description("An applications check is already running; wait for it to finish or cancel it first.")]
        SystemProtectionBusy = 802,

        /// <summary>
        /// The applications check was cancelled, or system protection was switched off or PrineVan
        /// was destroyed while it ran.
        /// </summary>
        [Description("The applications check was cancelled, or system protection was disabled or PrineVan destroyed while it ran.")]
        SystemProtectionCheckCancelled = 803,
    }

    /// <summary>
    /// Library signature validation result.
    /// </summary>
    internal enum ValidationResult
    {
        /// <summary>
        /// Kept apart from Result: InvalidSignature and InvalidIssuer here are 2 and 3, while the
        /// Result members of the same names are 600 and 601, so a plain cast between the two enums
        /// does not map one to the other. Expired has no Result member of its own name. Unknown is
        /// negative so that it sits outside the range of real outcomes; default(ValidationResult)
        /// is 0, which reads as Valid, not Unknown.
        /// </summary>
        Unknown = -1,
        /// <summary>
        /// Valid is the only success value; 1 to 3 are each a distinct reason for not loading a
        /// library.
        /// </summary>
        Valid = 0,
        Expired = 1,
        InvalidSignature = 2,
        /// <summary>
        /// Values are explicit, so members can be reordered without changing their numbers. A new
        /// reason needs a fresh number, not a reused one.
        /// </summary>
        InvalidIssuer = 3
    };

    /// <summary>
    /// System scan progress data.
    /// </summary>
    public struct SystemScanProgressPtr
    {
        /// <summary>
        /// Field order and types set the struct's layout, since C# structs default to sequential
        /// layout. Four ulong fields take 8 bytes each, 32 bytes in all, with no padding.
        /// Reordering, removing or retyping a field changes that layout.
        /// </summary>
        public ulong FilesScanned;
        /// <summary>
        /// The counters are unsigned 64-bit. None can be negative, and 0 is a valid count. An
        /// uninitialised struct reads as all zeros, meaning nothing has been counted yet.
        /// </summary>
        public ulong FilesSkipped;
        /// <summary>
        /// This counter is kept separately from FilesScanned.
        /// </summary>
        public ulong MalwareFound;
        /// <summary>
        /// Errors is a count, not a Result code.
        /// </summary>
        public ulong Errors;
    }

    /// <summary>
    /// PrineVan and its dependencies versions.
    /// </summary>
    public struct VersionPtr
    {
        /// <summary>
        /// Each field is pointer-sized: 8 bytes in a 64-bit process and 4 bytes in a 32-bit one.
        /// Seven fields give 56 bytes on 64-bit and 28 bytes on 32-bit. Field order sets the
        /// layout, so a field must not be moved or dropped.
        /// </summary>
        public IntPtr PrineVanPtr;
        /// <summary>
        /// An IntPtr is only an address. Reading the version it points to needs explicit
        /// marshalling, and IntPtr.Zero must be checked before any read.
        /// </summary>
        public IntPtr ScanLibraryPtr;
        public IntPtr ManglerLibraryPtr;
        public IntPtr NshieldProxyPtr;
        public IntPtr MshieldDriverPtr;
        public IntPtr SentinelLibraryPtr;
        /// <summary>
        /// A component added to the version set goes after this field so that the offsets of the
        /// existing fields do not change.
        /// </summary>
        public IntPtr StickLibraryPtr;
    }
}
