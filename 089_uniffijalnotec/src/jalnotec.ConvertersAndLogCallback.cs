using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace uniffi.jalnotec;

class FfiConverterTypeLogLevel: FfiConverterRustBuffer<LogLevel> {
    public static FfiConverterTypeLogLevel INSTANCE = new FfiConverterTypeLogLevel();

    public override LogLevel Read(BigEndianStream stream) {
        var value = stream.ReadInt() - 1;
        if (Enum.IsDefined(typeof(LogLevel), value)) {
            return (LogLevel)value;
        } else {
            throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeLogLevel.Read()", value));
        }
    }

    public override int AllocationSize(LogLevel value) {
        return 4;
    }

    public override void Write(LogLevel value, BigEndianStream stream) {
        stream.WriteInt((int)value + 1);
    }
}

class FfiConverterTypeSupportedCiphers: FfiConverterRustBuffer<SupportedCiphers> {
    public static FfiConverterTypeSupportedCiphers INSTANCE = new FfiConverterTypeSupportedCiphers();

    public override SupportedCiphers Read(BigEndianStream stream) {
        var value = stream.ReadInt() - 1;
        if (Enum.IsDefined(typeof(SupportedCiphers), value)) {
            return (SupportedCiphers)value;
        } else {
            throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeSupportedCiphers.Read()", value));
        }
    }

    public override int AllocationSize(SupportedCiphers value) {
        return 4;
    }

    public override void Write(SupportedCiphers value, BigEndianStream stream) {
        stream.WriteInt((int)value + 1);
    }
}

class FfiConverterTypeEchStatus: FfiConverterRustBuffer<EchStatus> {
    public static FfiConverterTypeEchStatus INSTANCE = new FfiConverterTypeEchStatus();

    public override EchStatus Read(BigEndianStream stream) {
        var value = stream.ReadInt() - 1;
        if (Enum.IsDefined(typeof(EchStatus), value)) {
            return (EchStatus)value;
        } else {
            throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeEchStatus.Read()", value));
        }
    }

    public override int AllocationSize(EchStatus value) {
        return 4;
    }

    public override void Write(EchStatus value, BigEndianStream stream) {
        stream.WriteInt((int)value + 1);
    }
}

class FfiConverterTypeResolutionSource: FfiConverterRustBuffer<ResolutionSource> {
    public static FfiConverterTypeResolutionSource INSTANCE = new FfiConverterTypeResolutionSource();

    public override ResolutionSource Read(BigEndianStream stream) {
        var value = stream.ReadInt() - 1;
        if (Enum.IsDefined(typeof(ResolutionSource), value)) {
            return (ResolutionSource)value;
        } else {
            throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeResolutionSource.Read()", value));
        }
    }

    public override int AllocationSize(ResolutionSource value) {
        return 4;
    }

    public override void Write(ResolutionSource value, BigEndianStream stream) {
        stream.WriteInt((int)value + 1);
    }
}

class FfiConverterOptionalUInt64: FfiConverterRustBuffer<ulong?> {
    public static FfiConverterOptionalUInt64 INSTANCE = new FfiConverterOptionalUInt64();

    public override ulong? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        return FfiConverterUInt64.INSTANCE.Read(stream);
    }

    public override int AllocationSize(ulong? value) {
        if (value == null) {
            return 1;
        } else {
            return 1 + FfiConverterUInt64.INSTANCE.AllocationSize((ulong)value);
        }
    }

    public override void Write(ulong? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterUInt64.INSTANCE.Write((ulong)value, stream);
        }
    }
}

class FfiConverterOptionalTypeEchConfig: FfiConverterRustBuffer<EchConfig?> {
    public static FfiConverterOptionalTypeEchConfig INSTANCE = new FfiConverterOptionalTypeEchConfig();

    public override EchConfig? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        return FfiConverterTypeEchConfig.INSTANCE.Read(stream);
    }

    public override int AllocationSize(EchConfig? value) {
        if (value == null) {
            return 1;
        } else {
            return 1 + FfiConverterTypeEchConfig.INSTANCE.AllocationSize((EchConfig)value);
        }
    }

    public override void Write(EchConfig? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterTypeEchConfig.INSTANCE.Write((EchConfig)value, stream);
        }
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

class FfiConverterOptionalTypeDnsCacheSettings: FfiConverterRustBuffer<DnsCacheSettings?> {
    public static FfiConverterOptionalTypeDnsCacheSettings INSTANCE = new FfiConverterOptionalTypeDnsCacheSettings();

    public override DnsCacheSettings? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        return FfiConverterTypeDnsCacheSettings.INSTANCE.Read(stream);
    }

    public override int AllocationSize(DnsCacheSettings? value) {
        if (value == null) {
            return 1;
        } else {
            return 1 + FfiConverterTypeDnsCacheSettings.INSTANCE.AllocationSize((DnsCacheSettings)value);
        }
    }

    public override void Write(DnsCacheSettings? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterTypeDnsCacheSettings.INSTANCE.Write((DnsCacheSettings)value, stream);
        }
    }
}

class FfiConverterOptionalTypeSettings: FfiConverterRustBuffer<Settings?> {
    public static FfiConverterOptionalTypeSettings INSTANCE = new FfiConverterOptionalTypeSettings();

    public override Settings? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        return FfiConverterTypeSettings.INSTANCE.Read(stream);
    }

    public override int AllocationSize(Settings? value) {
        if (value == null) {
            return 1;
        } else {
            return 1 + FfiConverterTypeSettings.INSTANCE.AllocationSize((Settings)value);
        }
    }

    public override void Write(Settings? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterTypeSettings.INSTANCE.Write((Settings)value, stream);
        }
    }
}

class FfiConverterTypeLogCallback: FfiConverter<LogCallback, ulong> {
    public static FfiConverterTypeLogCallback INSTANCE = new FfiConverterTypeLogCallback();

    public ConcurrentHandleMap<LogCallback> handleMap = new ConcurrentHandleMap<LogCallback>();

    public override ulong Lower(LogCallback value) {
        return handleMap.Insert(value);
    }

    public override LogCallback Lift(ulong value) {
        return handleMap.Get(value);
    }

    public override LogCallback Read(BigEndianStream stream) {
        return Lift(stream.ReadULong());
    }

    public override int AllocationSize(LogCallback value) {
        return 8;
    }

    public override void Write(LogCallback value, BigEndianStream stream) {
        stream.WriteULong(Lower(value));
    }
}

// The library calls the managed LogCallback through this vtable; a failure in the callback goes
// back to it as a panic carrying the message.
static class UniffiCallbackInterfaceLogCallback {
    static void Log(ulong handle, RustBuffer logLevel, RustBuffer message, IntPtr uniffiOutReturn, ref UniffiRustCallStatus _uniffi_out_err) {
        try {
            FfiConverterTypeLogCallback.INSTANCE.handleMap.Get(handle).Log(FfiConverterTypeLogLevel.INSTANCE.Lift(logLevel), FfiConverterString.INSTANCE.Lift(message));
        } catch (Exception e) {
            _uniffi_out_err.code = 2;
            _uniffi_out_err.error_buf = FfiConverterString.INSTANCE.Lower(e.ToString());
        }
    }

    static void UniffiFree(ulong handle) {
        FfiConverterTypeLogCallback.INSTANCE.handleMap.Remove(handle);
    }

    // Kept for the life of the process: the library holds their pointers.
    static _UniFFILib.UniffiCallbackInterfaceLogCallbackMethod0 _m0 = Log;
    static _UniFFILib.UniffiCallbackInterfaceFree _free = UniffiFree;

    public static void Register() {
        var vtable = new _UniFFILib.UniffiVTableCallbackInterfaceLogCallback {
            log = Marshal.GetFunctionPointerForDelegate(_m0),
            uniffiFree = Marshal.GetFunctionPointerForDelegate(_free),
        };
        var ptr = Marshal.AllocHGlobal(Marshal.SizeOf(vtable));
        Marshal.StructureToPtr(vtable, ptr, false);
        _UniFFILib.uniffi_jalnotec_fn_init_callback_vtable_logcallback(ptr);
    }
}
