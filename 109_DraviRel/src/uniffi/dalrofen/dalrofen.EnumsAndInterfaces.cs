/*
 * Declares the types shared with the native dalrofen library through uniffi. Callback interfaces
 * (EventCallback, FdResolver, KeyStore, Logger) are implemented on the managed side for native
 * code to call. IDalroFen lists the native operations, using string ids and long time values.
 * ForeignBytes and the cdecl ForeignCallback delegate carry raw buffers across the boundary. The
 * enums hold native log levels and status codes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace uniffi.dalrofen
{
    /// <summary>
    /// Converts a native error buffer into a managed exception of type E.
    /// </summary>
    internal interface CallStatusErrorHandler<E> where E : Exception
    {
        E Lift(RustBuffer error_buf);
    }

    internal interface EventCallback
    {
        void OnEvent(Event @event);
    }

    internal interface FdResolver
    {
        /// <summary>
        /// Returns a nullable int, so the resolver can report that it has no descriptor for the
        /// URI.
        /// </summary>
        int? OnFd(string contentUri);
    }

    /// <summary>
    /// Passed to native code, so the field order (length, then pointer) is the memory layout and
    /// must not be reordered.
    /// </summary>
    internal struct ForeignBytes
    {
        public int length;
        public IntPtr data;
    }

    /// <summary>
    /// The calling convention must match the native side; any delegate instance handed to native
    /// code must stay referenced for as long as native code may call it, or the garbage collector
    /// can reclaim it.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate int ForeignCallback(ulong handle, uint method, IntPtr argsData, int argsLength, ref RustBuffer outBuf);

    internal interface IDalroFen
    {
        void DownloadFile(string transferId, string fileId, string destination);
        void FinalizeTransfer(string transferId);
        void NetworkRefresh();
        string NewTransfer(string peer, List<TransferDescriptor> descriptors);
        void PurgeTransfers(List<string> transferIds);
        void PurgeTransfersUntil(long until);
        void RejectFile(string transferId, string fileId);
        void RemoveFile(string transferId, string fileId);
        void SetFdResolver(FdResolver resolver);
        void Start(string addr, Config config);
        void Stop();
        List<TransferInfo> TransfersSince(long since);
    }

    internal interface KeyStore
    {
        byte[] OnPubkey(string peer);
        byte[] Privkey();
    }

    /// <summary>
    /// Ordered opposite to Microsoft.Extensions.Logging (Critical is 0 here but 5 there), so
    /// casting between the two by number reverses severity.
    /// </summary>
    internal enum LogLevel
    {
        Critical = 0,
        Error = 1,
        Warning = 2,
        Info = 3,
        Debug = 4,
        Trace = 5,
    }

    internal interface Logger
    {
        void OnLog(LogLevel level, string msg);
        LogLevel Level();
    }

    /// <summary>
    /// Starts at Finalized = 0, while the session TransferFinishStatus reserves 0 for None, so
    /// equal names differ by one in value.
    /// </summary>
    internal enum StatusCode
    {
        Finalized = 0,
        BadPath = 1,
        BadFile = 2,
        BadTransfer = 3,
        BadTransferState = 4,
        BadFileId = 5,
        IoError = 6,
        TransferLimitsExceeded = 7,
        MismatchedSize = 8,
        InvalidArgument = 9,
        AddrInUse = 10,
        FileModified = 11,
        FilenameTooLong = 12,
        AuthenticationFailed = 13,
        StorageError = 14,
        DbLost = 15,
        FileChecksumMismatch = 16,
        FileRejected = 17,
        FileFailed = 18,
        FileFinished = 19,
        EmptyTransfer = 20,
        ConnectionClosedByPeer = 21,
        TooManyRequests = 22,
        PermissionDenied = 23,
    }
}
