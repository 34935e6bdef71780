/*
 * Gives each file-protection outcome a fixed integer code and a human-readable message in a
 * Description attribute, which can be read back through reflection. The codes are grouped by
 * hundreds: 0 to 11 for general states, 100s for the database, 200s for the driver and its
 * service, 300s for the scanner, quarantine and indexer, and 400s for the browser list. Every
 * value is set explicitly, so reordering members keeps their integers. Changing a number would
 * change which member an existing integer maps to.
 */
using System.ComponentModel;

namespace ThreatProtection.Contracts.FileProtection;

public enum Result
{
    /// <summary>
    /// Success is zero, so a default or uninitialised Result reads as success. Any other integer
    /// cast to Result is still a legal value, but it has no member and no Description.
    /// </summary>
    [Description("Operation was successful.")]
    Success = 0,
    [Description("General failure.")]
    Fail = 1,
    [Description("Melranex Guardian already exists. Use \refitem NgDestroy to destroy.")]
    AlreadyExists = 2,
    [Description("Melranex Guardian doesn't exist. Use \refitem NgCreate to create.")]
    NotInitialized = 3,
    [Description("File protection is disabled. Use \refitem NgEnableFileProtection to enable.")]
    FileProtectionDisabled = 4,
    [Description("Incompatible operating system.")]
    IncompatibleOs = 5,
    [Description("File protection is stopped. Use \refitem NgStartFileProtection to start.")]
    FileProtectionStopped = 6,
    [Description("Invalid parameters were provided.")]
    BadParameters = 7,
    [Description("File already exists.")]
    FileAlreadyExists = 8,
    [Description("File does not exist.")]
    FileDoesNotExist = 9,
    [Description("Folder already exists.")]
    FolderAlreadyExists = 10,
    [Description("Folder does not exist.")]
    FolderDoesNotExist = 11,

    /// <summary>
    /// Database codes start at 100, which leaves a gap after the general codes that end at 11.
    /// </summary>
    [Description("Failed to initialize the database.")]
    DatabaseInitFailed = 100,
    [Description("Failed to prepare the database statement.")]
    DatabasePrepareFailed = 101,
    [Description("Failed to bind the database parameters.")]
    DatabaseBindFailed = 102,
    [Description("Failed to execute the database statement.")]
    DatabaseExecuteFailed = 103,
    [Description("Database is not initialized.")]
    DatabaseNotInitialized = 104,

    /// <summary>
    /// Driver codes cover finding, starting and stopping the driver. They also cover work with the
    /// Service Control Manager and the registry.
    /// </summary>
    [Description("Driver SYS file not found.")]
    DriverSysFileNotFound = 200,
    [Description("Failed to initialize the driver.")]
    DriverInitFailed = 201,
    [Description("Failed to deinitialize the driver.")]
    DriverDenitFailed = 202,
    [Description("Driver is not running.")]
    DriverNotRunning = 203,
    [Description("Driver is not installed.")]
    DriverNotInstalled = 204,
    [Description("Failed to open Service Control Manager.")]
    DriverOpenSCManagerFailed = 205,
    [Description("Failed to open the service.")]
    DriverOpenServiceFailed = 206,
    [Description("Failed to start the service.")]
    DriverStartServiceFailed = 207,
    [Description("Failed to stop the service.")]
    DriverStopServiceFailed = 208,
    [Description("Failed to delete the service.")]
    DriverDeleteServiceFailed = 209,
    [Description("Failed to set registry.")]
    DriverSetRegistryFailed = 210,

    /// <summary>
    /// Scanner codes start at 300. ScannerTokenCallbackState means that no valid token is present.
    /// </summary>
    [Description("Failed to initialize the scanner.")]
    ScannerInitFailed = 300,
    [Description("Scanner is not initialized.")]
    ScannerNotInitialized = 301,
    [Description("Scanner is already initialized.")]
    ScannerAlreadyInitialized = 302,
    [Description("Scanner is in token callback state. No valid token present.")]
    ScannerTokenCallbackState = 303,

    /// <summary>
    /// Quarantine, unquarantine, indexer and deletion failures carry on in the 300 range, from 304
    /// up to 314, rather than opening a block of their own. An unquarantine can fail for four
    /// separate reasons: a general failure, a failed integrity check, missing indexer data or a
    /// symlink.
    /// </summary>
    [Description("Failed to create quarantine folder.")]
    QuarantineCanNotCreateFolder = 304,
    [Description("Failed to get quarantined files from indexer.")]
    QuarantineListFetchFailed = 305,
    [Description("Failed to unquarantine file.")]
    UnquarantineFileFailed = 306,
    [Description("Failed to unquarantine file due to integrity check failure.")]
    UnquarantineFailedCorruptedFile = 307,
    [Description("Failed to unquarantine file due to missing data in indexer.")]
    UnquarantineFailedCorruptedIndex = 308,
    [Description("Failed to unquarantine file due to symlink.")]
    UnquarantineSymlinkNotSupported = 309,
    [Description("Failed to initialize the indexer.")]
    IndexerInitFailed = 310,
    [Description("Failed to delete the file.")]
    CannotDeleteFile = 311,
    [Description("Failed to subscribe to Endpoint Security events.")]
    ESSubscribeFailed = 312,
    [Description("Full disk access is needed for Endpoint Security.")]
    ESFullDiskAccessNeeded = 313,
    [Description("Failed to quarantine file.")]
    QuarantineFileFailed = 314,

    /// <summary>
    /// Browser-list codes form the 400 block. One code covers a failed download and the other a
    /// failed detection of installed browsers.
    /// </summary>
    [Description("Failed to download the unsupported browser list.")]
    BrowserListDownloadFailed = 400,
    [Description("Failed to detect and collect installed browsers.")]
    BrowserListDetectionFailed = 401
}
