using System;
using System.Collections.Generic;
using System.Threading;

namespace uniffi.nudler;

public class NudlerException: UniffiException {
    NudlerException(string message): base(message) {}

    // Each variant is a nested class
    // Flat enums carries a string error message, so no special implementation is necessary.
    public class NoNetworkInterface: NudlerException {
        public NoNetworkInterface(string message): base(message) {}
    }
    public class PtrTimerLocked: NudlerException {
        public PtrTimerLocked(string message): base(message) {}
    }
    public class DnsRequestFailure: NudlerException {
        public DnsRequestFailure(string message): base(message) {}
    }
    public class DomainDecodeFailure: NudlerException {
        public DomainDecodeFailure(string message): base(message) {}
    }
}

public interface INudler {
    List<string> AllDomains();
    string NextDomain();
}

public class Nudler: INudler, IDisposable {
    protected IntPtr pointer;
    private int _wasDestroyed = 0;
    private long _callCounter = 1;

    public Nudler(IntPtr pointer) {
        this.pointer = pointer;
    }

    ~Nudler() {
        Destroy();
    }

    public Nudler() :
        this(
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_nudler_fn_constructor_nudler_new(ref _status)
            )
        ) {}

    protected void FreeRustArcPtr() {
        _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) => {
            _UniFFILib.uniffi_nudler_fn_free_nudler(this.pointer, ref status);
        });
    }

    protected IntPtr CloneRustArcPtr() {
        return _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) => {
            return _UniFFILib.uniffi_nudler_fn_clone_nudler(this.pointer, ref status);
        });
    }

    public void Destroy() {
        // Only allow a single call to this method.
        if (Interlocked.CompareExchange(ref _wasDestroyed, 1, 0) == 0) {
            // This decrement always matches the initial count of 1 given at creation time.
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
        // Check and increment the call counter, to keep the object alive.
        // This needs a compare-and-set retry loop in case of concurrent updates.
        long count;
        do {
            count = Interlocked.Read(ref _callCounter);
            if (count == 0L) throw new System.ObjectDisposedException(String.Format("'{0}' object has already been destroyed", this.GetType().Name));
            if (count == long.MaxValue) throw new System.OverflowException(String.Format("'{0}' call counter would overflow", this.GetType().Name));
        } while (Interlocked.CompareExchange(ref _callCounter, count + 1, count) != count);
    }

    private void DecrementCallCounter() {
        // This decrement always matches the increment we performed above.
        if (Interlocked.Decrement(ref _callCounter) == 0) {
            FreeRustArcPtr();
        }
    }

    internal T CallWithPointer<T>(Func<IntPtr, T> func) {
        IncrementCallCounter();
        try {
            return func(CloneRustArcPtr());
        }
        finally {
            DecrementCallCounter();
        }
    }

    public List<string> AllDomains() {
        return CallWithPointer(thisPtr => FfiConverterSequenceString.INSTANCE.Lift(
            _UniffiHelpers.RustCallWithError(FfiConverterTypeNudlerException.INSTANCE, (ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_nudler_fn_method_nudler_all_domains(thisPtr, ref _status)
            )));
    }

    public string NextDomain() {
        return CallWithPointer(thisPtr => FfiConverterString.INSTANCE.Lift(
            _UniffiHelpers.RustCallWithError(FfiConverterTypeNudlerException.INSTANCE, (ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_nudler_fn_method_nudler_next_domain(thisPtr, ref _status)
            )));
    }
}

class FfiConverterSequenceString: FfiConverterRustBuffer<List<string>> {
    public static FfiConverterSequenceString INSTANCE = new FfiConverterSequenceString();

    public override List<string> Read(BigEndianStream stream) {
        var length = stream.ReadInt();
        var result = new List<string>(length);
        for (int i = 0; i < length; i++) {
            result.Add(FfiConverterString.INSTANCE.Read(stream));
        }
        return result;
    }

    public override int AllocationSize(List<string> value) {
        var sizeForLength = 4;

        // details/1-empty-list-as-default-method-parameter.md
        if (value == null) {
            return sizeForLength;
        }

        var sizeForItems = value.Select(item => FfiConverterString.INSTANCE.AllocationSize(item)).Sum();
        return sizeForLength + sizeForItems;
    }

    public override void Write(List<string> value, BigEndianStream stream) {
        // details/1-empty-list-as-default-method-parameter.md
        if (value == null) {
            stream.WriteInt(0);
            return;
        }

        stream.WriteInt(value.Count);
        value.ForEach(item => FfiConverterString.INSTANCE.Write(item, stream));
    }
}

public static class NudlerMethods {
    public static string GetVersion() {
        return FfiConverterString.INSTANCE.Lift(
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_nudler_fn_func_get_version(ref _status)
            ));
    }
}
