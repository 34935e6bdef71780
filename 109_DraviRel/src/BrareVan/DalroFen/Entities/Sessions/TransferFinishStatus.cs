/*
 * Defines the finish and error codes for a transfer or file, with a readable text for each, and
 * maps a code to that text. SessionNode casts a numeric status code to this enum and stores the
 * ToDescription result as DetailedError.
 */
using System;
using System.ComponentModel;

namespace BrareVan.DalroFen.Entities.Sessions;

[Flags]
public enum TransferFinishStatus
{
    /// <summary>
    /// None is -1, so it differs from the default value 0. A node built without a status code keeps
    /// ErrorId at 0, which is Finalized.
    /// </summary>
    None = -1,
    [Description("Transfer is finalized")] Finalized = 0,
    [Description("Invalid path was provided")] BadPath = 1,
    [Description("Could not open file")] BadFile = 2,
    [Description("Transfer not found")] BadTransfer = 3,
    [Description("Invalid transfer state")] BadTransferState = 4,
    [Description("Invalid file ID")] BadFileId = 5,
    [Description("General IO error. Check logs for details.")] IoError = 6,
    [Description("Transfer limits exceeded")] TransferLimitsExceeded = 7,
    [Description("The file size has changed since adding it to the transfer")] MismatchedSize = 8,
    [Description("Wrong argument provided")] InvalidArgument = 9,
    [Description("The socket address is already used")] AddrInUse = 10,
    [Description("File modified")] FileModified = 11,
    [Description("Filename is too long")] FilenameTooLong = 12,
    [Description("Failed to authenticate to the peer")] AuthenticationFailed = 13,
    [Description("Persistence error")] StorageError = 14,
    [Description("Database is lost")] DbLost = 15,
    [Description("Downloaded file checksum differs from the advertised one")] FileChecksumMismatch = 16,
    [Description("File was rejected")] FileRejected = 17,
    [Description("File failed unrecoverably")] FileFailed = 18,
    [Description("File was transferred")] FileFinished = 19,
    [Description("Empty transfer")] EmptyTransfer = 20,
    [Description("Connection was closed by peer")] ConnectionClosedByPeer = 21,
    [Description("ToManyRequests")] TooManyRequests = 22,
    [Description("PermissionDenied")] PermissionDenied = 23,
}

/// <summary>
/// The texts are written out in the switch rather than read from the Description attributes, so a
/// change to one must be copied to the other.
/// </summary>
public static class TransferFinishStatusExtensions
{
    /// <summary>
    /// A value with no case, such as one cast from an unexpected status code, falls to the last
    /// arm, which puts the enum's own string form into the message.
    /// </summary>
    public static string ToDescription(this TransferFinishStatus status) => status switch
    {
        TransferFinishStatus.None => "None",
        TransferFinishStatus.Finalized => "Transfer is finalized",
        TransferFinishStatus.BadPath => "Invalid path was provided",
        TransferFinishStatus.BadFile => "Could not open file",
        TransferFinishStatus.BadTransfer => "Transfer not found",
        TransferFinishStatus.BadTransferState => "Invalid transfer state",
        TransferFinishStatus.BadFileId => "Invalid file ID",
        TransferFinishStatus.IoError => "General IO error. Check logs for details.",
        TransferFinishStatus.TransferLimitsExceeded => "Transfer limits exceeded",
        TransferFinishStatus.MismatchedSize => "The file size has changed since adding it to the transfer",
        TransferFinishStatus.InvalidArgument => "Wrong argument provided",
        TransferFinishStatus.AddrInUse => "The socket address is already used",
        TransferFinishStatus.FileModified => "File modified",
        TransferFinishStatus.FilenameTooLong => "Filename is too long",
        TransferFinishStatus.AuthenticationFailed => "Failed to authenticate to the peer",
        TransferFinishStatus.StorageError => "Persistence error",
        TransferFinishStatus.DbLost => "Database is lost",
        TransferFinishStatus.FileChecksumMismatch => "Downloaded file checksum differs from the advertised one",
        TransferFinishStatus.FileRejected => "File was rejected",
        TransferFinishStatus.FileFailed => "File failed unrecoverably",
        TransferFinishStatus.FileFinished => "File was transferred",
        TransferFinishStatus.EmptyTransfer => "Empty transfer",
        TransferFinishStatus.ConnectionClosedByPeer => "Connection was closed by peer",
        TransferFinishStatus.TooManyRequests => "ToManyRequests",
        TransferFinishStatus.PermissionDenied => "PermissionDenied",
        _ => $"Unknown transfer finish status: {status}",
    };
}
