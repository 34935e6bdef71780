/*
 * Converts EventKind values to and from the byte stream exchanged with native code. Each variant
 * is encoded as an integer tag from 1 to 21, followed by its fields in a fixed order, and each
 * field is handed to the converter for its type: strings, unsigned 64-bit numbers, booleans,
 * Status, StatusCode or file sequences. Read decodes the tag and builds the matching variant.
 * AllocationSize adds up the bytes a value needs, and Write emits the tag and then the fields. All
 * three must agree on tag numbers and field order, because nothing in the stream names a field, so
 * one mismatch shifts every later read.
 */
namespace uniffi.dalrofen;

using System;
using System.Buffers.Binary;
using System.Runtime.CompilerServices;
using Microsoft.Win32.SafeHandles;

/// <summary>
/// Overrides the three members that define the EventKind layout. Read, AllocationSize and Write are
/// each a switch over the same 21 variants, kept in the same tag order so they can be compared side
/// by side.
/// </summary>
internal class FfiConverterTypeEventKind : FfiConverterRustBuffer<EventKind>
{
    /// <summary>
    /// Single shared instance. The class declares no instance fields, so one object can serve every
    /// call. The nested reads and writes below reach the other types' converters through their
    /// INSTANCE fields in the same way.
    /// </summary>
    public static FfiConverterRustBuffer<EventKind> INSTANCE = new FfiConverterTypeEventKind();

    /// <summary>
    /// Reads the tag first, then the variant's fields in the order Write emitted them. Each nested
    /// Read consumes its own bytes from the stream, so the calls must run in argument order, and C#
    /// evaluates constructor arguments left to right.
    /// </summary>
    public override EventKind Read(BigEndianStream stream)
    {
        // A tag of 0, a negative value or anything above 21 matches no case and falls through to
        // the default throw.
        var value = (int)stream.ReadInt();
        switch (value) {
            // Tag 1: the fields arrive as peer, transferId and then the received-file list,
            // matching the Write order for RequestReceived. The constructor takes them by
            // position, so reordering these lines would swap peer and transferId without any
            // error.
            case 1:
                return new EventKind.RequestReceived(
                    FfiConverterString.INSTANCE.Read(stream),
                    FfiConverterString.INSTANCE.Read(stream),
                    FfiConverterSequenceTypeReceivedFile.INSTANCE.Read(stream)
                    );
            // Tag 2 has the same layout as tag 1, except that the list is decoded by the
            // queued-file sequence converter rather than the received-file one.
            case 2:
                return new EventKind.RequestQueued(
                    FfiConverterString.INSTANCE.Read(stream),
                    FfiConverterString.INSTANCE.Read(stream),
                    FfiConverterSequenceTypeQueuedFile.INSTANCE.Read(stream)
                    );
            // Tags 3, 4, 10, 15, 17, 18 and 20 all read two strings followed by an unsigned 64-bit
            // number. Only the tag tells them apart, so the tag alone decides whether that number
            // lands in transferred, size or bytesChecksummed.
            case 3:
                return new EventKind.FileStarted(
                    FfiConverterString.INSTANCE.Read(stream),
                    FfiConverterString.INSTANCE.Read(stream),
                    FfiConverterUInt64.INSTANCE.Read(stream)
                    );
            // Tag 4 is byte-for-byte the same shape as tag 3. Only the variant built differs.
            case 4:
                return new EventKind.FileProgress(
                    FfiConverterString.INSTANCE.Read(stream),
                    FfiConverterString.INSTANCE.Read(stream),
                    FfiConverterUInt64.INSTANCE.Read(stream)
                    );
            // Tag 5 reads three strings: transferId, fileId and finalPath. Tag 11 has the same
            // shape, with baseDir as the third string.
            case 5:
                return new EventKind.FileDownloaded(
                    FfiConverterString.INSTANCE.Read(stream),
                    FfiConverterString.INSTANCE.Read(stream),
                    FfiConverterString.INSTANCE.Read(stream)
                    );
            // Tag 6 carries only transferId and fileId. Tags 9, 16 and 19 share this two-string
            // layout.
            case 6:
                return new EventKind.FileUploaded(
                    FfiConverterString.INSTANCE.Read(stream),
                    FfiConverterString.INSTANCE.Read(stream)
                    );
            // Tag 7 ends with a Status value, decoded by its own converter. How many bytes it
            // takes depends on that converter, which is why it comes last and nothing after it
            // needs a fixed offset.
            case 7:
                return new EventKind.FileFailed(
                    FfiConverterString.INSTANCE.Read(stream),
                    FfiConverterString.INSTANCE.Read(stream),
                    FfiConverterTypeStatus.INSTANCE.Read(stream)
                    );
            // Tag 8 ends with a boolean, which Write takes from the byPeer field.
            case 8:
                return new EventKind.FileRejected(
                    FfiConverterString.INSTANCE.Read(stream),
                    FfiConverterString.INSTANCE.Read(stream),
                    FfiConverterBoolean.INSTANCE.Read(stream)
                    );
            case 9:
                return new EventKind.FilePaused(
                    FfiConverterString.INSTANCE.Read(stream),
                    FfiConverterString.INSTANCE.Read(stream)
                    );
            case 10:
                return new EventKind.FileThrottled(
                    FfiConverterString.INSTANCE.Read(stream),
                    FfiConverterString.INSTANCE.Read(stream),
                    FfiConverterUInt64.INSTANCE.Read(stream)
                    );
            case 11:
                return new EventKind.FilePending(
                    FfiConverterString.INSTANCE.Read(stream),
                    FfiConverterString.INSTANCE.Read(stream),
                    FfiConverterString.INSTANCE.Read(stream)
                    );
            // Tags 12 to 14 carry no fileId. Tag 12 is just transferId followed by the byPeer
            // boolean.
            case 12:
                return new EventKind.TransferFinalized(
                    FfiConverterString.INSTANCE.Read(stream),
                    FfiConverterBoolean.INSTANCE.Read(stream)
                    );
            // Tag 13 pairs transferId with a Status, using the same Status converter as tag 7.
            case 13:
                return new EventKind.TransferFailed(
                    FfiConverterString.INSTANCE.Read(stream),
                    FfiConverterTypeStatus.INSTANCE.Read(stream)
                    );
            // Tag 14 reads transferId before peer, the reverse of tags 1 and 2, where peer comes
            // first. Write for TransferDeferred keeps this same reversed order.
            case 14:
                return new EventKind.TransferDeferred(
                    FfiConverterString.INSTANCE.Read(stream),
                    FfiConverterString.INSTANCE.Read(stream),
                    FfiConverterTypeStatus.INSTANCE.Read(stream)
                    );
            case 15:
                return new EventKind.FinalizeChecksumStarted(
                    FfiConverterString.INSTANCE.Read(stream),
                    FfiConverterString.INSTANCE.Read(stream),
                    FfiConverterUInt64.INSTANCE.Read(stream)
                    );
            case 16:
                return new EventKind.FinalizeChecksumFinished(
                    FfiConverterString.INSTANCE.Read(stream),
                    FfiConverterString.INSTANCE.Read(stream)
                    );
            case 17:
                return new EventKind.FinalizeChecksumProgress(
                    FfiConverterString.INSTANCE.Read(stream),
                    FfiConverterString.INSTANCE.Read(stream),
                    FfiConverterUInt64.INSTANCE.Read(stream)
                    );
            case 18:
                return new EventKind.VerifyChecksumStarted(
                    FfiConverterString.INSTANCE.Read(stream),
                    FfiConverterString.INSTANCE.Read(stream),
                    FfiConverterUInt64.INSTANCE.Read(stream)
                    );
            case 19:
                return new EventKind.VerifyChecksumFinished(
                    FfiConverterString.INSTANCE.Read(stream),
                    FfiConverterString.INSTANCE.Read(stream)
                    );
            case 20:
                return new EventKind.VerifyChecksumProgress(
                    FfiConverterString.INSTANCE.Read(stream),
                    FfiConverterString.INSTANCE.Read(stream),
                    FfiConverterUInt64.INSTANCE.Read(stream)
                    );
            // Tag 21 carries a single StatusCode value, read through a different converter from
            // the Status used by tags 7, 13 and 14, with no strings before it.
            case 21:
                return new EventKind.RuntimeError(
                    FfiConverterTypeStatusCode.INSTANCE.Read(stream)
                    );
            // Example: a stream whose tag reads 22 reaches here. The exception message includes
            // the number read, which helps match the failure to the writer.
            default:
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeEventKind.Read()", value));
        }
    }

    /// <summary>
    /// Returns the number of bytes Write will emit for value: the tag's 4 bytes plus the size each
    /// field converter reports. It must follow Write case by case, because a field added to one
    /// method and not the other makes the two disagree.
    /// </summary>
    public override int AllocationSize(EventKind value)
    {
        // Type patterns match on the runtime variant of value. A null value, or a subclass not
        // listed here, matches no case and reaches the default throw.
        switch(value) {
            case EventKind.RequestReceived:
                {
                    // The leading 4 counts the tag that Write emits with WriteInt. For example, a
                    // RequestReceived costs 4, plus the sizes of peer and transferId, plus
                    // whatever the received-file sequence converter reports for the list.
                    return 4
                    + FfiConverterString.INSTANCE.AllocationSize(((EventKind.RequestReceived)value).peer)
                    + FfiConverterString.INSTANCE.AllocationSize(((EventKind.RequestReceived)value).transferId)
                    + FfiConverterSequenceTypeReceivedFile.INSTANCE.AllocationSize(((EventKind.RequestReceived)value).files);
                }
            case EventKind.RequestQueued:
                {
                    return 4
                    + FfiConverterString.INSTANCE.AllocationSize(((EventKind.RequestQueued)value).peer)
                    + FfiConverterString.INSTANCE.AllocationSize(((EventKind.RequestQueued)value).transferId)
                    + FfiConverterSequenceTypeQueuedFile.INSTANCE.AllocationSize(((EventKind.RequestQueued)value).files);
                }
            case EventKind.FileStarted:
                {
                    // Each case casts value again to the variant just matched. That cast cannot
                    // fail, because the case pattern has already confirmed the type.
                    return 4
                    + FfiConverterString.INSTANCE.AllocationSize(((EventKind.FileStarted)value).transferId)
                    + FfiConverterString.INSTANCE.AllocationSize(((EventKind.FileStarted)value).fileId)
                    + FfiConverterUInt64.INSTANCE.AllocationSize(((EventKind.FileStarted)value).transferred);
                }
            case EventKind.FileProgress:
                {
                    return 4
                    + FfiConverterString.INSTANCE.AllocationSize(((EventKind.FileProgress)value).transferId)
                    + FfiConverterString.INSTANCE.AllocationSize(((EventKind.FileProgress)value).fileId)
                    + FfiConverterUInt64.INSTANCE.AllocationSize(((EventKind.FileProgress)value).transferred);
                }
            case EventKind.FileDownloaded:
                {
                    return 4
                    + FfiConverterString.INSTANCE.AllocationSize(((EventKind.FileDownloaded)value).transferId)
                    + FfiConverterString.INSTANCE.AllocationSize(((EventKind.FileDownloaded)value).fileId)
                    + FfiConverterString.INSTANCE.AllocationSize(((EventKind.FileDownloaded)value).finalPath);
                }
            case EventKind.FileUploaded:
                {
                    return 4
                    + FfiConverterString.INSTANCE.AllocationSize(((EventKind.FileUploaded)value).transferId)
                    + FfiConverterString.INSTANCE.AllocationSize(((EventKind.FileUploaded)value).fileId);
                }
            case EventKind.FileFailed:
                {
                    // The Status size comes from that type's converter, so a change to Status's
                    // own layout changes this total without any edit here.
                    return 4
                    + FfiConverterString.INSTANCE.AllocationSize(((EventKind.FileFailed)value).transferId)
                    + FfiConverterString.INSTANCE.AllocationSize(((EventKind.FileFailed)value).fileId)
                    + FfiConverterTypeStatus.INSTANCE.AllocationSize(((EventKind.FileFailed)value).status);
                }
            case EventKind.FileRejected:
                {
                    // A boolean field is sized by its own converter, like every other field,
                    // rather than counted as a constant.
                    return 4
                    + FfiConverterString.INSTANCE.AllocationSize(((EventKind.FileRejected)value).transferId)
                    + FfiConverterString.INSTANCE.AllocationSize(((EventKind.FileRejected)value).fileId)
                    + FfiConverterBoolean.INSTANCE.AllocationSize(((EventKind.FileRejected)value).byPeer);
                }
            case EventKind.FilePaused:
                {
                    return 4
                    + FfiConverterString.INSTANCE.AllocationSize(((EventKind.FilePaused)value).transferId)
                    + FfiConverterString.INSTANCE.AllocationSize(((EventKind.FilePaused)value).fileId);
                }
            // FileThrottled uses the same formula as FileStarted and FileProgress: 4 for the tag,
            // two string sizes and the size of one unsigned 64-bit value.
            case EventKind.FileThrottled:
                {
                    return 4
                    + FfiConverterString.INSTANCE.AllocationSize(((EventKind.FileThrottled)value).transferId)
                    + FfiConverterString.INSTANCE.AllocationSize(((EventKind.FileThrottled)value).fileId)
                    + FfiConverterUInt64.INSTANCE.AllocationSize(((EventKind.FileThrottled)value).transferred);
                }
            case EventKind.FilePending:
                {
                    return 4
                    + FfiConverterString.INSTANCE.AllocationSize(((EventKind.FilePending)value).transferId)
                    + FfiConverterString.INSTANCE.AllocationSize(((EventKind.FilePending)value).fileId)
                    + FfiConverterString.INSTANCE.AllocationSize(((EventKind.FilePending)value).baseDir);
                }
            // TransferFinalized is the tag plus one string and one boolean. It has no fileId,
            // matching Read's tag 12.
            case EventKind.TransferFinalized:
                {
                    return 4
                    + FfiConverterString.INSTANCE.AllocationSize(((EventKind.TransferFinalized)value).transferId)
                    + FfiConverterBoolean.INSTANCE.AllocationSize(((EventKind.TransferFinalized)value).byPeer);
                }
            case EventKind.TransferFailed:
                {
                    return 4
                    + FfiConverterString.INSTANCE.AllocationSize(((EventKind.TransferFailed)value).transferId)
                    + FfiConverterTypeStatus.INSTANCE.AllocationSize(((EventKind.TransferFailed)value).status);
                }
            case EventKind.TransferDeferred:
                {
                    // The summing order here follows Write's field order for TransferDeferred
                    // (transferId, then peer), although for a sum only the set of fields matters.
                    return 4
                    + FfiConverterString.INSTANCE.AllocationSize(((EventKind.TransferDeferred)value).transferId)
                    + FfiConverterString.INSTANCE.AllocationSize(((EventKind.TransferDeferred)value).peer)
                    + FfiConverterTypeStatus.INSTANCE.AllocationSize(((EventKind.TransferDeferred)value).status);
                }
            case EventKind.FinalizeChecksumStarted:
                {
                    return 4
                    + FfiConverterString.INSTANCE.AllocationSize(((EventKind.FinalizeChecksumStarted)value).transferId)
                    + FfiConverterString.INSTANCE.AllocationSize(((EventKind.FinalizeChecksumStarted)value).fileId)
                    + FfiConverterUInt64.INSTANCE.AllocationSize(((EventKind.FinalizeChecksumStarted)value).size);
                }
            case EventKind.FinalizeChecksumFinished:
                {
                    return 4
                    + FfiConverterString.INSTANCE.AllocationSize(((EventKind.FinalizeChecksumFinished)value).transferId)
                    + FfiConverterString.INSTANCE.AllocationSize(((EventKind.FinalizeChecksumFinished)value).fileId);
                }
            case EventKind.FinalizeChecksumProgress:
                {
                    // Both checksum progress variants size bytesChecksummed where the file
                    // progress variants size transferred. The byte cost is the same, but the field
                    // names differ.
                    return 4
                    + FfiConverterString.INSTANCE.AllocationSize(((EventKind.FinalizeChecksumProgress)value).transferId)
                    + FfiConverterString.INSTANCE.AllocationSize(((EventKind.FinalizeChecksumProgress)value).fileId)
                    + FfiConverterUInt64.INSTANCE.AllocationSize(((EventKind.FinalizeChecksumProgress)value).bytesChecksummed);
                }
            case EventKind.VerifyChecksumStarted:
                {
                    return 4
                    + FfiConverterString.INSTANCE.AllocationSize(((EventKind.VerifyChecksumStarted)value).transferId)
                    + FfiConverterString.INSTANCE.AllocationSize(((EventKind.VerifyChecksumStarted)value).fileId)
                    + FfiConverterUInt64.INSTANCE.AllocationSize(((EventKind.VerifyChecksumStarted)value).size);
                }
            case EventKind.VerifyChecksumFinished:
                {
                    return 4
                    + FfiConverterString.INSTANCE.AllocationSize(((EventKind.VerifyChecksumFinished)value).transferId)
                    + FfiConverterString.INSTANCE.AllocationSize(((EventKind.VerifyChecksumFinished)value).fileId);
                }
            case EventKind.VerifyChecksumProgress:
                {
                    return 4
                    + FfiConverterString.INSTANCE.AllocationSize(((EventKind.VerifyChecksumProgress)value).transferId)
                    + FfiConverterString.INSTANCE.AllocationSize(((EventKind.VerifyChecksumProgress)value).fileId)
                    + FfiConverterUInt64.INSTANCE.AllocationSize(((EventKind.VerifyChecksumProgress)value).bytesChecksummed);
                }
            // RuntimeError is the smallest shape: 4 for the tag plus the StatusCode size.
            case EventKind.RuntimeError:
                {
                    return 4
                    + FfiConverterTypeStatusCode.INSTANCE.AllocationSize(((EventKind.RuntimeError)value).status);
                }
            default:
                // The message formats value through String.Format, so for an unlisted subclass it
                // shows that object's string form.
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeEventKind.AllocationSize()", value));
        }
    }

    /// <summary>
    /// Emits the tag and then the fields, in the order Read consumes them. The tag numbers here are
    /// the inverse of Read's cases. For example, FileFailed writes 7, and Read turns 7 back into
    /// FileFailed.
    /// </summary>
    public override void Write(EventKind value, BigEndianStream stream) {
        // Matches the same variants as AllocationSize. Both lists must stay identical, or a value
        // that sizes without error would then fail here.
        switch(value) {
            case EventKind.RequestReceived:
                {
                    // The tag goes first because Read needs it before it can know which fields
                    // follow.
                    stream.WriteInt(1);
                    FfiConverterString.INSTANCE.Write(((EventKind.RequestReceived)value).peer, stream);
                    FfiConverterString.INSTANCE.Write(((EventKind.RequestReceived)value).transferId, stream);
                    FfiConverterSequenceTypeReceivedFile.INSTANCE.Write(((EventKind.RequestReceived)value).files, stream);
                }
                // The break sits after each case's block and ends the case once that variant's
                // fields are written.
                break;
            case EventKind.RequestQueued:
                {
                    stream.WriteInt(2);
                    FfiConverterString.INSTANCE.Write(((EventKind.RequestQueued)value).peer, stream);
                    FfiConverterString.INSTANCE.Write(((EventKind.RequestQueued)value).transferId, stream);
                    FfiConverterSequenceTypeQueuedFile.INSTANCE.Write(((EventKind.RequestQueued)value).files, stream);
                }
                break;
            case EventKind.FileStarted:
                {
                    // Tags 3, 4 and 10 write the same three fields. Only this tag number lets Read
                    // tell them apart.
                    stream.WriteInt(3);
                    FfiConverterString.INSTANCE.Write(((EventKind.FileStarted)value).transferId, stream);
                    FfiConverterString.INSTANCE.Write(((EventKind.FileStarted)value).fileId, stream);
                    FfiConverterUInt64.INSTANCE.Write(((EventKind.FileStarted)value).transferred, stream);
                }
                break;
            case EventKind.FileProgress:
                {
                    stream.WriteInt(4);
                    FfiConverterString.INSTANCE.Write(((EventKind.FileProgress)value).transferId, stream);
                    FfiConverterString.INSTANCE.Write(((EventKind.FileProgress)value).fileId, stream);
                    FfiConverterUInt64.INSTANCE.Write(((EventKind.FileProgress)value).transferred, stream);
                }
                break;
            case EventKind.FileDownloaded:
                {
                    stream.WriteInt(5);
                    FfiConverterString.INSTANCE.Write(((EventKind.FileDownloaded)value).transferId, stream);
                    FfiConverterString.INSTANCE.Write(((EventKind.FileDownloaded)value).fileId, stream);
                    FfiConverterString.INSTANCE.Write(((EventKind.FileDownloaded)value).finalPath, stream);
                }
                break;
            case EventKind.FileUploaded:
                {
                    stream.WriteInt(6);
                    FfiConverterString.INSTANCE.Write(((EventKind.FileUploaded)value).transferId, stream);
                    FfiConverterString.INSTANCE.Write(((EventKind.FileUploaded)value).fileId, stream);
                }
                break;
            case EventKind.FileFailed:
                {
                    // The status goes last, after both strings, which matches the argument order
                    // Read passes to the FileFailed constructor.
                    stream.WriteInt(7);
                    FfiConverterString.INSTANCE.Write(((EventKind.FileFailed)value).transferId, stream);
                    FfiConverterString.INSTANCE.Write(((EventKind.FileFailed)value).fileId, stream);
                    FfiConverterTypeStatus.INSTANCE.Write(((EventKind.FileFailed)value).status, stream);
                }
                break;
            case EventKind.FileRejected:
                {
                    stream.WriteInt(8);
                    FfiConverterString.INSTANCE.Write(((EventKind.FileRejected)value).transferId, stream);
                    FfiConverterString.INSTANCE.Write(((EventKind.FileRejected)value).fileId, stream);
                    FfiConverterBoolean.INSTANCE.Write(((EventKind.FileRejected)value).byPeer, stream);
                }
                break;
            case EventKind.FilePaused:
                {
                    stream.WriteInt(9);
                    FfiConverterString.INSTANCE.Write(((EventKind.FilePaused)value).transferId, stream);
                    FfiConverterString.INSTANCE.Write(((EventKind.FilePaused)value).fileId, stream);
                }
                break;
            case EventKind.FileThrottled:
                {
                    stream.WriteInt(10);
                    FfiConverterString.INSTANCE.Write(((EventKind.FileThrottled)value).transferId, stream);
                    FfiConverterString.INSTANCE.Write(((EventKind.FileThrottled)value).fileId, stream);
                    FfiConverterUInt64.INSTANCE.Write(((EventKind.FileThrottled)value).transferred, stream);
                }
                break;
            case EventKind.FilePending:
                {
                    stream.WriteInt(11);
                    FfiConverterString.INSTANCE.Write(((EventKind.FilePending)value).transferId, stream);
                    FfiConverterString.INSTANCE.Write(((EventKind.FilePending)value).fileId, stream);
                    FfiConverterString.INSTANCE.Write(((EventKind.FilePending)value).baseDir, stream);
                }
                break;
            case EventKind.TransferFinalized:
                {
                    // TransferFinalized writes no fileId, so Read's tag 12 reads just one string
                    // before the boolean.
                    stream.WriteInt(12);
                    FfiConverterString.INSTANCE.Write(((EventKind.TransferFinalized)value).transferId, stream);
                    FfiConverterBoolean.INSTANCE.Write(((EventKind.TransferFinalized)value).byPeer, stream);
                }
                break;
            case EventKind.TransferFailed:
                {
                    stream.WriteInt(13);
                    FfiConverterString.INSTANCE.Write(((EventKind.TransferFailed)value).transferId, stream);
                    FfiConverterTypeStatus.INSTANCE.Write(((EventKind.TransferFailed)value).status, stream);
                }
                break;
            case EventKind.TransferDeferred:
                {
                    // transferId is written before peer here. Read's tag 14 relies on this order
                    // and passes the first string as the first constructor argument.
                    stream.WriteInt(14);
                    FfiConverterString.INSTANCE.Write(((EventKind.TransferDeferred)value).transferId, stream);
                    FfiConverterString.INSTANCE.Write(((EventKind.TransferDeferred)value).peer, stream);
                    FfiConverterTypeStatus.INSTANCE.Write(((EventKind.TransferDeferred)value).status, stream);
                }
                break;
            case EventKind.FinalizeChecksumStarted:
                {
                    // FinalizeChecksumStarted writes size where FileStarted writes transferred.
                    // The bytes look alike, and only tag 15 keeps the meaning.
                    stream.WriteInt(15);
                    FfiConverterString.INSTANCE.Write(((EventKind.FinalizeChecksumStarted)value).transferId, stream);
                    FfiConverterString.INSTANCE.Write(((EventKind.FinalizeChecksumStarted)value).fileId, stream);
                    FfiConverterUInt64.INSTANCE.Write(((EventKind.FinalizeChecksumStarted)value).size, stream);
                }
                break;
            case EventKind.FinalizeChecksumFinished:
                {
                    stream.WriteInt(16);
                    FfiConverterString.INSTANCE.Write(((EventKind.FinalizeChecksumFinished)value).transferId, stream);
                    FfiConverterString.INSTANCE.Write(((EventKind.FinalizeChecksumFinished)value).fileId, stream);
                }
                break;
            case EventKind.FinalizeChecksumProgress:
                {
                    // Tags 17 and 20 differ only in the tag number. The field bytes for finalize
                    // and verify progress are laid out identically.
                    stream.WriteInt(17);
                    FfiConverterString.INSTANCE.Write(((EventKind.FinalizeChecksumProgress)value).transferId, stream);
                    FfiConverterString.INSTANCE.Write(((EventKind.FinalizeChecksumProgress)value).fileId, stream);
                    FfiConverterUInt64.INSTANCE.Write(((EventKind.FinalizeChecksumProgress)value).bytesChecksummed, stream);
                }
                break;
            case EventKind.VerifyChecksumStarted:
                {
                    stream.WriteInt(18);
                    FfiConverterString.INSTANCE.Write(((EventKind.VerifyChecksumStarted)value).transferId, stream);
                    FfiConverterString.INSTANCE.Write(((EventKind.VerifyChecksumStarted)value).fileId, stream);
                    FfiConverterUInt64.INSTANCE.Write(((EventKind.VerifyChecksumStarted)value).size, stream);
                }
                break;
            case EventKind.VerifyChecksumFinished:
                {
                    stream.WriteInt(19);
                    FfiConverterString.INSTANCE.Write(((EventKind.VerifyChecksumFinished)value).transferId, stream);
                    FfiConverterString.INSTANCE.Write(((EventKind.VerifyChecksumFinished)value).fileId, stream);
                }
                break;
            case EventKind.VerifyChecksumProgress:
                {
                    stream.WriteInt(20);
                    FfiConverterString.INSTANCE.Write(((EventKind.VerifyChecksumProgress)value).transferId, stream);
                    FfiConverterString.INSTANCE.Write(((EventKind.VerifyChecksumProgress)value).fileId, stream);
                    FfiConverterUInt64.INSTANCE.Write(((EventKind.VerifyChecksumProgress)value).bytesChecksummed, stream);
                }
                break;
            case EventKind.RuntimeError:
                {
                    // RuntimeError writes tag 21 and then only its StatusCode. This is the single
                    // variant with no transferId.
                    stream.WriteInt(21);
                    FfiConverterTypeStatusCode.INSTANCE.Write(((EventKind.RuntimeError)value).status, stream);
                }
                break;
            // Nothing is written for an unmatched value before this throw, because every tag write
            // sits inside its own case.
            default:
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeEventKind.Write()", value));
        }
    }
}
