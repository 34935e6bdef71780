/*
 * Bindings that carry strings, an enum, a record and error types between C# and a native library
 * through RustBuffer and big-endian streams, and wrap native listener objects. Each Impl class
 * holds a native pointer. A call counter guards that pointer, and each listener method lowers its
 * arguments with the converters. It then calls _UniFFILib and turns any error status into a
 * ListenerException. The listener converters turn C# listeners into handles from a handle map, and
 * turn raw values back into Impl wrappers. On the wire, strings are length-prefixed UTF-8, the
 * enum is its ordinal plus one, and record fields follow a fixed order.
 */
namespace moose.worker {
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.IO;
using System.Text;
using System.Threading;
using UniffiScaffolding;

#pragma warning disable 8625

/// <summary>
/// Handles two string forms: a whole RustBuffer of raw UTF-8 bytes (Lift/Lower), and a 4-byte
/// length prefix plus UTF-8 bytes embedded in a larger stream (Read/Write).
/// </summary>
internal class FfiConverterString: FfiConverter<string, RustBuffer> {
    public static FfiConverterString INSTANCE = new FfiConverterString();

    // Note that we don't need an explicit FFI type for strings (they travel the FFI inside a `RustBuffer`), so
    // there are no FFI<=>Rust converters below. However, for consistency, we defined an "C#"<=>"FFI" converter
    // with an identity function that can be used in generated code - the declaration of the corresponding extern
    // "C" function will use the `RustBuffer` type.
    public override string Lift(RustBuffer value) {
        try {
            // The buffer's len gives the byte count; Convert.ToInt32 throws OverflowException if
            // it exceeds int range rather than truncating.
            var bytes = value.AsStream().ReadBytes(Convert.ToInt32(value.len));
            return System.Text.Encoding.UTF8.GetString(bytes);
        } finally {
            // Lift owns the buffer: it is freed even when reading or decoding throws, so callers
            // must not use or free it again.
            RustBuffer.Free(value);
        }
    }

    public override string Read(BigEndianStream stream) {
        // The prefix is the UTF-8 byte count, not the character count, matching what Write emits.
        var length = stream.ReadInt();
        var bytes = stream.ReadBytes(length);
        return System.Text.Encoding.UTF8.GetString(bytes);
    }

    public override RustBuffer Lower(string value) {
        // This is silly null check to avoid compile error.
        if (value == null)
        {
            // Null is sent as an empty string, so the receiving side cannot tell null from "".
            value = "";
        }

        var bytesArray = System.Text.Encoding.UTF8.GetBytes(value);
        // The buffer holds exactly the UTF-8 bytes with no length prefix, unlike Write; Lift later
        // reads them back using len.
        var rustBuffer = RustBuffer.Alloc(bytesArray.Length);
        rustBuffer.AsWriteableStream().WriteBytes(bytesArray);
        return rustBuffer;
    }

    public override int AllocationSize(string value) {
        var numBytes = System.Text.Encoding.UTF8.GetByteCount(value);
        // Four bytes for the prefix written by Write plus the UTF-8 bytes, e.g. "héllo" encodes to
        // 6 bytes, giving 10. Unlike Lower, null is not replaced here, and GetByteCount throws
        // ArgumentNullException.
        return 4 + numBytes;
    }

    public override void Write(string value, BigEndianStream stream) {
        var bytesArray = System.Text.Encoding.UTF8.GetBytes(value);
        stream.WriteInt(bytesArray.Length);
        stream.WriteBytes(bytesArray);
    }
}
/// <summary>
/// Implemented by SendErrorListenerImpl, which forwards to a native object;
/// FfiConverterTypeSendErrorListener moves implementations across the boundary.
/// </summary>
public interface SendErrorListener {
    void SendFailed(SendErrorCause cause, int errorCode, string message);

}

/// <summary>
/// _callCounter starts at 1 for the wrapper's own reference, and each in-flight call adds one.
/// Destroy removes the initial one. Whichever decrement reaches zero frees the pointer: Destroy
/// when idle, or the last running call finishing after Destroy.
/// </summary>
public class SendErrorListenerImpl: SendErrorListener, IDisposable  {
    protected nint pointer;
    /// <summary>
    /// Flipped from 0 to 1 at most once, so repeated Destroy, Dispose or finalizer runs drop the
    /// initial reference only once.
    /// </summary>
    private int _wasDestroyed = 0;
    private long _callCounter = 1;

    public SendErrorListenerImpl(nint pointer) {
        this.pointer = pointer;
    }

    ~SendErrorListenerImpl() {
        // Fallback release when Dispose was never called.
        Destroy();
    }

    protected void FreeRustArcPtr() {
        _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) =>
        {
            _UniFFILib.uniffi_mooseworker_fn_free_senderrorlistener(this.pointer, ref status);
        });
    }
    protected nint CloneRustArcPtr() {
        return _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) =>
        {
            // Calls receive this clone rather than this.pointer itself.
            return _UniFFILib.uniffi_mooseworker_fn_clone_senderrorlistener(this.pointer, ref status);
        });
    }

    public void Destroy() {
        if (Interlocked.CompareExchange(ref _wasDestroyed, 1, 0) == 0) {
            if (Interlocked.Decrement(ref _callCounter) == 0) {
                FreeRustArcPtr();
            }
        }
    }

    public void Dispose() {
        Destroy();
        // Destroy has already run, so a later finalizer run would do nothing; suppressing it skips
        // finalization cost.
        GC.SuppressFinalize(this);
    }

    private void IncrementCallCounter() {
        long count;
        do {
            // Compare-and-swap loop: if another thread changes the counter between the read and
            // the exchange, it retries. This way a call can never raise a counter that has already
            // reached zero.
            count = Interlocked.Read(ref _callCounter);
            // Zero means Destroy ran and no call holds a reference, so the pointer may already be
            // freed.
            if (count == 0)
                throw new System.ObjectDisposedException($"'{GetType().Name}' object has already been destroyed");
            if (count == long.MaxValue)
                throw new System.OverflowException($"'{GetType().Name}' call counter would overflow");
        } while (Interlocked.CompareExchange(ref _callCounter, count + 1, count) != count);
    }

    private void DecrementCallCounter() {
        if (Interlocked.Decrement(ref _callCounter) == 0) {
            FreeRustArcPtr();
        }
    }

    internal void CallWithPointer(Action<nint> action) {
        // The counter is raised before the pointer is cloned, so a concurrent Destroy cannot free
        // it mid-call; finally lowers it even when action throws.
        IncrementCallCounter();
        try {
            action(CloneRustArcPtr());
        } finally {
            DecrementCallCounter();
        }
    }

    internal T CallWithPointer<T>(Func<nint, T> func) {
        IncrementCallCounter();
        try {
            return func(CloneRustArcPtr());
        } finally {
            DecrementCallCounter();
        }
    }
    public void SendFailed(SendErrorCause cause,int errorCode,string message) {
        CallWithPointer(thisPtr =>
        {
            // A failing native status is decoded by FfiConverterTypeListenerError, so failures
            // surface as ListenerException.
            _UniffiHelpers.RustCallWithError<ListenerException>(FfiConverterTypeListenerError.INSTANCE,
            (ref UniffiRustCallStatus _status) =>
            {
                // cause travels as its ordinal plus one inside a RustBuffer; message is lowered to
                // a fresh UTF-8 RustBuffer, with null becoming "".
                _UniFFILib.uniffi_mooseworker_fn_method_senderrorlistener_send_failed(thisPtr,FfiConverterTypeSendErrorCause.INSTANCE.Lower(cause),FfiConverterInt32.INSTANCE.Lower(errorCode),FfiConverterString.INSTANCE.Lower(message), ref _status);
            });
        });
    }
}

// Magic number for the Rust proxy to call using the same mechanism as every other method,
// to free the callback once it's dropped by Rust.
internal static class UniffiCallbackResponseStatus {
   public static sbyte SUCCESS = 0;
   public static sbyte ERROR = 1;
   public static sbyte UNEXPECTED_ERROR = 2;
}

internal class FfiConverterTypeSendErrorListener: FfiConverter<SendErrorListener, nint>
{
    /// <summary>
    /// Holds the C# listener objects handed out by Lower; this converter only inserts into it.
    /// </summary>
    public ConcurrentHandleMap<SendErrorListener> handleMap = new ConcurrentHandleMap<SendErrorListener>();

    public static FfiConverterTypeSendErrorListener INSTANCE = new FfiConverterTypeSendErrorListener();

    public override nint Lower(SendErrorListener value)
    {
        
        // The returned number is a handle from handleMap, not a native pointer.
        return (nint)handleMap.Insert(value);
    }
    
    public override SendErrorListener Lift(nint value)
    {
        // Lift does not consult handleMap. It treats the value as a native pointer and wraps it in
        // a new SendErrorListenerImpl, which frees it once destroyed.
        return new SendErrorListenerImpl(value);
    }

    public override SendErrorListener Read(BigEndianStream stream)
    {
        // The stream form is a big-endian 8-byte integer, matching AllocationSize of 8.
        return Lift(new IntPtr(stream.ReadLong()));
    }

    public override int AllocationSize(SendErrorListener value)
    {
        return 8;
    }
    
    public override void Write(SendErrorListener value, BigEndianStream stream)
    {
        // Writing goes through Lower, so each Write calls handleMap.Insert.
        stream.WriteLong(this.Lower(value).ToInt64());
    }
    
}

/// <summary>
/// Implemented by SentEventListenerImpl, which uses the same pointer and call-counter scheme as
/// SendErrorListenerImpl.
/// </summary>
public interface SentEventListener {
    void EventDiscarded(string body);
    void EventSent(string body);
}

/// <summary>
/// Same ownership rules as SendErrorListenerImpl: a counter starting at 1, Destroy dropping that
/// initial reference, and a free on reaching zero.
/// </summary>
public class SentEventListenerImpl: SentEventListener, IDisposable  {
    protected nint pointer;
    private int _wasDestroyed = 0;
    private long _callCounter = 1;

    public SentEventListenerImpl(nint pointer) {
        this.pointer = pointer;
    }

    ~SentEventListenerImpl() {
        Destroy();
    }

    protected void FreeRustArcPtr() {
        _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) =>
        {
            _UniFFILib.uniffi_mooseworker_fn_free_senteventlistener(this.pointer, ref status);
        });
    }
    protected nint CloneRustArcPtr() {
        return _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) =>
        {
            return _UniFFILib.uniffi_mooseworker_fn_clone_senteventlistener(this.pointer, ref status);
        });
    }

    public void Destroy() {
        if (Interlocked.CompareExchange(ref _wasDestroyed, 1, 0) == 0) {
            if (Interlocked.Decrement(ref _callCounter) == 0) {
                FreeRustArcPtr();
            }
        }
    }

    public void Dispose() {
        Destroy();
        GC.SuppressFinalize(this);
    }

    private void IncrementCallCounter() {
        long count;
        do {
            count = Interlocked.Read(ref _callCounter);
            if (count == 0)
                throw new System.ObjectDisposedException($"'{GetType().Name}' object has already been destroyed");
            if (count == long.MaxValue)
                throw new System.OverflowException($"'{GetType().Name}' call counter would overflow");
        } while (Interlocked.CompareExchange(ref _callCounter, count + 1, count) != count);
    }

    private void DecrementCallCounter() {
        if (Interlocked.Decrement(ref _callCounter) == 0) {
            FreeRustArcPtr();
        }
    }

    internal void CallWithPointer(Action<nint> action) {
        IncrementCallCounter();
        try {
            action(CloneRustArcPtr());
        } finally {
            DecrementCallCounter();
        }
    }

    internal T CallWithPointer<T>(Func<nint, T> func) {
        IncrementCallCounter();
        try {
            return func(CloneRustArcPtr());
        } finally {
            DecrementCallCounter();
        }
    }
    public void EventDiscarded(string body) {
        CallWithPointer(thisPtr =>
        {
            // Native failures come back as ListenerException, as for SendErrorListenerImpl.
            _UniffiHelpers.RustCallWithError<ListenerException>(FfiConverterTypeListenerError.INSTANCE,
            (ref UniffiRustCallStatus _status) =>
            {
                // body is lowered to a new UTF-8 RustBuffer; null is sent as "".
                _UniFFILib.uniffi_mooseworker_fn_method_senteventlistener_event_discarded(thisPtr,FfiConverterString.INSTANCE.Lower(body), ref _status);
            });
        });
    }
    public void EventSent(string body) {
        CallWithPointer(thisPtr =>
        {
            _UniffiHelpers.RustCallWithError<ListenerException>(FfiConverterTypeListenerError.INSTANCE,
            (ref UniffiRustCallStatus _status) =>
            {
                _UniFFILib.uniffi_mooseworker_fn_method_senteventlistener_event_sent(thisPtr,FfiConverterString.INSTANCE.Lower(body), ref _status);
            });
        });
    }
}

internal class FfiConverterTypeSentEventListener: FfiConverter<SentEventListener, nint>
{
    /// <summary>
    /// Receives the C# listeners handed out by Lower; only Insert is called here.
    /// </summary>
    public ConcurrentHandleMap<SentEventListener> handleMap = new ConcurrentHandleMap<SentEventListener>();

    public static FfiConverterTypeSentEventListener INSTANCE = new FfiConverterTypeSentEventListener();

    public override nint Lower(SentEventListener value)
    {
        
        return (nint)handleMap.Insert(value);
    }
    
    public override SentEventListener Lift(nint value)
    {
        // Wraps the value as a native pointer in a new SentEventListenerImpl without looking in
        // handleMap.
        return new SentEventListenerImpl(value);
    }

    public override SentEventListener Read(BigEndianStream stream)
    {
        return Lift(new IntPtr(stream.ReadLong()));
    }

    public override int AllocationSize(SentEventListener value)
    {
        return 8;
    }
    
    public override void Write(SentEventListener value, BigEndianStream stream)
    {
        stream.WriteLong(this.Lower(value).ToInt64());
    }
    
}


/// <summary>
/// Describes one send failure; equality, hashing, printing and deconstruction all cover cause,
/// errorCode and message, in that order.
/// </summary>
public record SendError: IEquatable<SendError>
{
    private readonly SendErrorCause _cause;
    private readonly int _errorCode;
    private readonly string _message;
    public SendError(SendErrorCause cause, int errorCode, string message) {
        this._cause = cause;
        this._errorCode = errorCode;
        this._message = message;
    }

    public SendErrorCause cause {
        get {
            return this._cause;
        }
        init {
            this._cause = value;
        }
    }
    public int errorCode {
        get {
            return this._errorCode;
        }
        init {
            this._errorCode = value;
        }
    }
    public string message {
        get {
            return this._message;
        }
        init {
            this._message = value;
        }
    }

    public override string ToString() {
        var sb = new StringBuilder();
        sb.Append("SendError");
        sb.Append(" { ");
        // PrintMembers always returns true, so the text always has a space before '}', e.g.
        // "SendError { cause = TIMEOUT, errorCode = 5, message = refused }".
        if (PrintMembers(sb)) {
            sb.Append(' ');
        }
        sb.Append('}');
        return sb.ToString();
    }

    protected virtual bool PrintMembers(StringBuilder builder) {
        // Throws InsufficientExecutionStackException instead of overflowing the stack if printing
        // recurses deeply.
        RuntimeHelpers.EnsureSufficientExecutionStack();
        builder.Append("cause = ");
        builder.Append(cause.ToString());
        builder.Append(", errorCode = ");
        builder.Append(errorCode.ToString());
        builder.Append(", message = ");
        builder.Append(message);
        return true;
    }

    public override int GetHashCode() {
        // Combines the runtime type and the three fields, multiplying by -1521134295 at each step,
        // so records that compare equal hash equally.
        return ((((EqualityComparer<Type>.Default.GetHashCode(EqualityContract) * -1521134295) + EqualityComparer<SendErrorCause>.Default.GetHashCode(cause)) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(errorCode)) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(message));
    }

    public virtual bool Equals(SendError? other) {
        // Comparing EqualityContract keeps a derived record from equalling a base instance with
        // the same field values.
        return this == (object?) other || ((other != null) && EqualityContract == other.EqualityContract && EqualityComparer<SendErrorCause>.Default.Equals(cause, other.cause) && EqualityComparer<int>.Default.Equals(errorCode, other.errorCode) && EqualityComparer<string>.Default.Equals(message, other.message));
    }

    /// <summary>
    /// Used by with-expressions: the three fields are copied before any init accessors apply the
    /// changes.
    /// </summary>
    protected SendError(SendError original)
    {
        _cause = original._cause;
        _errorCode = original._errorCode;
        _message = original._message;
    }



    /// <summary>
    /// Allows var (cause, code, msg) = error.
    /// </summary>
    public void Deconstruct(out SendErrorCause cause, out int errorCode, out string message) {
        cause = this.cause;
        errorCode = this.errorCode;
        message = this.message;
    }
}


internal class FfiConverterTypeSendError: FfiConverterRustBuffer<SendError> {
    public static FfiConverterTypeSendError INSTANCE = new FfiConverterTypeSendError();

    public override SendError Read(BigEndianStream stream) {
        // The stream carries no field tags, so the order cause, errorCode, message must be the
        // same in Read, Write and AllocationSize. C# evaluates these arguments left to right.
        return new SendError(
            FfiConverterTypeSendErrorCause.INSTANCE.Read(stream),
            FfiConverterInt32.INSTANCE.Read(stream),
            FfiConverterString.INSTANCE.Read(stream)
        );
    }

    public override int AllocationSize(SendError value) {
        // For example, cause takes 4 bytes and message "ok" takes 4+2=6, plus whatever
        // FfiConverterInt32 reports for errorCode.
        return 
            FfiConverterTypeSendErrorCause.INSTANCE.AllocationSize(value.cause) + 
            FfiConverterInt32.INSTANCE.AllocationSize(value.errorCode) + 
            FfiConverterString.INSTANCE.AllocationSize(value.message);
    }

    public override void Write(SendError value, BigEndianStream stream) {
        FfiConverterTypeSendErrorCause.INSTANCE.Write(value.cause, stream);
        FfiConverterInt32.INSTANCE.Write(value.errorCode, stream);
        FfiConverterString.INSTANCE.Write(value.message, stream);
    }
}


/// <summary>
/// The constructor is private, so instances come only from the nested variant classes;
/// InternalException is the only one.
/// </summary>
public class ClientException: UniffiException {
    // Each variant is a nested class
    // Flat enums carries a string error message, so no special implementation is necessary.
    private ClientException(string message): base(message) {
    }
    public class InternalException : ClientException {
        public InternalException(string message) : base(message) { }
    }

}

internal class FfiConverterTypeClientError: FfiConverterRustBuffer<ClientException>, CallStatusErrorHandler<ClientException> {
    public static FfiConverterTypeClientError INSTANCE = new FfiConverterTypeClientError();

    public override ClientException Read(BigEndianStream stream) {
        // The discriminant is 1-based: 1 maps to InternalException, whose message is the
        // length-prefixed string that follows. Any other value throws.
        var value = stream.ReadInt();
        switch (value) {
            case 1: return new ClientException.InternalException(FfiConverterString.INSTANCE.Read(stream));
            default: throw new InternalException(String.Format("invalid error value '{0}' in FfiConverterTypeClientError.Read()", value));
        }
    }

    // We always write bytes, even though we only need one byte for the discriminant.
    // This is so that every error consumes the same number of bytes, which makes updating
    // the protocol easier.
    public override int AllocationSize(ClientException value) {
        return 
            4 +
            FfiConverterString.INSTANCE.AllocationSize(value.Message);
    }

    public override void Write(ClientException value, BigEndianStream stream) {
        if (value is ClientException.InternalException) {
            // For this variant only the 4-byte discriminant is written.
            stream.WriteInt(1);
            return;
        }
        // Any ClientException that is not an InternalException reaches this throw.
        throw new InternalException(String.Format("invalid error value '{0}' in FfiConverterTypeClientError.Write()", value));
    }

}


/// <summary>
/// Thrown from listener method calls via RustCallWithError; same variant layout as ClientException.
/// </summary>
public class ListenerException: UniffiException {
    // Each variant is a nested class
    // Flat enums carries a string error message, so no special implementation is necessary.
    private ListenerException(string message): base(message) {
    }
    public class InternalException : ListenerException {
        public InternalException(string message) : base(message) { }
    }

}

internal class FfiConverterTypeListenerError: FfiConverterRustBuffer<ListenerException>, CallStatusErrorHandler<ListenerException> {
    public static FfiConverterTypeListenerError INSTANCE = new FfiConverterTypeListenerError();

    public override ListenerException Read(BigEndianStream stream) {
        var value = stream.ReadInt();
        switch (value) {
            // Discriminant 1 is followed by a length-prefixed UTF-8 message.
            case 1: return new ListenerException.InternalException(FfiConverterString.INSTANCE.Read(stream));
            default: throw new InternalException(String.Format("invalid error value '{0}' in FfiConverterTypeListenerError.Read()", value));
        }
    }

    // We always write bytes, even though we only need one byte for the discriminant.
    // This is so that every error consumes the same number of bytes, which makes updating
    // the protocol easier.
    public override int AllocationSize(ListenerException value) {
        return 
            4 +
            FfiConverterString.INSTANCE.AllocationSize(value.Message);
    }

    public override void Write(ListenerException value, BigEndianStream stream) {
        if (value is ListenerException.InternalException) {
            // Only the discriminant is written for this variant.
            stream.WriteInt(1);
            return;
        }
        throw new InternalException(String.Format("invalid error value '{0}' in FfiConverterTypeListenerError.Write()", value));
    }

}


/// <summary>
/// Sent as ordinal plus one: CONNECTION 1, TIMEOUT 2, OTHER 3. Reordering or inserting members
/// changes those wire values.
/// </summary>
public enum SendErrorCause {
 
    CONNECTION,
    TIMEOUT,
    OTHER
}

internal class FfiConverterTypeSendErrorCause: FfiConverterRustBuffer<SendErrorCause> {
    public static FfiConverterTypeSendErrorCause INSTANCE = new FfiConverterTypeSendErrorCause();

    public override SendErrorCause Read(BigEndianStream stream) {
        // For example, wire 2 becomes 1, which is TIMEOUT. Wire 0 becomes -1 and wire 4 becomes 3;
        // both fail IsDefined and throw.
        var value = stream.ReadInt() - 1;
        if (!Enum.IsDefined(typeof(SendErrorCause), value)) {
            throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeSendErrorCause.Read()", value));
        }
                    return (SendErrorCause)value;
    }

    public override int AllocationSize(SendErrorCause value) {
        // Always one 4-byte int, whatever the value.
        return 4;
    }

    public override void Write(SendErrorCause value, BigEndianStream stream) {
        // Adds one to the ordinal, undoing the subtraction in Read.
        stream.WriteInt((int)value + 1);
    }
}


}
