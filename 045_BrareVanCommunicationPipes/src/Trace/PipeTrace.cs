/*
 * Defines the library's EventSource provider: one shared instance, Log, exposes an internal method
 * per event, and each method's attribute fixes the event's id, level, keywords, version and
 * activity options. Payloads carry only ints, longs, strings and Guids. Enums are cast to int, and
 * types and exceptions appear as int hashes, which TypeInfo and ExceptionInfo pair with names.
 * Events that mix a Guid with ints pass through private unsafe helpers that pack the arguments
 * into a stack array for WriteEventCore, and the other events use base-class WriteEvent overloads.
 * Ids are grouped by area, and each XxxStop id is its XxxStart id plus one, which EventSource
 * needs to pair them as activities.
 */
using System;
using System.Diagnostics.Tracing;
using BrareVan.Communication.Pipes.Factory;
using BrareVan.Communication.Pipes.Server;

namespace BrareVan.Communication.Pipes.Trace;

/// <summary>
/// The provider name is what trace sessions enable, and EventSource derives the provider Guid from
/// it. Renaming it silently detaches every existing collection script and listener.
/// </summary>
[EventSource(Name = "BrareVan-Pipes")]
internal sealed class PipeTrace : EventSource
{
    /// <summary>
    /// The base class has no typed overload taking a Guid. This helper and the ones below build the
    /// payload by hand, so a Guid argument does not fall back to a general params overload.
    /// </summary>
    [NonEvent]
    private unsafe void WriteEvent(int eventId, Guid arg1)
    {
        // The guard only checks whether any session is listening at all. Level and keyword
        // filtering still happens inside WriteEventCore, so the guard just avoids building the
        // payload when no one is tracing.
        if (IsEnabled())
        {
            // The descriptor array lives on the stack and is discarded on return, which is enough
            // because WriteEventCore reads the data synchronously during the call.
            EventData* data = stackalloc EventData[1];
            // DataPointer addresses the method's own parameter, so it is valid only until this
            // method returns. Size must equal the field's real width (16 for a Guid, 4 for an
            // int), or the decoder reads the wrong bytes.
            data[0] = new EventData
            {
                DataPointer = (IntPtr)(&arg1),
                Size = sizeof(Guid),
            };
            // The count must equal the number of filled descriptors. WriteEventCore serializes
            // them in array order, and that order must match the parameter order of the calling
            // [Event] method, because the manifest describes the payload from that signature.
            WriteEventCore(eventId, eventDataCount: 1, data);
        }
    }

    /// <summary>
    /// Serves events declared as (int typeHash, Guid requestID), such as
    /// ClientWriteRequestReadResponseStart or PostSourcePostStart. The payload is 4 + 16 = 20
    /// bytes, int first.
    /// </summary>
    [NonEvent]
    private unsafe void WriteEvent(int eventId, int arg1, Guid arg2)
    {
        if (IsEnabled())
        {
            EventData* data = stackalloc EventData[2];
            data[0] = new EventData
            {
                DataPointer = (IntPtr)(&arg1),
                Size = sizeof(int),
            };
            data[1] = new EventData
            {
                DataPointer = (IntPtr)(&arg2),
                Size = sizeof(Guid),
            };
            WriteEventCore(eventId, eventDataCount: 2, data);
        }
    }

    /// <summary>
    /// Serves events declared Guid-first, such as ClientWriteRequestReadResponseStop(Guid, int) or
    /// QueryQueryStart. The C# argument order is what picks this helper over the (int, Guid) one,
    /// so swapping an event's parameters silently switches helpers and the payload layout.
    /// </summary>
    [NonEvent]
    private unsafe void WriteEvent(int eventId, Guid arg1, int arg2)
    {
        if (IsEnabled())
        {
            EventData* data = stackalloc EventData[2];
            data[0] = new EventData
            {
                DataPointer = (IntPtr)(&arg1),
                Size = sizeof(Guid),
            };
            data[1] = new EventData
            {
                DataPointer = (IntPtr)(&arg2),
                Size = sizeof(int),
            };
            WriteEventCore(eventId, eventDataCount: 2, data);
        }
    }

    /// <summary>
    /// The parameter names are out of sequence, but the descriptors follow declaration position:
    /// Guid, then the two ints. CommandTargetServeStop and PipeError use this helper, and their
    /// payloads are 16 + 4 + 4 = 24 bytes.
    /// </summary>
    [NonEvent]
    private unsafe void WriteEvent(int eventId, Guid arg3, int arg1, int arg2)
    {
        if (IsEnabled())
        {
            EventData* data = stackalloc EventData[3];
            data[0] = new EventData
            {
                DataPointer = (IntPtr)(&arg3),
                Size = sizeof(Guid),
            };
            data[1] = new EventData
            {
                DataPointer = (IntPtr)(&arg1),
                Size = sizeof(int),
            };
            data[2] = new EventData
            {
                DataPointer = (IntPtr)(&arg2),
                Size = sizeof(int),
            };
            WriteEventCore(eventId, eventDataCount: 3, data);
        }
    }

    /// <summary>
    /// Serves QueryTargetServeStop(typeHash, result, requestID), where the Guid comes last.
    /// </summary>
    [NonEvent]
    private unsafe void WriteEvent(int eventId, int arg1, int arg2, Guid arg3)
    {
        if (IsEnabled())
        {
            EventData* data = stackalloc EventData[3];
            data[0] = new EventData
            {
                DataPointer = (IntPtr)(&arg1),
                Size = sizeof(int),
            };
            data[1] = new EventData
            {
                DataPointer = (IntPtr)(&arg2),
                Size = sizeof(int),
            };
            data[2] = new EventData
            {
                DataPointer = (IntPtr)(&arg3),
                Size = sizeof(Guid),
            };
            WriteEventCore(eventId, eventDataCount: 3, data);
        }
    }

    /// <summary>
    /// As above, arg3 sits in the second position and is written second.
    /// ClientRequestCancelError(int, Guid, int) resolves here, giving a 4 + 16 + 4 byte payload.
    /// </summary>
    [NonEvent]
    private unsafe void WriteEvent(int eventId, int arg1, Guid arg3, int arg2)
    {
        if (IsEnabled())
        {
            EventData* data = stackalloc EventData[3];
            data[0] = new EventData
            {
                DataPointer = (IntPtr)(&arg1),
                Size = sizeof(int),
            };
            data[1] = new EventData
            {
                DataPointer = (IntPtr)(&arg3),
                Size = sizeof(Guid),
            };
            data[2] = new EventData
            {
                DataPointer = (IntPtr)(&arg2),
                Size = sizeof(int),
            };
            WriteEventCore(eventId, eventDataCount: 3, data);
        }
    }

    /// <summary>
    /// The single instance that every caller writes through. A second instance with the same name
    /// would claim the same provider Guid.
    /// </summary>
    public static PipeTrace Log { get; } = new PipeTrace();

    /// <summary>
    /// EventSource finds keyword definitions by looking for a nested class with exactly this name
    /// when it builds the manifest, so it must not be renamed.
    /// </summary>
    public class Keywords
    {
        /// <summary>
        /// Each keyword is a distinct bit, from bit 0 up to bit 14 for Error, so events can OR
        /// several together and a session selects events by mask. For example, Client | Server |
        /// StartStop is 4 | 8 | 16 = 28, and a session with mask 8 (Server) still receives it.
        /// </summary>
        public const EventKeywords StaticData = (EventKeywords)(1L << 0);
        public const EventKeywords Request = (EventKeywords)(1L << 1);
        public const EventKeywords Client = (EventKeywords)(1L << 2);
        public const EventKeywords Server = (EventKeywords)(1L << 3);
        public const EventKeywords StartStop = (EventKeywords)(1L << 4);
        public const EventKeywords Handshake = (EventKeywords)(1L << 5);
        public const EventKeywords WriteReadServe = (EventKeywords)(1L << 6);
        public const EventKeywords PipePool = (EventKeywords)(1L << 7);
        /// <summary>
        /// HigherLevel marks the post, event, command, query and cache layers. Enabling only this
        /// bit collects all of them without the pipe-level Verbose traffic.
        /// </summary>
        public const EventKeywords HigherLevel = (EventKeywords)(1L << 8);
        public const EventKeywords Cache = (EventKeywords)(1L << 9);
        public const EventKeywords Post = (EventKeywords)(1L << 10);
        public const EventKeywords Event = (EventKeywords)(1L << 11);
        public const EventKeywords Command = (EventKeywords)(1L << 12);
        public const EventKeywords Query = (EventKeywords)(1L << 13);
        /// <summary>
        /// Error is bit 14, 16384. It is set on ExceptionInfo and on the 200-range events, but not
        /// on every Error-level event: for example, EventTargetExecuteError and
        /// QueryDeferredDeadEnd do not carry it.
        /// </summary>
        public const EventKeywords Error = (EventKeywords)(1L << 14);
    }

    /// <summary>
    /// The event pairs an int hash with its type name, so events that carry only typeHash can be
    /// matched against it in the trace. It resolves to the base (int, int, string) overload.
    /// </summary>
    [Event(1, Level = EventLevel.Informational, Keywords = Keywords.StaticData)]
    internal void TypeInfo(int typeHash, string typeName) => WriteEvent(1, typeHash, typeName);

    /// <summary>
    /// No typed helper takes (int, string, string), so the call falls through to a general base
    /// overload.
    /// </summary>
    [Event(2, Level = EventLevel.Informational, Keywords = Keywords.Error | Keywords.StaticData)]
    internal void ExceptionInfo(
        int exceptionTypeHash,
        string exceptionTypeName,
        string ExceptionMessage) => WriteEvent(2, exceptionTypeHash, exceptionTypeName, ExceptionMessage);

    /// <summary>
    /// LogAlways is level 0, so a session with any level receives this event as long as one of its
    /// keywords matches. The keywords are Client, Server and StartStop, so either side's mask
    /// enables it.
    /// </summary>
    [Event(10,
        Level = EventLevel.LogAlways,
        Keywords = Keywords.Client | Keywords.Server | Keywords.StartStop)]
    internal void PipeHostStart(string pipeNamePublic) => WriteEvent(10, pipeNamePublic);

    /// <summary>
    /// Ids 10 and 11 form a Start/Stop pair. EventSource pairs a Stop with the event one id lower
    /// that has the same prefix, so renumbering must keep Stop = Start + 1.
    /// </summary>
    [Event(11,
        Level = EventLevel.LogAlways,
        Keywords = Keywords.Client | Keywords.Server | Keywords.StartStop)]
    internal void PipeHostStop() => WriteEvent(11);

    [Event(12,
        Level = EventLevel.LogAlways,
        Keywords = Keywords.Server | Keywords.StartStop)]
    internal void ServerStreamPoolStart(string pipeNamePublic) => WriteEvent(12, pipeNamePublic);

    [Event(13,
        Level = EventLevel.LogAlways,
        Keywords = Keywords.Server | Keywords.StartStop)]
    internal void ServerStreamPoolStop() => WriteEvent(13);

    /// <summary>
    /// This resolves to the base (int, long) overload. If the caller passes TimeSpan.Ticks, each
    /// unit is 100 ns, so 5 s arrives as 50,000,000.
    /// </summary>
    [Event(14,
        Level = EventLevel.LogAlways,
        Keywords = Keywords.Server | Keywords.StartStop)]
    internal void ServerStreamPoolRunSingleStart(long connectWaitTicks
        // TimeSpan cannot be used
        ) => WriteEvent(14, connectWaitTicks);

    [Event(15,
        Level = EventLevel.LogAlways,
        Keywords = Keywords.Server | Keywords.StartStop)]
    // Keywords.StartStop for pairing RunSingleStart/RunSingleStop
    internal void ServerStreamPoolRunSingleStop() => WriteEvent(15);

    [Event(20,
        Level = EventLevel.Informational,
        Keywords = Keywords.Client | Keywords.Handshake)]
    internal void ClientConnectStart(string pipeNamePublic) => WriteEvent(20, pipeNamePublic);

    /// <summary>
    /// The enum is written as its underlying int, so a trace consumer needs ConnectError's numeric
    /// values to read the result.
    /// </summary>
    [Event(21,
        Level = EventLevel.Informational,
        Keywords = Keywords.Client | Keywords.Handshake)]
    internal void ClientConnectStop(ConnectError pipeConnectError) =>
        WriteEvent(21, (int)pipeConnectError);

    /// <summary>
    /// Version is carried with each event so decoders can tell payload schemas apart. Changing a
    /// method's parameters without raising it leaves existing tooling decoding fields under the old
    /// layout.
    /// </summary>
    [Event(22,
        Version = 1,
        Level = EventLevel.Informational,
        Keywords = Keywords.Client | Keywords.Handshake)]
    internal void ClientConnectPrivateStart(int foreignProcessID, int pipeCount) =>
        WriteEvent(22, foreignProcessID, pipeCount);

    [Event(23,
        Level = EventLevel.Informational,
        Keywords = Keywords.Client | Keywords.Handshake)]
    internal void ClientConnectPrivateStop(ConnectError pipeConnectError) =>
        WriteEvent(23, (int)pipeConnectError);

    [Event(24,
        Level = EventLevel.Informational,
        Keywords = Keywords.Client | Keywords.Handshake)]
    internal void ClientConnectStreamStart() => WriteEvent(24);

    [Event(25,
        Level = EventLevel.Informational,
        Keywords = Keywords.Client | Keywords.Handshake)]
    internal void ClientConnectStreamStop(ConnectError pipeConnectError) =>
        WriteEvent(25, (int)pipeConnectError);

    /// <summary>
    /// The server handshake (30–35) mirrors the client handshake (20–25): the same Start/Stop
    /// shape, with Server instead of Client in the keywords.
    /// </summary>
    [Event(30,
        Level = EventLevel.Informational,
        Keywords = Keywords.Server | Keywords.Handshake)]
    internal void ServerConnectStart(string pipeNamePublic) => WriteEvent(30, pipeNamePublic);

    [Event(31,
        Level = EventLevel.Informational,
        Keywords = Keywords.Server | Keywords.Handshake)]
    internal void ServerConnectStop(ConnectError pipeConnectError) =>
        WriteEvent(31, (int)pipeConnectError);

    [Event(32,
        Version = 1,
        Level = EventLevel.Informational,
        Keywords = Keywords.Server | Keywords.Handshake)]
    internal void ServerConnectPrivateStart(int foreignProcessID, int pipeCount) =>
        WriteEvent(32, foreignProcessID, pipeCount);

    [Event(33,
        Level = EventLevel.Informational,
        Keywords = Keywords.Server | Keywords.Handshake)]
    internal void ServerConnectPrivateStop(ConnectError pipeConnectError) =>
        WriteEvent(33, (int)pipeConnectError);

    [Event(34,
        Level = EventLevel.Informational,
        Keywords = Keywords.Server | Keywords.Handshake)]
    internal void ServerConnectStreamStart() => WriteEvent(34);

    [Event(35,
        Level = EventLevel.Informational,
        Keywords = Keywords.Server | Keywords.Handshake)]
    internal void ServerConnectStreamStop(ConnectError pipeConnectError) =>
        WriteEvent(35, (int)pipeConnectError);

    /// <summary>
    /// Start is (typeHash, requestID) and uses the (int, Guid) helper. Stop is Guid-first and uses
    /// the other helper, so the two ends of the pair have different payload layouts.
    /// </summary>
    [Event(40,
        Level = EventLevel.Informational,
        Keywords = Keywords.Client | Keywords.WriteReadServe | Keywords.Request)]
    internal void ClientWriteRequestReadResponseStart(int typeHash, Guid requestID) =>
        WriteEvent(40, typeHash, requestID);

    [Event(41,
        Version = 1,
        Level = EventLevel.Informational,
        Keywords = Keywords.Client | Keywords.WriteReadServe | Keywords.Request)]
    internal void ClientWriteRequestReadResponseStop(Guid requestID, int typeHash) =>
        WriteEvent(41, requestID, typeHash);

    /// <summary>
    /// Server-side request events are keyed by pipeID, not requestID, and also carry PipePool, so a
    /// pool-only session still sees them.
    /// </summary>
    [Event(42,
        Version = 1,
        Level = EventLevel.Informational,
        Keywords = Keywords.Server | Keywords.WriteReadServe | Keywords.Request | Keywords.PipePool)]
    internal void ServerReadRequestWriteResponseStart(int pipeID) => WriteEvent(42, pipeID);

    [Event(43,
        Version = 1,
        Level = EventLevel.Informational,
        Keywords = Keywords.Server | Keywords.WriteReadServe | Keywords.Request | Keywords.PipePool)]
    internal void ServerReadRequestWriteResponseStop(int pipeID) => WriteEvent(43, pipeID);

    [Event(44,
        Level = EventLevel.Informational,
        Keywords = Keywords.Server | Keywords.Request | Keywords.WriteReadServe)]
    internal void ServerServeStart(int typeHash, Guid requestID) =>
        WriteEvent(44, typeHash, requestID);

    [Event(45,
        Level = EventLevel.Informational,
        Keywords = Keywords.Server | Keywords.Request | Keywords.WriteReadServe)]
    internal void ServerServeStop(int exceptionTypeHash, Guid requestID) =>
        WriteEvent(45, exceptionTypeHash, requestID);

    [Event(46,
        Version = 2,
        Level = EventLevel.Informational,
        Keywords = Keywords.Server | Keywords.PipePool | Keywords.WriteReadServe)]
    internal void ServerExclusiveUseStart(int pipeID) => WriteEvent(46, pipeID);

    /// <summary>
    /// Version 3 covers the (pipeID, ServeStopReason) payload, written as two ints through the base
    /// (int, int, int) overload.
    /// </summary>
    [Event(47,
        Version = 3,
        Level = EventLevel.Informational,
        Keywords = Keywords.Server | Keywords.PipePool | Keywords.WriteReadServe)]
    internal void ServerExclusiveUseStop(int pipeID,
        ServeStopReason serveStopReason) => WriteEvent(47, pipeID, (int)serveStopReason);

    /// <summary>
    /// The events from 48 to 55 are Verbose and appear only when a session asks for Verbose with
    /// WriteReadServe. Polarity and type go out as ints, giving four ints in total.
    /// </summary>
    [Event(48,
        Version = 1,
        Level = EventLevel.Verbose,
        Keywords = Keywords.WriteReadServe)]
    internal void PipeWriteStart(int pipeID, PipePolarity pipePolarity, PipeType pipeType) =>
        WriteEvent(48, pipeID, (int)pipePolarity, (int)pipeType);

    [Event(49,
        Level = EventLevel.Verbose,
        Keywords = Keywords.WriteReadServe)]
    internal void PipeWriteStop(int pipeID, int exceptionTypeHash) =>
        WriteEvent(49, pipeID, exceptionTypeHash);

    [Event(50,
        Version = 1,
        Level = EventLevel.Verbose,
        Keywords = Keywords.WriteReadServe)]
    internal void PipeReadStart(int pipeID, PipePolarity pipePolarity, PipeType pipeType) =>
        WriteEvent(50, pipeID, (int)pipePolarity, (int)pipeType);

    [Event(51,
        Level = EventLevel.Verbose,
        Keywords = Keywords.WriteReadServe)]
    internal void PipeReadStop(int pipeID, int exceptionTypeHash) =>
        WriteEvent(51, pipeID, exceptionTypeHash);

    [Event(52,
        Version = 1,
        Level = EventLevel.Verbose,
        Keywords = Keywords.WriteReadServe)]
    internal void PipeDrainStart(int pipeID, PipePolarity pipePolarity, PipeType pipeType) =>
        WriteEvent(52, pipeID, (int)pipePolarity, (int)pipeType);

    [Event(53,
        Level = EventLevel.Verbose,
        Keywords = Keywords.WriteReadServe)]
    internal void PipeDrainStop(int pipeID, int typeHash) =>
        WriteEvent(53, pipeID, typeHash);

    /// <summary>
    /// payloadSize is an int, so a value above int.MaxValue cannot be represented in this event.
    /// </summary>
    [Event(54,
        Level = EventLevel.Verbose,
        Keywords = Keywords.WriteReadServe)]
    internal void PipeReadPayload(int pipeID, int payloadSize) =>
        WriteEvent(54, pipeID, payloadSize);

    [Event(55,
        Level = EventLevel.Verbose,
        Keywords = Keywords.WriteReadServe)]
    internal void PipeWritePayload(int pipeID, int payloadSize) =>
        WriteEvent(55, pipeID, payloadSize);

    [Event(56,
        Level = EventLevel.Informational,
        Keywords = Keywords.Server | Keywords.PipePool | Keywords.WriteReadServe)]
    internal void ServerExclusiveUseDispatched(int pipeID) =>
        WriteEvent(56, pipeID);

    /// <summary>
    /// Detachable lets this activity overlap others instead of being forced to nest, so a Stop of
    /// an enclosing activity does not also end this one. The (int, string) payload goes through the
    /// base (int, int, string) overload.
    /// </summary>
    [Event(60,
        Level = EventLevel.Informational,
        ActivityOptions = EventActivityOptions.Detachable,
        Keywords = Keywords.PipePool)]
    internal void PoolEnterStart(int partitionDesiredProcessID,
        string partitionDesiredPipeNamePublic) =>
        WriteEvent(60, partitionDesiredProcessID, partitionDesiredPipeNamePublic);

    [Event(61,
        Level = EventLevel.Informational,
        ActivityOptions = EventActivityOptions.Detachable,
        Keywords = Keywords.PipePool)]
    internal void PoolEnterStop(int pipeID) => WriteEvent(61, pipeID);

    [Event(62,
        Version = 1,
        Level = EventLevel.Verbose,
        Keywords = Keywords.PipePool)]
    internal void PoolPipeAdded(int pipeID, PipePolarity pipePolarity) =>
        WriteEvent(62, pipeID, (int)pipePolarity);

    /// <summary>
    /// Three int fields (pipeID, exceptionTypeHash, polarity) go through the base overload with
    /// four ints including the id.
    /// </summary>
    [Event(63,
        Version = 1,
        Level = EventLevel.Verbose,
        Keywords = Keywords.PipePool)]
    internal void PoolPipeBroken(int pipeID, int exceptionTypeHash, PipePolarity pipePolarity) =>
        WriteEvent(63, pipeID, exceptionTypeHash, (int)pipePolarity);

    [Event(64,
        Level = EventLevel.Verbose,
        Keywords = Keywords.PipePool)]
    internal void PoolPipeExpired(int pipeID) => WriteEvent(64, pipeID);

    [Event(65,
        Version = 1,
        Level = EventLevel.Verbose,
        Keywords = Keywords.PipePool)]
    internal void PoolPipeEvicted(int pipeID, PipePolarity pipePolarity) =>
        WriteEvent(65, pipeID, (int)pipePolarity);

    /// <summary>
    /// Detachable for the same reason as PoolEnterStart: the private connected stream can start and
    /// stop while other activities are open.
    /// </summary>
    [Event(66,
        Version = 1,
        Level = EventLevel.Informational,
        ActivityOptions = EventActivityOptions.Detachable,
        Keywords = Keywords.PipePool)]
    internal void PrivateConnectedStreamStart(int pipeID, PipePolarity pipePolarity) =>
        WriteEvent(66, pipeID, (int)pipePolarity);

    [Event(67,
        Version = 1,
        Level = EventLevel.Informational,
        ActivityOptions = EventActivityOptions.Detachable,
        Keywords = Keywords.PipePool)]
    internal void PrivateConnectedStreamStop(int pipeID, PipePolarity pipePolarity) =>
        WriteEvent(67, pipeID, (int)pipePolarity);

    [Event(68,
        Version = 1,
        Level = EventLevel.Informational,
        Keywords = Keywords.PipePool)]
    internal void PipePrivateUseStart(int pipeID, PipePolarity pipePolarity) =>
        WriteEvent(68, pipeID, (int)pipePolarity);

    [Event(69,
        Version = 1,
        Level = EventLevel.Informational,
        Keywords = Keywords.PipePool)]
    internal void PipePrivateUseStop(int pipeID, PipePolarity pipePolarity) =>
        WriteEvent(69, pipeID, (int)pipePolarity);

    /// <summary>
    /// The cache events (80–91) are Verbose with HigherLevel and Cache. Client-side ones mostly
    /// carry no payload, while server-side Serve events carry typeHash and requestID.
    /// </summary>
    [Event(80,
        Level = EventLevel.Verbose,
        Keywords = Keywords.HigherLevel | Keywords.Client | Keywords.Cache)]
    internal void CacheControlRemoveAllStart() => WriteEvent(80);

    [Event(81,
        Level = EventLevel.Verbose,
        Keywords = Keywords.HigherLevel | Keywords.Client | Keywords.Cache)]
    internal void CacheControlRemoveAllStop() => WriteEvent(81);

    [Event(82,
        Level = EventLevel.Verbose,
        Keywords = Keywords.HigherLevel | Keywords.Server | Keywords.Cache)]
    internal void CacheControlServeStart(int typeHash, Guid requestID) =>
        WriteEvent(82, typeHash, requestID);

    [Event(83,
        Level = EventLevel.Verbose,
        Keywords = Keywords.HigherLevel | Keywords.Server | Keywords.Cache)]
    internal void CacheControlServeStop(Guid requestID) => WriteEvent(83, requestID);

    [Event(84,
        Level = EventLevel.Verbose,
        Keywords = Keywords.HigherLevel | Keywords.Client | Keywords.Cache)]
    internal void CacheInfoRemoveStart() => WriteEvent(84);

    [Event(85,
        Level = EventLevel.Verbose,
        Keywords = Keywords.HigherLevel | Keywords.Client | Keywords.Cache)]
    internal void CacheInfoRemoveStop() => WriteEvent(85);

    [Event(86,
        Level = EventLevel.Verbose,
        Keywords = Keywords.HigherLevel | Keywords.Client | Keywords.Cache)]
    internal void CacheInfoGetStart() => WriteEvent(86);

    [Event(87,
        Level = EventLevel.Verbose,
        Keywords = Keywords.HigherLevel | Keywords.Client | Keywords.Cache)]
    internal void CacheInfoGetStop() => WriteEvent(87);

    [Event(88,
        Level = EventLevel.Verbose,
        Keywords = Keywords.HigherLevel | Keywords.Server | Keywords.Cache)]
    internal void CacheInfoServeStart(int typeHash, Guid requestID) =>
        WriteEvent(88, typeHash, requestID);

    [Event(89,
        Level = EventLevel.Verbose,
        Keywords = Keywords.HigherLevel | Keywords.Server | Keywords.Cache)]
    internal void CacheInfoServeStop(Guid requestID) => WriteEvent(89, requestID);

    /// <summary>
    /// A (Guid, string) signature matches none of the private helpers, so this call uses a general
    /// base overload instead of WriteEventCore directly.
    /// </summary>
    [Event(90,
        Level = EventLevel.Verbose,
        Keywords = Keywords.HigherLevel | Keywords.Client | Keywords.Cache)]
    internal void CacheInfoFetchStart(Guid requestID, string pipeNamePublic) =>
        WriteEvent(90, requestID, pipeNamePublic);

    [Event(91,
        Level = EventLevel.Verbose,
        Keywords = Keywords.HigherLevel | Keywords.Client | Keywords.Cache)]
    internal void CacheInfoFetchStop(Guid requestID) => WriteEvent(91, requestID);

    [Event(100,
        Level = EventLevel.Informational,
        Keywords = Keywords.HigherLevel | Keywords.Client | Keywords.Post)]
    internal void PostSourcePostStart(int typeHash, Guid requestID) =>
        WriteEvent(100, typeHash, requestID);

    [Event(101,
        Level = EventLevel.Informational,
        Keywords = Keywords.HigherLevel | Keywords.Client | Keywords.Post)]
    internal void PostSourcePostStop(Guid requestID) => WriteEvent(101, requestID);

    [Event(102,
        Level = EventLevel.Informational,
        Keywords = Keywords.HigherLevel | Keywords.Server | Keywords.Post)]
    internal void PostTargetServeStart(int typeHash, Guid requestID) =>
        WriteEvent(102, typeHash, requestID);

    [Event(103,
        Level = EventLevel.Informational,
        Keywords = Keywords.HigherLevel | Keywords.Server | Keywords.Post)]
    internal void PostTargetServeStop(Guid requestID) => WriteEvent(103, requestID);

    /// <summary>
    /// Marked Detachable so execution can overlap the Serve activity of the same post (102/103)
    /// instead of being forced to nest inside it.
    /// </summary>
    [Event(104,
        Level = EventLevel.Informational,
        ActivityOptions = EventActivityOptions.Detachable,
        Keywords = Keywords.HigherLevel | Keywords.Server | Keywords.Post)]
    internal void PostTargetExecuteStart() => WriteEvent(104);

    [Event(105,
        Level = EventLevel.Informational,
        ActivityOptions = EventActivityOptions.Detachable,
        Keywords = Keywords.HigherLevel | Keywords.Server | Keywords.Post)]
    internal void PostTargetExecuteStop() => WriteEvent(105);

    [Event(106,
        Level = EventLevel.Informational,
        Keywords = Keywords.HigherLevel | Keywords.Post)]
    internal void PostTargetRegister(int typeHash) => WriteEvent(106, typeHash);

    [Event(107,
        Level = EventLevel.Informational,
        Keywords = Keywords.HigherLevel | Keywords.Post)]
    internal void PostTargetUnregister(int typeHash) => WriteEvent(107, typeHash);

    [Event(110,
        Level = EventLevel.Informational,
        Keywords = Keywords.HigherLevel | Keywords.Client | Keywords.Event)]
    internal void EventSourcePublishStart(int typeHash, Guid requestID) =>
        WriteEvent(110, typeHash, requestID);

    [Event(111,
        Level = EventLevel.Informational,
        Keywords = Keywords.HigherLevel | Keywords.Client | Keywords.Event)]
    internal void EventSourcePublishStop(Guid requestID) => WriteEvent(111, requestID);

    [Event(112,
        Level = EventLevel.Informational,
        Keywords = Keywords.HigherLevel | Keywords.Server | Keywords.Event)]
    internal void EventTargetServeStart(int typeHash, Guid requestID) =>
        WriteEvent(112, typeHash, requestID);

    /// <summary>
    /// The Stop is Guid-first while its Start (112) is int-first, so each uses a different helper.
    /// </summary>
    [Event(113,
        Version = 1,
        Level = EventLevel.Informational,
        Keywords = Keywords.HigherLevel | Keywords.Server | Keywords.Event)]
    internal void EventTargetServeStop(Guid requestID, int typeHash) =>
        WriteEvent(113, requestID, typeHash);

    [Event(114,
        Version = 1,
        Level = EventLevel.Informational,
        ActivityOptions = EventActivityOptions.Detachable,
        Keywords = Keywords.HigherLevel | Keywords.Server | Keywords.Event)]
    internal void EventTargetExecuteStart(int typeHash) => WriteEvent(114, typeHash);

    [Event(115,
        Version = 2,
        Level = EventLevel.Informational,
        ActivityOptions = EventActivityOptions.Detachable,
        Keywords = Keywords.HigherLevel | Keywords.Server | Keywords.Event)]
    internal void EventTargetExecuteStop(int typeHash, int exceptionTypeHash) =>
        WriteEvent(115, typeHash, exceptionTypeHash);

    [Event(116,
        Level = EventLevel.Informational,
        Keywords = Keywords.HigherLevel | Keywords.Event)]
    internal void EventTargetRegister(int typeHash) => WriteEvent(116, typeHash);

    [Event(117,
        Level = EventLevel.Informational,
        Keywords = Keywords.HigherLevel | Keywords.Event)]
    internal void EventTargetUnregister(int typeHash) => WriteEvent(117, typeHash);

    /// <summary>
    /// This is the only Error-level event in the Event group, and it is not tagged with the Error
    /// keyword.
    /// </summary>
    [Event(118,
        Level = EventLevel.Error,
        Keywords = Keywords.HigherLevel | Keywords.Server | Keywords.Event)]
    internal void EventTargetExecuteError(int typeHash, int exceptionTypeHash) =>
        WriteEvent(118, typeHash, exceptionTypeHash);

    [Event(120,
        Level = EventLevel.Informational,
        Keywords = Keywords.HigherLevel | Keywords.Client | Keywords.Command)]
    internal void CommandSourceCommandStart(int typeHash, Guid requestID) =>
        WriteEvent(120, typeHash, requestID);

    [Event(121,
        Level = EventLevel.Informational,
        Keywords = Keywords.HigherLevel | Keywords.Client | Keywords.Command)]
    internal void CommandSourceCommandStop(Guid requestID) => WriteEvent(121, requestID);

    [Event(122,
        Level = EventLevel.Informational,
        Keywords = Keywords.HigherLevel | Keywords.Server | Keywords.Command)]
    internal void CommandTargetServeStart(int typeHash, Guid requestID) =>
        WriteEvent(122, typeHash, requestID);

    /// <summary>
    /// (Guid, int, int) resolves to the Guid-first three-field helper. The result is the command's
    /// int outcome as passed by the caller.
    /// </summary>
    [Event(123,
        Version = 1,
        Level = EventLevel.Informational,
        Keywords = Keywords.HigherLevel | Keywords.Server | Keywords.Command)]
    internal void CommandTargetServeStop(Guid requestID, int typeHash, int result) =>
        WriteEvent(123, requestID, typeHash, result);

    [Event(124,
        Version = 1,
        Level = EventLevel.Informational,
        Keywords = Keywords.HigherLevel | Keywords.Server | Keywords.Command)]
    internal void CommandTargetExecuteStart(int typeHash) => WriteEvent(124, typeHash);

    [Event(125,
        Version = 1,
        Level = EventLevel.Informational,
        Keywords = Keywords.HigherLevel | Keywords.Server | Keywords.Command)]
    internal void CommandTargetExecuteStop(int typeHash) => WriteEvent(125, typeHash);

    [Event(126,
        Level = EventLevel.Informational,
        Keywords = Keywords.HigherLevel | Keywords.Command)]
    internal void CommandTargetRegister(int typeHash) => WriteEvent(126, typeHash);

    [Event(127,
        Level = EventLevel.Informational,
        Keywords = Keywords.HigherLevel | Keywords.Command)]
    internal void CommandTargetUnregister(int typeHash) => WriteEvent(127, typeHash);

    /// <summary>
    /// The query events in 150–156 carry neither Client nor Server, so sessions that filter by side
    /// see them only if HigherLevel or Query is enabled.
    /// </summary>
    [Event(150,
        Level = EventLevel.Informational,
        Keywords = Keywords.HigherLevel | Keywords.Query)]
    internal void QueryQueryStart(Guid requestID, int typeHash) =>
        WriteEvent(150, requestID, typeHash);

    [Event(151,
        Level = EventLevel.Informational,
        Keywords = Keywords.HigherLevel | Keywords.Query)]
    internal void QueryQueryStop(Guid requestID, int exceptionTypeHash) =>
        WriteEvent(151, requestID, exceptionTypeHash);

    [Event(152,
        Level = EventLevel.Informational,
        Keywords = Keywords.HigherLevel | Keywords.Query)]
    internal void QueryExecuteStart(Guid requestID) => WriteEvent(152, requestID);

    [Event(153,
        Level = EventLevel.Informational,
        Keywords = Keywords.HigherLevel | Keywords.Query)]
    internal void QueryExecuteStop(Guid requestID) => WriteEvent(153, requestID);

    [Event(154,
        Level = EventLevel.Informational,
        Keywords = Keywords.HigherLevel | Keywords.Query)]
    internal void QueryDeferredContinue(Guid requestID) => WriteEvent(154, requestID);

    [Event(155,
        Level = EventLevel.Informational,
        Keywords = Keywords.HigherLevel | Keywords.Query)]
    internal void QueryDeferredError(Guid requestID, int exceptionTypeHash) =>
        WriteEvent(155, requestID, exceptionTypeHash);

    /// <summary>
    /// This is the only event here that carries two process ids side by side, written through the
    /// (Guid, int, int) helper. Its Error level means sessions collecting only Error still record
    /// it.
    /// </summary>
    [Event(156,
        Level = EventLevel.Error,
        Keywords = Keywords.HigherLevel | Keywords.Query)]
    internal void QueryDeferredDeadEnd(Guid requestID, int processID, int expectedProcessID) =>
        WriteEvent(156, requestID, processID, expectedProcessID);

    [Event(160,
        Level = EventLevel.Informational,
        Keywords = Keywords.HigherLevel | Keywords.Client | Keywords.Query)]
    internal void QuerySourceQueryStart(Guid requestID, int typeHash) =>
        WriteEvent(160, requestID, typeHash);

    [Event(161,
        Level = EventLevel.Informational,
        Keywords = Keywords.HigherLevel | Keywords.Client | Keywords.Query)]
    internal void QuerySourceQueryStop(Guid requestID, int typeHash) =>
        WriteEvent(161, requestID, typeHash);

    [Event(170,
        Level = EventLevel.Informational,
        Keywords = Keywords.HigherLevel | Keywords.Server | Keywords.Query)]
    internal void QueryTargetAdd(int typeHash) => WriteEvent(170, typeHash);

    [Event(171,
        Level = EventLevel.Informational,
        Keywords = Keywords.HigherLevel | Keywords.Server | Keywords.Query)]
    internal void QueryTargetRemove(int typeHash) => WriteEvent(171, typeHash);

    [Event(172,
        Level = EventLevel.Informational,
        Keywords = Keywords.HigherLevel | Keywords.Server | Keywords.Query)]
    internal void QueryTargetExecuteStart(int typeHash) => WriteEvent(172, typeHash);

    [Event(173,
        Level = EventLevel.Informational,
        Keywords = Keywords.HigherLevel | Keywords.Server | Keywords.Query)]
    internal void QueryTargetExecuteStop(int typeHash) => WriteEvent(173, typeHash);

    [Event(174,
        Level = EventLevel.Informational,
        Keywords = Keywords.HigherLevel | Keywords.Server | Keywords.Query)]
    internal void QueryTargetServeStart(int typeHash, Guid requestID) =>
        WriteEvent(174, typeHash, requestID);

    /// <summary>
    /// The parameter order (int, int, Guid) selects the helper with the Guid last, unlike
    /// QueryTargetServeStart, which puts the Guid second.
    /// </summary>
    [Event(175,
        Level = EventLevel.Informational,
        Keywords = Keywords.HigherLevel | Keywords.Server | Keywords.Query)]
    internal void QueryTargetServeStop(int typeHash, int result, Guid requestID) =>
        WriteEvent(175, typeHash, result, requestID);

    /// <summary>
    /// It is tagged only with Handshake and not Error, so a session filtering on the Error keyword
    /// will not see it despite its Error level.
    /// </summary>
    [Event(180,
        Level = EventLevel.Error,
        Keywords = Keywords.Handshake)]
    internal void KeyStorageTrustException(int processID, int exceptionTypeHash) =>
        WriteEvent(180, processID, exceptionTypeHash);

    /// <summary>
    /// PipeAvailability is written as an int third field, through the same (Guid, int, int) helper
    /// as CommandTargetServeStop.
    /// </summary>
    [Event(200,
        Version = 1,
        Level = EventLevel.Error,
        Keywords = Keywords.Error)]
    internal void PipeError(Guid requestID, int typeHash, PipeAvailability pipeAvailable) =>
        WriteEvent(200, requestID, typeHash, (int)pipeAvailable);

    [Event(201,
        Level = EventLevel.Error,
        Keywords = Keywords.Error)]
    internal void PipeErrorException(Guid requestID, int exceptionTypeHash) =>
        WriteEvent(201, requestID, exceptionTypeHash);

    /// <summary>
    /// This is the only Critical event, so it is the one still emitted when a session collects at
    /// Critical level only.
    /// </summary>
    [Event(202,
        Version = 1,
        Level = EventLevel.Critical,
        Keywords = Keywords.Error | Keywords.PipePool)]
    internal void PipeServeLoopError(int pipeID, int exceptionTypeHash) =>
        WriteEvent(202, pipeID, exceptionTypeHash);

    [Event(300,
        Level = EventLevel.Informational,
        Keywords = Keywords.Client | Keywords.WriteReadServe | Keywords.Request)]
    internal void ClientRequestCancelStart(int typeHash, Guid requestID) =>
        WriteEvent(300, typeHash, requestID);

    [Event(301,
        Level = EventLevel.Informational,
        Keywords = Keywords.Client | Keywords.WriteReadServe | Keywords.Request)]
    internal void ClientRequestCancelStop(int typeHash, Guid requestID) =>
        WriteEvent(301, typeHash, requestID);

    /// <summary>
    /// The nested enum is cast to int, so the argument order (int, Guid, int) picks the helper
    /// whose descriptors are written int, Guid, int.
    /// </summary>
    [Event(302,
        Level = EventLevel.Informational,
        Keywords = Keywords.Client | Keywords.WriteReadServe | Keywords.Request)]
    internal void ClientRequestCancelError(int typeHash, Guid requestID, Cancellation.CancelError requestCancelError) =>
        WriteEvent(302, typeHash, requestID, (int)requestCancelError);

    [Event(320,
        Level = EventLevel.Informational,
        Keywords = Keywords.Server | Keywords.Request | Keywords.WriteReadServe)]
    internal void CancelTargetServeStart(Guid requestID) => WriteEvent(320, requestID);

    [Event(321,
        Level = EventLevel.Informational,
        Keywords = Keywords.Server | Keywords.Request | Keywords.WriteReadServe)]
    internal void CancelTargetServeStop(Guid requestID) => WriteEvent(321, requestID);

    [Event(322,
        Level = EventLevel.Informational,
        Keywords = Keywords.Server | Keywords.Request | Keywords.WriteReadServe)]
    internal void CancelTargetCanceling(Guid requestID) => WriteEvent(322, requestID);

    /// <summary>
    /// Warning level sets this apart from the Informational cancel events around it, so sessions at
    /// Warning or above see it alone.
    /// </summary>
    [Event(323,
        Level = EventLevel.Warning,
        Keywords = Keywords.Server | Keywords.Request | Keywords.WriteReadServe)]
    internal void CancelTargetCancelMiss(Guid requestID) => WriteEvent(323, requestID);

    [Event(324,
        Level = EventLevel.Informational,
        Keywords = Keywords.Server | Keywords.Request | Keywords.WriteReadServe)]
    internal void CancelTargetAdding(Guid requestID) => WriteEvent(324, requestID);
}
