using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace moose.debuggerapp;

class FfiConverterTypeTrackerError: FfiConverterRustBuffer<TrackerError> {
    public static FfiConverterTypeTrackerError INSTANCE = new FfiConverterTypeTrackerError();

    public override TrackerError Read(BigEndianStream stream) {
        var value = stream.ReadInt() - 1;
        if (Enum.IsDefined(typeof(TrackerError), value)) {
            return (TrackerError)value;
        } else {
            throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeTrackerError.Read()", value));
        }
    }

    public override int AllocationSize(TrackerError value) {
        return 4;
    }

    public override void Write(TrackerError value, BigEndianStream stream) {
        stream.WriteInt((int)value + 1);
    }
}

class FfiConverterTypeInitResult: FfiConverterRustBuffer<InitResult> {
    public static FfiConverterTypeInitResult INSTANCE = new FfiConverterTypeInitResult();

    public override InitResult Read(BigEndianStream stream) {
        var value = stream.ReadInt() - 1;
        if (Enum.IsDefined(typeof(InitResult), value)) {
            return (InitResult)value;
        } else {
            throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeInitResult.Read()", value));
        }
    }

    public override int AllocationSize(InitResult value) {
        return 4;
    }

    public override void Write(InitResult value, BigEndianStream stream) {
        stream.WriteInt((int)value + 1);
    }
}

class FfiConverterOptionalString: FfiConverterRustBuffer<string?> {
    public static FfiConverterOptionalString INSTANCE = new FfiConverterOptionalString();

    public override string? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        return FfiConverterString.INSTANCE.Read(stream);
    }

    public override int AllocationSize(string? value) {
        if (value == null) {
            return 1;
        } else {
            return 1 + FfiConverterString.INSTANCE.AllocationSize((string)value);
        }
    }

    public override void Write(string? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterString.INSTANCE.Write((string)value, stream);
        }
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

class FfiConverterTypeErrorListener: FfiConverter<ErrorListener, ulong> {
    public static FfiConverterTypeErrorListener INSTANCE = new FfiConverterTypeErrorListener();

    public ConcurrentHandleMap<ErrorListener> handleMap = new ConcurrentHandleMap<ErrorListener>();

    public override ulong Lower(ErrorListener value) {
        return handleMap.Insert(value);
    }

    public override ErrorListener Lift(ulong value) {
        return handleMap.Get(value);
    }

    public override ErrorListener Read(BigEndianStream stream) {
        return Lift(stream.ReadULong());
    }

    public override int AllocationSize(ErrorListener value) {
        return 8;
    }

    public override void Write(ErrorListener value, BigEndianStream stream) {
        stream.WriteULong(Lower(value));
    }
}

// The library calls the managed ErrorListener through this vtable; an exception in the callback goes
// back to it as a panic carrying the message.
static class UniffiCallbackInterfaceErrorListener {
    static void OnError(ulong uniffiHandle, RustBuffer error, uint level, int code, RustBuffer msg, IntPtr uniffiOutReturn, ref UniffiRustCallStatus _uniffi_out_err) {
        try {
            FfiConverterTypeErrorListener.INSTANCE.handleMap.Get(uniffiHandle).OnError(FfiConverterTypeTrackerError.INSTANCE.Lift(error), FfiConverterUInt32.INSTANCE.Lift(level), FfiConverterInt32.INSTANCE.Lift(code), FfiConverterString.INSTANCE.Lift(msg));
        } catch (Exception e) {
            _uniffi_out_err.code = 2;
            _uniffi_out_err.error_buf = FfiConverterString.INSTANCE.Lower(e.ToString());
        }
    }

    static void UniffiFree(ulong handle) {
        FfiConverterTypeErrorListener.INSTANCE.handleMap.Remove(handle);
    }

    // Kept for the life of the process: the library holds their pointers.
    static _UniFFILib.UniffiCallbackInterfaceErrorListenerMethod0 _m0 = OnError;
    static _UniFFILib.UniffiCallbackInterfaceFree _free = UniffiFree;

    public static void Register() {
        var vtable = new _UniFFILib.UniffiVTableCallbackInterfaceErrorListener {
            onError = Marshal.GetFunctionPointerForDelegate(_m0),
            uniffiFree = Marshal.GetFunctionPointerForDelegate(_free),
        };
        var ptr = Marshal.AllocHGlobal(Marshal.SizeOf(vtable));
        Marshal.StructureToPtr(vtable, ptr, false);
        _UniFFILib.uniffi_moosedebuggerapp_fn_init_callback_vtable_errorlistener(ptr);
    }
}
class FfiConverterTypeInitCallback: FfiConverter<InitCallback, ulong> {
    public static FfiConverterTypeInitCallback INSTANCE = new FfiConverterTypeInitCallback();

    public ConcurrentHandleMap<InitCallback> handleMap = new ConcurrentHandleMap<InitCallback>();

    public override ulong Lower(InitCallback value) {
        return handleMap.Insert(value);
    }

    public override InitCallback Lift(ulong value) {
        return handleMap.Get(value);
    }

    public override InitCallback Read(BigEndianStream stream) {
        return Lift(stream.ReadULong());
    }

    public override int AllocationSize(InitCallback value) {
        return 8;
    }

    public override void Write(InitCallback value, BigEndianStream stream) {
        stream.WriteULong(Lower(value));
    }
}

// The library calls the managed InitCallback through this vtable; an exception in the callback goes
// back to it as a panic carrying the message.
static class UniffiCallbackInterfaceInitCallback {
    static void PostInit(ulong uniffiHandle, RustBuffer initResult, int errCode, RustBuffer errMsg, IntPtr uniffiOutReturn, ref UniffiRustCallStatus _uniffi_out_err) {
        try {
            FfiConverterTypeInitCallback.INSTANCE.handleMap.Get(uniffiHandle).PostInit(FfiConverterTypeInitResult.INSTANCE.Lift(initResult), FfiConverterInt32.INSTANCE.Lift(errCode), FfiConverterString.INSTANCE.Lift(errMsg));
        } catch (Exception e) {
            _uniffi_out_err.code = 2;
            _uniffi_out_err.error_buf = FfiConverterString.INSTANCE.Lower(e.ToString());
        }
    }

    static void UniffiFree(ulong handle) {
        FfiConverterTypeInitCallback.INSTANCE.handleMap.Remove(handle);
    }

    // Kept for the life of the process: the library holds their pointers.
    static _UniFFILib.UniffiCallbackInterfaceInitCallbackMethod0 _m0 = PostInit;
    static _UniFFILib.UniffiCallbackInterfaceFree _free = UniffiFree;

    public static void Register() {
        var vtable = new _UniFFILib.UniffiVTableCallbackInterfaceInitCallback {
            postInit = Marshal.GetFunctionPointerForDelegate(_m0),
            uniffiFree = Marshal.GetFunctionPointerForDelegate(_free),
        };
        var ptr = Marshal.AllocHGlobal(Marshal.SizeOf(vtable));
        Marshal.StructureToPtr(vtable, ptr, false);
        _UniFFILib.uniffi_moosedebuggerapp_fn_init_callback_vtable_initcallback(ptr);
    }
}
