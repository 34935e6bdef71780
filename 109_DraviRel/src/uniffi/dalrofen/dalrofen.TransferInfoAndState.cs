/*
 * Defines two records describing a transfer and its timestamped states, plus converters that move
 * them into and out of a big-endian byte stream field by field. Each converter's Read,
 * AllocationSize and Write visit the fields in the same order the record declares them.
 * TransferInfo's converter hands its list of states to a sequence converter and its kind to a kind
 * converter, so the encoded layout nests inside one buffer.
 */
using System.Collections.Generic;

namespace uniffi.dalrofen {

internal record TransferInfo (
    string id, 
    long createdAt, 
    string peer, 
    List<TransferState> states, 
    TransferKind kind
): System.IEquatable<TransferInfo> {
}

internal class FfiConverterTypeTransferInfo: FfiConverterRustBuffer<TransferInfo> {
    /// <summary>
    /// One shared instance is enough because the converter holds no fields of its own.
    /// </summary>
    public static FfiConverterTypeTransferInfo INSTANCE = new FfiConverterTypeTransferInfo();

    /// <summary>
    /// Fields are read in exactly the order Write emits them, so changing the order on either side
    /// shifts every later field and breaks decoding.
    /// </summary>
    public override TransferInfo Read(BigEndianStream stream) {
        return new TransferInfo(
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterInt64.INSTANCE.Read(stream),
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterSequenceTypeTransferState.INSTANCE.Read(stream),
            FfiConverterTypeTransferKind.INSTANCE.Read(stream)
        );
    }

    /// <summary>
    /// Totals each field's encoded size so a buffer can be sized before Write runs.
    /// </summary>
    public override int AllocationSize(TransferInfo value) {
        return 
            FfiConverterString.INSTANCE.AllocationSize(value.id) +
            FfiConverterInt64.INSTANCE.AllocationSize(value.createdAt) +
            FfiConverterString.INSTANCE.AllocationSize(value.peer) +
            FfiConverterSequenceTypeTransferState.INSTANCE.AllocationSize(value.states) +
            FfiConverterTypeTransferKind.INSTANCE.AllocationSize(value.kind);
    }

    /// <summary>
    /// The order of these calls must match Read: id, createdAt, peer, states, kind.
    /// </summary>
    public override void Write(TransferInfo value, BigEndianStream stream) {
            FfiConverterString.INSTANCE.Write(value.id, stream);
            FfiConverterInt64.INSTANCE.Write(value.createdAt, stream);
            FfiConverterString.INSTANCE.Write(value.peer, stream);
            FfiConverterSequenceTypeTransferState.INSTANCE.Write(value.states, stream);
            FfiConverterTypeTransferKind.INSTANCE.Write(value.kind, stream);
    }
}




internal record TransferState (
    long createdAt, 
    TransferStateKind kind
): System.IEquatable<TransferState> {
}

internal class FfiConverterTypeTransferState: FfiConverterRustBuffer<TransferState> {
    public static FfiConverterTypeTransferState INSTANCE = new FfiConverterTypeTransferState();

    /// <summary>
    /// The same ordering rule applies here: createdAt first, then kind.
    /// </summary>
    public override TransferState Read(BigEndianStream stream) {
        return new TransferState(
            FfiConverterInt64.INSTANCE.Read(stream),
            FfiConverterTypeTransferStateKind.INSTANCE.Read(stream)
        );
    }

    /// <summary>
    /// For a TransferState, the size is the Int64 converter's size plus the kind converter's size.
    /// </summary>
    public override int AllocationSize(TransferState value) {
        return 
            FfiConverterInt64.INSTANCE.AllocationSize(value.createdAt) +
            FfiConverterTypeTransferStateKind.INSTANCE.AllocationSize(value.kind);
    }

    /// <summary>
    /// The order must stay createdAt then kind to match Read.
    /// </summary>
    public override void Write(TransferState value, BigEndianStream stream) {
            FfiConverterInt64.INSTANCE.Write(value.createdAt, stream);
            FfiConverterTypeTransferStateKind.INSTANCE.Write(value.kind, stream);
    }
}




}
