using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using UniffiScaffolding;

namespace moose.worker;

/// <summary>
/// The HTTP transport the native worker sends its event batches through.
/// </summary>
public interface UniFfiHttpClient {
    SendError? Post(string path, Dictionary<string, string> header, byte[] body);
    int Configure(string origin, ulong timeoutS);
    void Close();
}

class FfiConverterOptionalTypeSendError: FfiConverterRustBuffer<SendError?> {
    public static FfiConverterOptionalTypeSendError INSTANCE = new FfiConverterOptionalTypeSendError();

    public override SendError? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        return FfiConverterTypeSendError.INSTANCE.Read(stream);
    }

    public override int AllocationSize(SendError? value) {
        if (value == null) {
            return 1;
        } else {
            return 1 + FfiConverterTypeSendError.INSTANCE.AllocationSize((SendError)value);
        }
    }

    public override void Write(SendError? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterTypeSendError.INSTANCE.Write((SendError)value, stream);
        }
    }
}

class FfiConverterTypeUniFfiHttpClient: FfiConverter<UniFfiHttpClient, ulong> {
    public static FfiConverterTypeUniFfiHttpClient INSTANCE = new FfiConverterTypeUniFfiHttpClient();

    public ConcurrentHandleMap<UniFfiHttpClient> handleMap = new ConcurrentHandleMap<UniFfiHttpClient>();

    public override ulong Lower(UniFfiHttpClient value) {
        return handleMap.Insert(value);
    }

    public override UniFfiHttpClient Lift(ulong value) {
        return handleMap.Get(value);
    }

    public override UniFfiHttpClient Read(BigEndianStream stream) {
        return Lift(stream.ReadULong());
    }

    public override int AllocationSize(UniFfiHttpClient value) {
        return 8;
    }

    public override void Write(UniFfiHttpClient value, BigEndianStream stream) {
        stream.WriteULong(Lower(value));
    }
}

// The library calls the managed UniFfiHttpClient through this vtable; a ClientException goes back
// to it as the declared error, any other exception as a panic carrying the message.
static class UniffiCallbackInterfaceUniFfiHttpClient {
    static void Post(ulong uniffiHandle, RustBuffer path, RustBuffer header, RustBuffer body, IntPtr uniffiOutReturn, ref UniffiRustCallStatus _uniffi_out_err) {
        try {
            var result = FfiConverterTypeUniFfiHttpClient.INSTANCE.handleMap.Get(uniffiHandle).Post(FfiConverterString.INSTANCE.Lift(path), FfiConverterDictionaryStringString.INSTANCE.Lift(header), FfiConverterByteArray.INSTANCE.Lift(body));
            Marshal.StructureToPtr(FfiConverterOptionalTypeSendError.INSTANCE.Lower(result), uniffiOutReturn, false);
        } catch (ClientException e) {
            _uniffi_out_err.code = 1;
            _uniffi_out_err.error_buf = FfiConverterTypeClientError.INSTANCE.Lower(e);
        } catch (Exception e) {
            _uniffi_out_err.code = 2;
            _uniffi_out_err.error_buf = FfiConverterString.INSTANCE.Lower(e.ToString());
        }
    }

    static void Configure(ulong uniffiHandle, RustBuffer origin, UInt64 timeoutS, IntPtr uniffiOutReturn, ref UniffiRustCallStatus _uniffi_out_err) {
        try {
            var result = FfiConverterTypeUniFfiHttpClient.INSTANCE.handleMap.Get(uniffiHandle).Configure(FfiConverterString.INSTANCE.Lift(origin), timeoutS);
            Marshal.WriteInt32(uniffiOutReturn, result);
        } catch (ClientException e) {
            _uniffi_out_err.code = 1;
            _uniffi_out_err.error_buf = FfiConverterTypeClientError.INSTANCE.Lower(e);
        } catch (Exception e) {
            _uniffi_out_err.code = 2;
            _uniffi_out_err.error_buf = FfiConverterString.INSTANCE.Lower(e.ToString());
        }
    }

    static void Close(ulong uniffiHandle, IntPtr uniffiOutReturn, ref UniffiRustCallStatus _uniffi_out_err) {
        try {
            FfiConverterTypeUniFfiHttpClient.INSTANCE.handleMap.Get(uniffiHandle).Close();
        } catch (Exception e) {
            _uniffi_out_err.code = 2;
            _uniffi_out_err.error_buf = FfiConverterString.INSTANCE.Lower(e.ToString());
        }
    }

    static void UniffiFree(ulong handle) {
        FfiConverterTypeUniFfiHttpClient.INSTANCE.handleMap.Remove(handle);
    }

    // Kept for the life of the process: the library holds their pointers.
    static _UniFFILib.UniffiCallbackInterfaceUniFfiHttpClientMethod0 _m0 = Post;
    static _UniFFILib.UniffiCallbackInterfaceUniFfiHttpClientMethod1 _m1 = Configure;
    static _UniFFILib.UniffiCallbackInterfaceUniFfiHttpClientMethod2 _m2 = Close;
    static _UniFFILib.UniffiCallbackInterfaceFree _free = UniffiFree;

    public static void Register() {
        var vtable = new _UniFFILib.UniffiVTableCallbackInterfaceUniFfiHttpClient {
            post = Marshal.GetFunctionPointerForDelegate(_m0),
            configure = Marshal.GetFunctionPointerForDelegate(_m1),
            close = Marshal.GetFunctionPointerForDelegate(_m2),
            uniffiFree = Marshal.GetFunctionPointerForDelegate(_free),
        };
        var ptr = Marshal.AllocHGlobal(Marshal.SizeOf(vtable));
        Marshal.StructureToPtr(vtable, ptr, false);
        _UniFFILib.uniffi_mooseworker_fn_init_callback_vtable_uniffihttpclient(ptr);
    }
}
// The library calls the managed SendErrorListener through this vtable; an exception in the callback goes
// back to it as a panic carrying the message.
static class UniffiCallbackInterfaceSendErrorListener {
    static void SendFailed(ulong uniffiHandle, RustBuffer cause, Int32 errorCode, RustBuffer message, IntPtr uniffiOutReturn, ref UniffiRustCallStatus _uniffi_out_err) {
        try {
            FfiConverterTypeSendErrorListener.INSTANCE.handleMap.Get(uniffiHandle).SendFailed(FfiConverterTypeSendErrorCause.INSTANCE.Lift(cause), FfiConverterInt32.INSTANCE.Lift(errorCode), FfiConverterString.INSTANCE.Lift(message));
        } catch (Exception e) {
            _uniffi_out_err.code = 2;
            _uniffi_out_err.error_buf = FfiConverterString.INSTANCE.Lower(e.ToString());
        }
    }

    static void UniffiFree(ulong handle) {
        FfiConverterTypeSendErrorListener.INSTANCE.handleMap.Remove(handle);
    }

    // Kept for the life of the process: the library holds their pointers.
    static _UniFFILib.UniffiCallbackInterfaceSendErrorListenerMethod0 _m0 = SendFailed;
    static _UniFFILib.UniffiCallbackInterfaceFree _free = UniffiFree;

    public static void Register() {
        var vtable = new _UniFFILib.UniffiVTableCallbackInterfaceSendErrorListener {
            sendFailed = Marshal.GetFunctionPointerForDelegate(_m0),
            uniffiFree = Marshal.GetFunctionPointerForDelegate(_free),
        };
        var ptr = Marshal.AllocHGlobal(Marshal.SizeOf(vtable));
        Marshal.StructureToPtr(vtable, ptr, false);
        _UniFFILib.uniffi_mooseworker_fn_init_callback_vtable_senderrorlistener(ptr);
    }
}
// The library calls the managed SentEventListener through this vtable; an exception in the callback goes
// back to it as a panic carrying the message.
static class UniffiCallbackInterfaceSentEventListener {
    static void EventDiscarded(ulong uniffiHandle, RustBuffer body, IntPtr uniffiOutReturn, ref UniffiRustCallStatus _uniffi_out_err) {
        try {
            FfiConverterTypeSentEventListener.INSTANCE.handleMap.Get(uniffiHandle).EventDiscarded(FfiConverterString.INSTANCE.Lift(body));
        } catch (Exception e) {
            _uniffi_out_err.code = 2;
            _uniffi_out_err.error_buf = FfiConverterString.INSTANCE.Lower(e.ToString());
        }
    }

    static void EventSent(ulong uniffiHandle, RustBuffer body, IntPtr uniffiOutReturn, ref UniffiRustCallStatus _uniffi_out_err) {
        try {
            FfiConverterTypeSentEventListener.INSTANCE.handleMap.Get(uniffiHandle).EventSent(FfiConverterString.INSTANCE.Lift(body));
        } catch (Exception e) {
            _uniffi_out_err.code = 2;
            _uniffi_out_err.error_buf = FfiConverterString.INSTANCE.Lower(e.ToString());
        }
    }

    static void UniffiFree(ulong handle) {
        FfiConverterTypeSentEventListener.INSTANCE.handleMap.Remove(handle);
    }

    // Kept for the life of the process: the library holds their pointers.
    static _UniFFILib.UniffiCallbackInterfaceSentEventListenerMethod0 _m0 = EventDiscarded;
    static _UniFFILib.UniffiCallbackInterfaceSentEventListenerMethod1 _m1 = EventSent;
    static _UniFFILib.UniffiCallbackInterfaceFree _free = UniffiFree;

    public static void Register() {
        var vtable = new _UniFFILib.UniffiVTableCallbackInterfaceSentEventListener {
            eventDiscarded = Marshal.GetFunctionPointerForDelegate(_m0),
            eventSent = Marshal.GetFunctionPointerForDelegate(_m1),
            uniffiFree = Marshal.GetFunctionPointerForDelegate(_free),
        };
        var ptr = Marshal.AllocHGlobal(Marshal.SizeOf(vtable));
        Marshal.StructureToPtr(vtable, ptr, false);
        _UniFFILib.uniffi_mooseworker_fn_init_callback_vtable_senteventlistener(ptr);
    }
}

class FfiConverterDictionaryStringString: FfiConverterRustBuffer<Dictionary<string, string>> {
    public static FfiConverterDictionaryStringString INSTANCE = new FfiConverterDictionaryStringString();

    public override Dictionary<string, string> Read(BigEndianStream stream) {
        var result = new Dictionary<string, string>();
        var len = stream.ReadInt();
        for (int i = 0; i < len; i++) {
            var key = FfiConverterString.INSTANCE.Read(stream);
            var value = FfiConverterString.INSTANCE.Read(stream);
            result[key] = value;
        }
        return result;
    }

    public override int AllocationSize(Dictionary<string, string> value) {
        var sizeForLength = 4;

        // details/1-empty-list-as-default-method-parameter.md
        if (value == null) {
            return sizeForLength;
        }

        var sizeForItems = value.Select(item => {
            return FfiConverterString.INSTANCE.AllocationSize(item.Key) +
                FfiConverterString.INSTANCE.AllocationSize(item.Value);
        }).Sum();
        return sizeForLength + sizeForItems;
    }

    public override void Write(Dictionary<string, string> value, BigEndianStream stream) {
        // details/1-empty-list-as-default-method-parameter.md
        if (value == null) {
            stream.WriteInt(0);
            return;
        }

        stream.WriteInt(value.Count);
        foreach (var item in value) {
            FfiConverterString.INSTANCE.Write(item.Key, stream);
            FfiConverterString.INSTANCE.Write(item.Value, stream);
        }
    }
}
