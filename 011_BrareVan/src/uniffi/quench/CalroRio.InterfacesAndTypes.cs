using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace uniffi.quench;

internal interface IVnic {
    uint Connect(String config, Credentials? credentials);
    void Disconnect();
    VnicInfo Info();
}

internal interface IVnicOptions {
    void AllowSystemTlsRoots();
    void EnableFirewall();
    void SetConnectionTimeout(ulong seconds);
    void SetFwmark(uint fwmark);
    void SetProtectCallback(SocketProtectCallback callback);
    void UsePlatformVerifier();
}

internal interface LogCallback {
    void Log(LogLevel level, String message);
}

internal interface SocketProtectCallback {
    bool Protect(int socket);
}

/// <summary>
/// Tunnel state callbacks of a connection, by its id.
/// </summary>
internal interface StateObserver {
    void Connecting(uint connectionId);
    void Connected(uint connectionId);
    void Disconnected(uint connectionId, DisconnectReason reason);
}

internal enum LogLevel {
    Error,
    Warn,
    Info,
    Debug,
    Trace
}

internal enum DisconnectReason {
    Requested,
    ConnectionLost,
    ConnectingTimeout,
    Unauthorized,
    TlsFailure
}

internal record Credentials (
    String user,
    String pass
);

/// <summary>
/// The virtual adapter the tunnel runs on, by LUID and interface index.
/// </summary>
internal record VnicInfo (
    ulong luid,
    uint ifindex
);

internal class FfiConverterCallbackInterface<CallbackInterface> : FfiConverter<CallbackInterface, ulong> where CallbackInterface : notnull {
    ConcurrentHandleMap<CallbackInterface> handleMap = new ConcurrentHandleMap<CallbackInterface>();

    public void Drop(ulong handle) {
        handleMap.Remove(handle);
    }

    public override CallbackInterface Lift(ulong handle) {
        return handleMap.Get(handle);
    }

    public override CallbackInterface Read(BigEndianStream stream) {
        return Lift(stream.ReadULong());
    }

    public override ulong Lower(CallbackInterface value) {
        return handleMap.Insert(value);
    }

    public override int AllocationSize(CallbackInterface value) {
        return 8;
    }

    public override void Write(CallbackInterface value, BigEndianStream stream) {
        stream.WriteULong(Lower(value));
    }
}

internal class FfiConverterTypeLogCallback : FfiConverterCallbackInterface<LogCallback> {
    public static FfiConverterTypeLogCallback INSTANCE = new FfiConverterTypeLogCallback();
}

internal class FfiConverterTypeSocketProtectCallback : FfiConverterCallbackInterface<SocketProtectCallback> {
    public static FfiConverterTypeSocketProtectCallback INSTANCE = new FfiConverterTypeSocketProtectCallback();
}

internal class FfiConverterTypeStateObserver : FfiConverterCallbackInterface<StateObserver> {
    public static FfiConverterTypeStateObserver INSTANCE = new FfiConverterTypeStateObserver();
}

internal class FfiConverterTypeLogLevel: FfiConverterRustBuffer<LogLevel> {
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

internal class FfiConverterTypeDisconnectReason: FfiConverterRustBuffer<DisconnectReason> {
    public static FfiConverterTypeDisconnectReason INSTANCE = new FfiConverterTypeDisconnectReason();

    public override DisconnectReason Read(BigEndianStream stream) {
        var value = stream.ReadInt() - 1;
        if (Enum.IsDefined(typeof(DisconnectReason), value)) {
            return (DisconnectReason)value;
        } else {
            throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeDisconnectReason.Read()", value));
        }
    }

    public override int AllocationSize(DisconnectReason value) {
        return 4;
    }

    public override void Write(DisconnectReason value, BigEndianStream stream) {
        stream.WriteInt((int)value + 1);
    }
}

internal class FfiConverterOptionalTypeCredentials: FfiConverterRustBuffer<Credentials?> {
    public static FfiConverterOptionalTypeCredentials INSTANCE = new FfiConverterOptionalTypeCredentials();

    public override Credentials? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        return FfiConverterTypeCredentials.INSTANCE.Read(stream);
    }

    public override int AllocationSize(Credentials? value) {
        if (value == null) {
            return 1;
        } else {
            return 1 + FfiConverterTypeCredentials.INSTANCE.AllocationSize((Credentials)value);
        }
    }

    public override void Write(Credentials? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterTypeCredentials.INSTANCE.Write((Credentials)value, stream);
        }
    }
}

internal class FfiConverterOptionalTypeVnicOptions: FfiConverterRustBuffer<VnicOptions?> {
    public static FfiConverterOptionalTypeVnicOptions INSTANCE = new FfiConverterOptionalTypeVnicOptions();

    public override VnicOptions? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        return FfiConverterTypeVnicOptions.INSTANCE.Read(stream);
    }

    public override int AllocationSize(VnicOptions? value) {
        if (value == null) {
            return 1;
        } else {
            return 1 + FfiConverterTypeVnicOptions.INSTANCE.AllocationSize((VnicOptions)value);
        }
    }

    public override void Write(VnicOptions? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterTypeVnicOptions.INSTANCE.Write((VnicOptions)value, stream);
        }
    }
}

internal class FfiConverterTypeConnectErr : FfiConverterRustBuffer<ConnectErr>, CallStatusErrorHandler<ConnectErr> {
    public static FfiConverterTypeConnectErr INSTANCE = new FfiConverterTypeConnectErr();

    public override ConnectErr Read(BigEndianStream stream) {
        var value = stream.ReadInt();
        switch (value) {
            case 1: return new ConnectErr.ConfigParseException(FfiConverterString.INSTANCE.Read(stream));
            case 2: return new ConnectErr.ConfigDecryptException(FfiConverterString.INSTANCE.Read(stream));
            case 3: return new ConnectErr.InvalidServerUri(FfiConverterString.INSTANCE.Read(stream));
            case 4: return new ConnectErr.UnsupportedScheme(FfiConverterString.INSTANCE.Read(stream));
            case 5: return new ConnectErr.InvalidTlsDomainName(FfiConverterString.INSTANCE.Read(stream));
            default:
                throw new InternalException(String.Format("invalid error value '{0}' in FfiConverterTypeConnectErr.Read()", value));
        }
    }

    public override int AllocationSize(ConnectErr value) {
        return 4;
    }

    public override void Write(ConnectErr value, BigEndianStream stream) {
        switch (value) {
            case ConnectErr.ConfigParseException:
                stream.WriteInt(1);
                break;
            case ConnectErr.ConfigDecryptException:
                stream.WriteInt(2);
                break;
            case ConnectErr.InvalidServerUri:
                stream.WriteInt(3);
                break;
            case ConnectErr.UnsupportedScheme:
                stream.WriteInt(4);
                break;
            case ConnectErr.InvalidTlsDomainName:
                stream.WriteInt(5);
                break;
            default:
                throw new InternalException(String.Format("invalid error value '{0}' in FfiConverterTypeConnectErr.Write()", value));
        }
    }
}

