using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace uniffi.telio;

internal class FfiConverterOptionalUInt32: FfiConverterRustBuffer<uint?> {
    public static FfiConverterOptionalUInt32 INSTANCE = new FfiConverterOptionalUInt32();

    public override uint? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        return FfiConverterUInt32.INSTANCE.Read(stream);
    }

    public override int AllocationSize(uint? value) {
        if (value == null) {
            return 1;
        } else {
            return 1 + FfiConverterUInt32.INSTANCE.AllocationSize((uint)value);
        }
    }

    public override void Write(uint? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterUInt32.INSTANCE.Write((uint)value, stream);
        }
    }
}

internal class FfiConverterOptionalUInt64: FfiConverterRustBuffer<ulong?> {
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

internal class FfiConverterOptionalString: FfiConverterRustBuffer<string?> {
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

internal class FfiConverterOptionalBoolean: FfiConverterRustBuffer<bool?> {
    public static FfiConverterOptionalBoolean INSTANCE = new FfiConverterOptionalBoolean();

    public override bool? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        return FfiConverterBoolean.INSTANCE.Read(stream);
    }

    public override int AllocationSize(bool? value) {
        if (value == null) {
            return 1;
        } else {
            return 1 + FfiConverterBoolean.INSTANCE.AllocationSize((bool)value);
        }
    }

    public override void Write(bool? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterBoolean.INSTANCE.Write((bool)value, stream);
        }
    }
}

internal class FfiConverterOptionalUInt16: FfiConverterRustBuffer<ushort?> {
    public static FfiConverterOptionalUInt16 INSTANCE = new FfiConverterOptionalUInt16();

    public override ushort? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        return FfiConverterUInt16.INSTANCE.Read(stream);
    }

    public override int AllocationSize(ushort? value) {
        if (value == null) {
            return 1;
        } else {
            return 1 + FfiConverterUInt16.INSTANCE.AllocationSize((ushort)value);
        }
    }

    public override void Write(ushort? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterUInt16.INSTANCE.Write((ushort)value, stream);
        }
    }
}

internal class FfiConverterOptionalByteArray: FfiConverterRustBuffer<byte[]?> {
    public static FfiConverterOptionalByteArray INSTANCE = new FfiConverterOptionalByteArray();

    public override byte[]? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        return FfiConverterByteArray.INSTANCE.Read(stream);
    }

    public override int AllocationSize(byte[]? value) {
        if (value == null) {
            return 1;
        } else {
            return 1 + FfiConverterByteArray.INSTANCE.AllocationSize((byte[])value);
        }
    }

    public override void Write(byte[]? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterByteArray.INSTANCE.Write((byte[])value, stream);
        }
    }
}

internal class FfiConverterSequenceTypeIpAddr: FfiConverterRustBuffer<List<string>> {
    public static FfiConverterSequenceTypeIpAddr INSTANCE = new FfiConverterSequenceTypeIpAddr();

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

internal class FfiConverterSequenceTypeIpNet: FfiConverterRustBuffer<List<string>> {
    public static FfiConverterSequenceTypeIpNet INSTANCE = new FfiConverterSequenceTypeIpNet();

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

internal class FfiConverterSequenceTypeRttType: FfiConverterRustBuffer<List<RttType>> {
    public static FfiConverterSequenceTypeRttType INSTANCE = new FfiConverterSequenceTypeRttType();

    public override List<RttType> Read(BigEndianStream stream) {
        var length = stream.ReadInt();
        var result = new List<RttType>(length);
        for (int i = 0; i < length; i++) {
            result.Add(FfiConverterTypeRttType.INSTANCE.Read(stream));
        }
        return result;
    }

    public override int AllocationSize(List<RttType> value) {
        var sizeForLength = 4;

        // details/1-empty-list-as-default-method-parameter.md
        if (value == null) {
            return sizeForLength;
        }

        var sizeForItems = value.Select(item => FfiConverterTypeRttType.INSTANCE.AllocationSize(item)).Sum();
        return sizeForLength + sizeForItems;
    }

    public override void Write(List<RttType> value, BigEndianStream stream) {
        // details/1-empty-list-as-default-method-parameter.md
        if (value == null) {
            stream.WriteInt(0);
            return;
        }

        stream.WriteInt(value.Count);
        value.ForEach(item => FfiConverterTypeRttType.INSTANCE.Write(item, stream));
    }
}

internal class FfiConverterSequenceTypePathType: FfiConverterRustBuffer<List<PathType>> {
    public static FfiConverterSequenceTypePathType INSTANCE = new FfiConverterSequenceTypePathType();

    public override List<PathType> Read(BigEndianStream stream) {
        var length = stream.ReadInt();
        var result = new List<PathType>(length);
        for (int i = 0; i < length; i++) {
            result.Add(FfiConverterTypePathType.INSTANCE.Read(stream));
        }
        return result;
    }

    public override int AllocationSize(List<PathType> value) {
        var sizeForLength = 4;

        // details/1-empty-list-as-default-method-parameter.md
        if (value == null) {
            return sizeForLength;
        }

        var sizeForItems = value.Select(item => FfiConverterTypePathType.INSTANCE.AllocationSize(item)).Sum();
        return sizeForLength + sizeForItems;
    }

    public override void Write(List<PathType> value, BigEndianStream stream) {
        // details/1-empty-list-as-default-method-parameter.md
        if (value == null) {
            stream.WriteInt(0);
            return;
        }

        stream.WriteInt(value.Count);
        value.ForEach(item => FfiConverterTypePathType.INSTANCE.Write(item, stream));
    }
}

internal class FfiConverterOptionalTypeFeaturePaths: FfiConverterRustBuffer<FeaturePaths?> {
    public static FfiConverterOptionalTypeFeaturePaths INSTANCE = new FfiConverterOptionalTypeFeaturePaths();

    public override FeaturePaths? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        return FfiConverterTypeFeaturePaths.INSTANCE.Read(stream);
    }

    public override int AllocationSize(FeaturePaths? value) {
        if (value == null) {
            return 1;
        } else {
            return 1 + FfiConverterTypeFeaturePaths.INSTANCE.AllocationSize((FeaturePaths)value);
        }
    }

    public override void Write(FeaturePaths? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterTypeFeaturePaths.INSTANCE.Write((FeaturePaths)value, stream);
        }
    }
}

internal class FfiConverterOptionalTypeFeatureNurse: FfiConverterRustBuffer<FeatureNurse?> {
    public static FfiConverterOptionalTypeFeatureNurse INSTANCE = new FfiConverterOptionalTypeFeatureNurse();

    public override FeatureNurse? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        return FfiConverterTypeFeatureNurse.INSTANCE.Read(stream);
    }

    public override int AllocationSize(FeatureNurse? value) {
        if (value == null) {
            return 1;
        } else {
            return 1 + FfiConverterTypeFeatureNurse.INSTANCE.AllocationSize((FeatureNurse)value);
        }
    }

    public override void Write(FeatureNurse? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterTypeFeatureNurse.INSTANCE.Write((FeatureNurse)value, stream);
        }
    }
}

internal class FfiConverterOptionalTypeFeatureLinkDetection: FfiConverterRustBuffer<FeatureLinkDetection?> {
    public static FfiConverterOptionalTypeFeatureLinkDetection INSTANCE = new FfiConverterOptionalTypeFeatureLinkDetection();

    public override FeatureLinkDetection? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        return FfiConverterTypeFeatureLinkDetection.INSTANCE.Read(stream);
    }

    public override int AllocationSize(FeatureLinkDetection? value) {
        if (value == null) {
            return 1;
        } else {
            return 1 + FfiConverterTypeFeatureLinkDetection.INSTANCE.AllocationSize((FeatureLinkDetection)value);
        }
    }

    public override void Write(FeatureLinkDetection? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterTypeFeatureLinkDetection.INSTANCE.Write((FeatureLinkDetection)value, stream);
        }
    }
}

internal class FfiConverterOptionalTypeFeatureLana: FfiConverterRustBuffer<FeatureLana?> {
    public static FfiConverterOptionalTypeFeatureLana INSTANCE = new FfiConverterOptionalTypeFeatureLana();

    public override FeatureLana? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        return FfiConverterTypeFeatureLana.INSTANCE.Read(stream);
    }

    public override int AllocationSize(FeatureLana? value) {
        if (value == null) {
            return 1;
        } else {
            return 1 + FfiConverterTypeFeatureLana.INSTANCE.AllocationSize((FeatureLana)value);
        }
    }

    public override void Write(FeatureLana? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterTypeFeatureLana.INSTANCE.Write((FeatureLana)value, stream);
        }
    }
}

internal class FfiConverterOptionalTypeFeatureFirewall: FfiConverterRustBuffer<FeatureFirewall?> {
    public static FfiConverterOptionalTypeFeatureFirewall INSTANCE = new FfiConverterOptionalTypeFeatureFirewall();

    public override FeatureFirewall? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        return FfiConverterTypeFeatureFirewall.INSTANCE.Read(stream);
    }

    public override int AllocationSize(FeatureFirewall? value) {
        if (value == null) {
            return 1;
        } else {
            return 1 + FfiConverterTypeFeatureFirewall.INSTANCE.AllocationSize((FeatureFirewall)value);
        }
    }

    public override void Write(FeatureFirewall? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterTypeFeatureFirewall.INSTANCE.Write((FeatureFirewall)value, stream);
        }
    }
}

internal class FfiConverterOptionalTypeFeatureExitDns: FfiConverterRustBuffer<FeatureExitDns?> {
    public static FfiConverterOptionalTypeFeatureExitDns INSTANCE = new FfiConverterOptionalTypeFeatureExitDns();

    public override FeatureExitDns? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        return FfiConverterTypeFeatureExitDns.INSTANCE.Read(stream);
    }

    public override int AllocationSize(FeatureExitDns? value) {
        if (value == null) {
            return 1;
        } else {
            return 1 + FfiConverterTypeFeatureExitDns.INSTANCE.AllocationSize((FeatureExitDns)value);
        }
    }

    public override void Write(FeatureExitDns? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterTypeFeatureExitDns.INSTANCE.Write((FeatureExitDns)value, stream);
        }
    }
}

internal class FfiConverterOptionalTypeFeatureErrorNotificationService: FfiConverterRustBuffer<FeatureErrorNotificationService?> {
    public static FfiConverterOptionalTypeFeatureErrorNotificationService INSTANCE = new FfiConverterOptionalTypeFeatureErrorNotificationService();

    public override FeatureErrorNotificationService? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        return FfiConverterTypeFeatureErrorNotificationService.INSTANCE.Read(stream);
    }

    public override int AllocationSize(FeatureErrorNotificationService? value) {
        if (value == null) {
            return 1;
        } else {
            return 1 + FfiConverterTypeFeatureErrorNotificationService.INSTANCE.AllocationSize((FeatureErrorNotificationService)value);
        }
    }

    public override void Write(FeatureErrorNotificationService? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterTypeFeatureErrorNotificationService.INSTANCE.Write((FeatureErrorNotificationService)value, stream);
        }
    }
}

internal class FfiConverterOptionalTypeFeatureEndpointProvidersOptimization: FfiConverterRustBuffer<FeatureEndpointProvidersOptimization?> {
    public static FfiConverterOptionalTypeFeatureEndpointProvidersOptimization INSTANCE = new FfiConverterOptionalTypeFeatureEndpointProvidersOptimization();

    public override FeatureEndpointProvidersOptimization? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        return FfiConverterTypeFeatureEndpointProvidersOptimization.INSTANCE.Read(stream);
    }

    public override int AllocationSize(FeatureEndpointProvidersOptimization? value) {
        if (value == null) {
            return 1;
        } else {
            return 1 + FfiConverterTypeFeatureEndpointProvidersOptimization.INSTANCE.AllocationSize((FeatureEndpointProvidersOptimization)value);
        }
    }

    public override void Write(FeatureEndpointProvidersOptimization? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterTypeFeatureEndpointProvidersOptimization.INSTANCE.Write((FeatureEndpointProvidersOptimization)value, stream);
        }
    }
}

internal class FfiConverterOptionalTypeFeatureDirect: FfiConverterRustBuffer<FeatureDirect?> {
    public static FfiConverterOptionalTypeFeatureDirect INSTANCE = new FfiConverterOptionalTypeFeatureDirect();

    public override FeatureDirect? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        return FfiConverterTypeFeatureDirect.INSTANCE.Read(stream);
    }

    public override int AllocationSize(FeatureDirect? value) {
        if (value == null) {
            return 1;
        } else {
            return 1 + FfiConverterTypeFeatureDirect.INSTANCE.AllocationSize((FeatureDirect)value);
        }
    }

    public override void Write(FeatureDirect? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterTypeFeatureDirect.INSTANCE.Write((FeatureDirect)value, stream);
        }
    }
}

internal class FfiConverterOptionalTypeFeatureDerp: FfiConverterRustBuffer<FeatureDerp?> {
    public static FfiConverterOptionalTypeFeatureDerp INSTANCE = new FfiConverterOptionalTypeFeatureDerp();

    public override FeatureDerp? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        return FfiConverterTypeFeatureDerp.INSTANCE.Read(stream);
    }

    public override int AllocationSize(FeatureDerp? value) {
        if (value == null) {
            return 1;
        } else {
            return 1 + FfiConverterTypeFeatureDerp.INSTANCE.AllocationSize((FeatureDerp)value);
        }
    }

    public override void Write(FeatureDerp? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterTypeFeatureDerp.INSTANCE.Write((FeatureDerp)value, stream);
        }
    }
}

internal class FfiConverterDictionaryStringTypeWgPeer: FfiConverterRustBuffer<Dictionary<string, WgPeer>> {
    public static FfiConverterDictionaryStringTypeWgPeer INSTANCE = new FfiConverterDictionaryStringTypeWgPeer();

    public override Dictionary<string, WgPeer> Read(BigEndianStream stream) {
        var result = new Dictionary<string, WgPeer>();
        var len = stream.ReadInt();
        for (int i = 0; i < len; i++) {
            var key = FfiConverterString.INSTANCE.Read(stream);
            var value = FfiConverterTypeWgPeer.INSTANCE.Read(stream);
            result[key] = value;
        }
        return result;
    }

    public override int AllocationSize(Dictionary<string, WgPeer> value) {
        var sizeForLength = 4;

        // details/1-empty-list-as-default-method-parameter.md
        if (value == null) {
            return sizeForLength;
        }

        var sizeForItems = value.Select(item => {
            return FfiConverterString.INSTANCE.AllocationSize(item.Key) +
                FfiConverterTypeWgPeer.INSTANCE.AllocationSize(item.Value);
        }).Sum();
        return sizeForLength + sizeForItems;
    }

    public override void Write(Dictionary<string, WgPeer> value, BigEndianStream stream) {
        // details/1-empty-list-as-default-method-parameter.md
        if (value == null) {
            stream.WriteInt(0);
            return;
        }

        stream.WriteInt(value.Count);
        foreach (var item in value) {
            FfiConverterString.INSTANCE.Write(item.Key, stream);
            FfiConverterTypeWgPeer.INSTANCE.Write(item.Value, stream);
        }
    }
}

class FfiConverterTypeTelioCustomAdapter: FfiConverter<TelioCustomAdapter, ulong> {
    public static FfiConverterTypeTelioCustomAdapter INSTANCE = new FfiConverterTypeTelioCustomAdapter();

    public ConcurrentHandleMap<TelioCustomAdapter> handleMap = new ConcurrentHandleMap<TelioCustomAdapter>();

    public override ulong Lower(TelioCustomAdapter value) {
        return handleMap.Insert(value);
    }

    public override TelioCustomAdapter Lift(ulong value) {
        return handleMap.Get(value);
    }

    public override TelioCustomAdapter Read(BigEndianStream stream) {
        return Lift(stream.ReadULong());
    }

    public override int AllocationSize(TelioCustomAdapter value) {
        return 8;
    }

    public override void Write(TelioCustomAdapter value, BigEndianStream stream) {
        stream.WriteULong(Lower(value));
    }
}

// The library calls the managed TelioCustomAdapter through this vtable; an exception in the callback goes
// back to it as a panic carrying the message.
static class UniffiCallbackInterfaceTelioCustomAdapter {
    static void SendUapiCmd(ulong uniffiHandle, RustBuffer cmd, IntPtr uniffiOutReturn, ref UniffiRustCallStatus _uniffi_out_err) {
        try {
            var result = FfiConverterTypeTelioCustomAdapter.INSTANCE.handleMap.Get(uniffiHandle).SendUapiCmd(FfiConverterTypeWgCmd.INSTANCE.Lift(cmd));
            Marshal.StructureToPtr(FfiConverterTypeWgResponse.INSTANCE.Lower(result), uniffiOutReturn, false);
        } catch (Exception e) {
            _uniffi_out_err.code = 2;
            _uniffi_out_err.error_buf = FfiConverterString.INSTANCE.Lower(e.ToString());
        }
    }

    static void Start(ulong uniffiHandle, IntPtr uniffiOutReturn, ref UniffiRustCallStatus _uniffi_out_err) {
        try {
            FfiConverterTypeTelioCustomAdapter.INSTANCE.handleMap.Get(uniffiHandle).Start();
        } catch (Exception e) {
            _uniffi_out_err.code = 2;
            _uniffi_out_err.error_buf = FfiConverterString.INSTANCE.Lower(e.ToString());
        }
    }

    static void Stop(ulong uniffiHandle, IntPtr uniffiOutReturn, ref UniffiRustCallStatus _uniffi_out_err) {
        try {
            FfiConverterTypeTelioCustomAdapter.INSTANCE.handleMap.Get(uniffiHandle).Stop();
        } catch (Exception e) {
            _uniffi_out_err.code = 2;
            _uniffi_out_err.error_buf = FfiConverterString.INSTANCE.Lower(e.ToString());
        }
    }

    static void UniffiFree(ulong handle) {
        FfiConverterTypeTelioCustomAdapter.INSTANCE.handleMap.Remove(handle);
    }

    // Kept for the life of the process: the library holds their pointers.
    static _UniFFILib.UniffiCallbackInterfaceTelioCustomAdapterMethod0 _m0 = SendUapiCmd;
    static _UniFFILib.UniffiCallbackInterfaceTelioCustomAdapterMethod1 _m1 = Start;
    static _UniFFILib.UniffiCallbackInterfaceTelioCustomAdapterMethod2 _m2 = Stop;
    static _UniFFILib.UniffiCallbackInterfaceFree _free = UniffiFree;

    public static void Register() {
        var vtable = new _UniFFILib.UniffiVTableCallbackInterfaceTelioCustomAdapter {
            sendUapiCmd = Marshal.GetFunctionPointerForDelegate(_m0),
            start = Marshal.GetFunctionPointerForDelegate(_m1),
            stop = Marshal.GetFunctionPointerForDelegate(_m2),
            uniffiFree = Marshal.GetFunctionPointerForDelegate(_free),
        };
        var ptr = Marshal.AllocHGlobal(Marshal.SizeOf(vtable));
        Marshal.StructureToPtr(vtable, ptr, false);
        _UniFFILib.uniffi_telio_fn_init_callback_vtable_teliocustomadapter(ptr);
    }
}
class FfiConverterTypeTelioEventCb: FfiConverter<TelioEventCb, ulong> {
    public static FfiConverterTypeTelioEventCb INSTANCE = new FfiConverterTypeTelioEventCb();

    public ConcurrentHandleMap<TelioEventCb> handleMap = new ConcurrentHandleMap<TelioEventCb>();

    public override ulong Lower(TelioEventCb value) {
        return handleMap.Insert(value);
    }

    public override TelioEventCb Lift(ulong value) {
        return handleMap.Get(value);
    }

    public override TelioEventCb Read(BigEndianStream stream) {
        return Lift(stream.ReadULong());
    }

    public override int AllocationSize(TelioEventCb value) {
        return 8;
    }

    public override void Write(TelioEventCb value, BigEndianStream stream) {
        stream.WriteULong(Lower(value));
    }
}

// The library calls the managed TelioEventCb through this vtable; an exception in the callback goes
// back to it as a panic carrying the message.
static class UniffiCallbackInterfaceTelioEventCb {
    static void Event(ulong uniffiHandle, RustBuffer payload, IntPtr uniffiOutReturn, ref UniffiRustCallStatus _uniffi_out_err) {
        try {
            FfiConverterTypeTelioEventCb.INSTANCE.handleMap.Get(uniffiHandle).Event(FfiConverterTypeEvent.INSTANCE.Lift(payload));
        } catch (Exception e) {
            _uniffi_out_err.code = 2;
            _uniffi_out_err.error_buf = FfiConverterString.INSTANCE.Lower(e.ToString());
        }
    }

    static void UniffiFree(ulong handle) {
        FfiConverterTypeTelioEventCb.INSTANCE.handleMap.Remove(handle);
    }

    // Kept for the life of the process: the library holds their pointers.
    static _UniFFILib.UniffiCallbackInterfaceTelioEventCbMethod0 _m0 = Event;
    static _UniFFILib.UniffiCallbackInterfaceFree _free = UniffiFree;

    public static void Register() {
        var vtable = new _UniFFILib.UniffiVTableCallbackInterfaceTelioEventCb {
            @event = Marshal.GetFunctionPointerForDelegate(_m0),
            uniffiFree = Marshal.GetFunctionPointerForDelegate(_free),
        };
        var ptr = Marshal.AllocHGlobal(Marshal.SizeOf(vtable));
        Marshal.StructureToPtr(vtable, ptr, false);
        _UniFFILib.uniffi_telio_fn_init_callback_vtable_telioeventcb(ptr);
    }
}
class FfiConverterTypeTelioLoggerCb: FfiConverter<TelioLoggerCb, ulong> {
    public static FfiConverterTypeTelioLoggerCb INSTANCE = new FfiConverterTypeTelioLoggerCb();

    public ConcurrentHandleMap<TelioLoggerCb> handleMap = new ConcurrentHandleMap<TelioLoggerCb>();

    public override ulong Lower(TelioLoggerCb value) {
        return handleMap.Insert(value);
    }

    public override TelioLoggerCb Lift(ulong value) {
        return handleMap.Get(value);
    }

    public override TelioLoggerCb Read(BigEndianStream stream) {
        return Lift(stream.ReadULong());
    }

    public override int AllocationSize(TelioLoggerCb value) {
        return 8;
    }

    public override void Write(TelioLoggerCb value, BigEndianStream stream) {
        stream.WriteULong(Lower(value));
    }
}

// The library calls the managed TelioLoggerCb through this vtable; an exception in the callback goes
// back to it as a panic carrying the message.
static class UniffiCallbackInterfaceTelioLoggerCb {
    static void Log(ulong uniffiHandle, RustBuffer logLevel, RustBuffer payload, IntPtr uniffiOutReturn, ref UniffiRustCallStatus _uniffi_out_err) {
        try {
            FfiConverterTypeTelioLoggerCb.INSTANCE.handleMap.Get(uniffiHandle).Log(FfiConverterTypeTelioLogLevel.INSTANCE.Lift(logLevel), FfiConverterString.INSTANCE.Lift(payload));
        } catch (Exception e) {
            _uniffi_out_err.code = 2;
            _uniffi_out_err.error_buf = FfiConverterString.INSTANCE.Lower(e.ToString());
        }
    }

    static void UniffiFree(ulong handle) {
        FfiConverterTypeTelioLoggerCb.INSTANCE.handleMap.Remove(handle);
    }

    // Kept for the life of the process: the library holds their pointers.
    static _UniFFILib.UniffiCallbackInterfaceTelioLoggerCbMethod0 _m0 = Log;
    static _UniFFILib.UniffiCallbackInterfaceFree _free = UniffiFree;

    public static void Register() {
        var vtable = new _UniFFILib.UniffiVTableCallbackInterfaceTelioLoggerCb {
            log = Marshal.GetFunctionPointerForDelegate(_m0),
            uniffiFree = Marshal.GetFunctionPointerForDelegate(_free),
        };
        var ptr = Marshal.AllocHGlobal(Marshal.SizeOf(vtable));
        Marshal.StructureToPtr(vtable, ptr, false);
        _UniFFILib.uniffi_telio_fn_init_callback_vtable_teliologgercb(ptr);
    }
}
class FfiConverterTypeTelioProtectCb: FfiConverter<TelioProtectCb, ulong> {
    public static FfiConverterTypeTelioProtectCb INSTANCE = new FfiConverterTypeTelioProtectCb();

    public ConcurrentHandleMap<TelioProtectCb> handleMap = new ConcurrentHandleMap<TelioProtectCb>();

    public override ulong Lower(TelioProtectCb value) {
        return handleMap.Insert(value);
    }

    public override TelioProtectCb Lift(ulong value) {
        return handleMap.Get(value);
    }

    public override TelioProtectCb Read(BigEndianStream stream) {
        return Lift(stream.ReadULong());
    }

    public override int AllocationSize(TelioProtectCb value) {
        return 8;
    }

    public override void Write(TelioProtectCb value, BigEndianStream stream) {
        stream.WriteULong(Lower(value));
    }
}

// The library calls the managed TelioProtectCb through this vtable; an exception in the callback goes
// back to it as a panic carrying the message.
static class UniffiCallbackInterfaceTelioProtectCb {
    static void Protect(ulong uniffiHandle, Int32 socketId, IntPtr uniffiOutReturn, ref UniffiRustCallStatus _uniffi_out_err) {
        try {
            FfiConverterTypeTelioProtectCb.INSTANCE.handleMap.Get(uniffiHandle).Protect(FfiConverterInt32.INSTANCE.Lift(socketId));
        } catch (Exception e) {
            _uniffi_out_err.code = 2;
            _uniffi_out_err.error_buf = FfiConverterString.INSTANCE.Lower(e.ToString());
        }
    }

    static void UniffiFree(ulong handle) {
        FfiConverterTypeTelioProtectCb.INSTANCE.handleMap.Remove(handle);
    }

    // Kept for the life of the process: the library holds their pointers.
    static _UniFFILib.UniffiCallbackInterfaceTelioProtectCbMethod0 _m0 = Protect;
    static _UniFFILib.UniffiCallbackInterfaceFree _free = UniffiFree;

    public static void Register() {
        var vtable = new _UniFFILib.UniffiVTableCallbackInterfaceTelioProtectCb {
            protect = Marshal.GetFunctionPointerForDelegate(_m0),
            uniffiFree = Marshal.GetFunctionPointerForDelegate(_free),
        };
        var ptr = Marshal.AllocHGlobal(Marshal.SizeOf(vtable));
        Marshal.StructureToPtr(vtable, ptr, false);
        _UniFFILib.uniffi_telio_fn_init_callback_vtable_telioprotectcb(ptr);
    }
}
class FfiConverterTypeTpLiteStatsCallback: FfiConverter<TpLiteStatsCallback, ulong> {
    public static FfiConverterTypeTpLiteStatsCallback INSTANCE = new FfiConverterTypeTpLiteStatsCallback();

    public ConcurrentHandleMap<TpLiteStatsCallback> handleMap = new ConcurrentHandleMap<TpLiteStatsCallback>();

    public override ulong Lower(TpLiteStatsCallback value) {
        return handleMap.Insert(value);
    }

    public override TpLiteStatsCallback Lift(ulong value) {
        return handleMap.Get(value);
    }

    public override TpLiteStatsCallback Read(BigEndianStream stream) {
        return Lift(stream.ReadULong());
    }

    public override int AllocationSize(TpLiteStatsCallback value) {
        return 8;
    }

    public override void Write(TpLiteStatsCallback value, BigEndianStream stream) {
        stream.WriteULong(Lower(value));
    }
}

// The library calls the managed TpLiteStatsCallback through this vtable; an exception in the callback goes
// back to it as a panic carrying the message.
static class UniffiCallbackInterfaceTpLiteStatsCallback {
    static void Collect(ulong uniffiHandle, RustBuffer domains, RustBuffer metrics, IntPtr uniffiOutReturn, ref UniffiRustCallStatus _uniffi_out_err) {
        try {
            FfiConverterTypeTpLiteStatsCallback.INSTANCE.handleMap.Get(uniffiHandle).Collect(FfiConverterSequenceTypeBlockedDomain.INSTANCE.Lift(domains), FfiConverterTypeDnsMetrics.INSTANCE.Lift(metrics));
        } catch (Exception e) {
            _uniffi_out_err.code = 2;
            _uniffi_out_err.error_buf = FfiConverterString.INSTANCE.Lower(e.ToString());
        }
    }

    static void UniffiFree(ulong handle) {
        FfiConverterTypeTpLiteStatsCallback.INSTANCE.handleMap.Remove(handle);
    }

    // Kept for the life of the process: the library holds their pointers.
    static _UniFFILib.UniffiCallbackInterfaceTpLiteStatsCallbackMethod0 _m0 = Collect;
    static _UniFFILib.UniffiCallbackInterfaceFree _free = UniffiFree;

    public static void Register() {
        var vtable = new _UniFFILib.UniffiVTableCallbackInterfaceTpLiteStatsCallback {
            collect = Marshal.GetFunctionPointerForDelegate(_m0),
            uniffiFree = Marshal.GetFunctionPointerForDelegate(_free),
        };
        var ptr = Marshal.AllocHGlobal(Marshal.SizeOf(vtable));
        Marshal.StructureToPtr(vtable, ptr, false);
        _UniFFILib.uniffi_telio_fn_init_callback_vtable_tplitestatscallback(ptr);
    }
}
