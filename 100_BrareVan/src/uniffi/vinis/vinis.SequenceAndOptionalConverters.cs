using System;
using System.Collections.Generic;
using System.Linq;

namespace uniffi.vinis;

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

class FfiConverterSequenceByteArray: FfiConverterRustBuffer<List<byte[]>> {
    public static FfiConverterSequenceByteArray INSTANCE = new FfiConverterSequenceByteArray();

    public override List<byte[]> Read(BigEndianStream stream) {
        var length = stream.ReadInt();
        var result = new List<byte[]>(length);
        for (int i = 0; i < length; i++) {
            result.Add(FfiConverterByteArray.INSTANCE.Read(stream));
        }
        return result;
    }

    public override int AllocationSize(List<byte[]> value) {
        var sizeForLength = 4;

        // details/1-empty-list-as-default-method-parameter.md
        if (value == null) {
            return sizeForLength;
        }

        var sizeForItems = value.Select(item => FfiConverterByteArray.INSTANCE.AllocationSize(item)).Sum();
        return sizeForLength + sizeForItems;
    }

    public override void Write(List<byte[]> value, BigEndianStream stream) {
        // details/1-empty-list-as-default-method-parameter.md
        if (value == null) {
            stream.WriteInt(0);
            return;
        }

        stream.WriteInt(value.Count);
        value.ForEach(item => FfiConverterByteArray.INSTANCE.Write(item, stream));
    }
}

class FfiConverterOptionalTypePdpResponse: FfiConverterRustBuffer<PdpResponse?> {
    public static FfiConverterOptionalTypePdpResponse INSTANCE = new FfiConverterOptionalTypePdpResponse();

    public override PdpResponse? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        return FfiConverterTypePdpResponse.INSTANCE.Read(stream);
    }

    public override int AllocationSize(PdpResponse? value) {
        if (value == null) {
            return 1;
        } else {
            return 1 + FfiConverterTypePdpResponse.INSTANCE.AllocationSize((PdpResponse)value);
        }
    }

    public override void Write(PdpResponse? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterTypePdpResponse.INSTANCE.Write((PdpResponse)value, stream);
        }
    }
}

class FfiConverterOptionalTypePdpRequest: FfiConverterRustBuffer<PdpRequest?> {
    public static FfiConverterOptionalTypePdpRequest INSTANCE = new FfiConverterOptionalTypePdpRequest();

    public override PdpRequest? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        return FfiConverterTypePdpRequest.INSTANCE.Read(stream);
    }

    public override int AllocationSize(PdpRequest? value) {
        if (value == null) {
            return 1;
        } else {
            return 1 + FfiConverterTypePdpRequest.INSTANCE.AllocationSize((PdpRequest)value);
        }
    }

    public override void Write(PdpRequest? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterTypePdpRequest.INSTANCE.Write((PdpRequest)value, stream);
        }
    }
}

class FfiConverterOptionalTypePinSource: FfiConverterRustBuffer<PinSource?> {
    public static FfiConverterOptionalTypePinSource INSTANCE = new FfiConverterOptionalTypePinSource();

    public override PinSource? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        return FfiConverterTypePinSource.INSTANCE.Read(stream);
    }

    public override int AllocationSize(PinSource? value) {
        if (value == null) {
            return 1;
        } else {
            return 1 + FfiConverterTypePinSource.INSTANCE.AllocationSize((PinSource)value);
        }
    }

    public override void Write(PinSource? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterTypePinSource.INSTANCE.Write((PinSource)value, stream);
        }
    }
}


class FfiConverterTypeVinisFailureInfo : FfiConverterRustBuffer<VinisFailureInfo>{
    public static FfiConverterRustBuffer<VinisFailureInfo> INSTANCE = new FfiConverterTypeVinisFailureInfo();

    public override VinisFailureInfo Read(BigEndianStream stream) {
        var value = stream.ReadInt();
        switch (value) {
            case 1:
                return new VinisFailureInfo.CacheFailureUnavailable(
                    FfiConverterInt32.INSTANCE.Read(stream),
                    FfiConverterString.INSTANCE.Read(stream),
                    FfiConverterString.INSTANCE.Read(stream)
                );
            case 2:
                return new VinisFailureInfo.CacheFailureUnknown(
                    FfiConverterString.INSTANCE.Read(stream),
                    FfiConverterString.INSTANCE.Read(stream)
                );
            case 3:
                return new VinisFailureInfo.CacheFailureInvalidData(
                    FfiConverterString.INSTANCE.Read(stream),
                    FfiConverterString.INSTANCE.Read(stream)
                );
            case 4:
                return new VinisFailureInfo.ClientFailureHttp(
                    FfiConverterUInt32.INSTANCE.Read(stream),
                    FfiConverterString.INSTANCE.Read(stream)
                );
            case 5:
                return new VinisFailureInfo.ClientFailureNetwork(
                    FfiConverterInt32.INSTANCE.Read(stream),
                    FfiConverterString.INSTANCE.Read(stream),
                    FfiConverterString.INSTANCE.Read(stream)
                );
            case 6:
                return new VinisFailureInfo.ClientFailureUnknownHost(
                    FfiConverterInt32.INSTANCE.Read(stream),
                    FfiConverterString.INSTANCE.Read(stream),
                    FfiConverterString.INSTANCE.Read(stream)
                );
            case 7:
                return new VinisFailureInfo.ClientFailureSecurity(
                    FfiConverterInt32.INSTANCE.Read(stream),
                    FfiConverterString.INSTANCE.Read(stream),
                    FfiConverterString.INSTANCE.Read(stream)
                );
            case 8:
                return new VinisFailureInfo.ClientFailureBadResponse(
                    FfiConverterString.INSTANCE.Read(stream),
                    FfiConverterString.INSTANCE.Read(stream)
                );
            case 9:
                return new VinisFailureInfo.ClientFailureUnknown(
                    FfiConverterString.INSTANCE.Read(stream),
                    FfiConverterString.INSTANCE.Read(stream)
                );
            case 10:
                return new VinisFailureInfo.Other(
                    FfiConverterString.INSTANCE.Read(stream),
                    FfiConverterString.INSTANCE.Read(stream)
                );
            default:
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeVinisFailureInfo.Read()", value));
        }
    }

    public override int AllocationSize(VinisFailureInfo value) {
        switch (value) {
            case VinisFailureInfo.CacheFailureUnavailable variant_value:
                return 4
                    + FfiConverterInt32.INSTANCE.AllocationSize(variant_value.code)
                    + FfiConverterString.INSTANCE.AllocationSize(variant_value.reason)
                    + FfiConverterString.INSTANCE.AllocationSize(variant_value.context);
            case VinisFailureInfo.CacheFailureUnknown variant_value:
                return 4
                    + FfiConverterString.INSTANCE.AllocationSize(variant_value.reason)
                    + FfiConverterString.INSTANCE.AllocationSize(variant_value.context);
            case VinisFailureInfo.CacheFailureInvalidData variant_value:
                return 4
                    + FfiConverterString.INSTANCE.AllocationSize(variant_value.reason)
                    + FfiConverterString.INSTANCE.AllocationSize(variant_value.context);
            case VinisFailureInfo.ClientFailureHttp variant_value:
                return 4
                    + FfiConverterUInt32.INSTANCE.AllocationSize(variant_value.code)
                    + FfiConverterString.INSTANCE.AllocationSize(variant_value.context);
            case VinisFailureInfo.ClientFailureNetwork variant_value:
                return 4
                    + FfiConverterInt32.INSTANCE.AllocationSize(variant_value.code)
                    + FfiConverterString.INSTANCE.AllocationSize(variant_value.reason)
                    + FfiConverterString.INSTANCE.AllocationSize(variant_value.context);
            case VinisFailureInfo.ClientFailureUnknownHost variant_value:
                return 4
                    + FfiConverterInt32.INSTANCE.AllocationSize(variant_value.code)
                    + FfiConverterString.INSTANCE.AllocationSize(variant_value.reason)
                    + FfiConverterString.INSTANCE.AllocationSize(variant_value.context);
            case VinisFailureInfo.ClientFailureSecurity variant_value:
                return 4
                    + FfiConverterInt32.INSTANCE.AllocationSize(variant_value.code)
                    + FfiConverterString.INSTANCE.AllocationSize(variant_value.reason)
                    + FfiConverterString.INSTANCE.AllocationSize(variant_value.context);
            case VinisFailureInfo.ClientFailureBadResponse variant_value:
                return 4
                    + FfiConverterString.INSTANCE.AllocationSize(variant_value.reason)
                    + FfiConverterString.INSTANCE.AllocationSize(variant_value.context);
            case VinisFailureInfo.ClientFailureUnknown variant_value:
                return 4
                    + FfiConverterString.INSTANCE.AllocationSize(variant_value.reason)
                    + FfiConverterString.INSTANCE.AllocationSize(variant_value.context);
            case VinisFailureInfo.Other variant_value:
                return 4
                    + FfiConverterString.INSTANCE.AllocationSize(variant_value.reason)
                    + FfiConverterString.INSTANCE.AllocationSize(variant_value.context);
            default:
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeVinisFailureInfo.AllocationSize()", value));
        }
    }

    public override void Write(VinisFailureInfo value, BigEndianStream stream) {
        switch (value) {
            case VinisFailureInfo.CacheFailureUnavailable variant_value:
                stream.WriteInt(1);
                FfiConverterInt32.INSTANCE.Write(variant_value.code, stream);
                FfiConverterString.INSTANCE.Write(variant_value.reason, stream);
                FfiConverterString.INSTANCE.Write(variant_value.context, stream);
                break;
            case VinisFailureInfo.CacheFailureUnknown variant_value:
                stream.WriteInt(2);
                FfiConverterString.INSTANCE.Write(variant_value.reason, stream);
                FfiConverterString.INSTANCE.Write(variant_value.context, stream);
                break;
            case VinisFailureInfo.CacheFailureInvalidData variant_value:
                stream.WriteInt(3);
                FfiConverterString.INSTANCE.Write(variant_value.reason, stream);
                FfiConverterString.INSTANCE.Write(variant_value.context, stream);
                break;
            case VinisFailureInfo.ClientFailureHttp variant_value:
                stream.WriteInt(4);
                FfiConverterUInt32.INSTANCE.Write(variant_value.code, stream);
                FfiConverterString.INSTANCE.Write(variant_value.context, stream);
                break;
            case VinisFailureInfo.ClientFailureNetwork variant_value:
                stream.WriteInt(5);
                FfiConverterInt32.INSTANCE.Write(variant_value.code, stream);
                FfiConverterString.INSTANCE.Write(variant_value.reason, stream);
                FfiConverterString.INSTANCE.Write(variant_value.context, stream);
                break;
            case VinisFailureInfo.ClientFailureUnknownHost variant_value:
                stream.WriteInt(6);
                FfiConverterInt32.INSTANCE.Write(variant_value.code, stream);
                FfiConverterString.INSTANCE.Write(variant_value.reason, stream);
                FfiConverterString.INSTANCE.Write(variant_value.context, stream);
                break;
            case VinisFailureInfo.ClientFailureSecurity variant_value:
                stream.WriteInt(7);
                FfiConverterInt32.INSTANCE.Write(variant_value.code, stream);
                FfiConverterString.INSTANCE.Write(variant_value.reason, stream);
                FfiConverterString.INSTANCE.Write(variant_value.context, stream);
                break;
            case VinisFailureInfo.ClientFailureBadResponse variant_value:
                stream.WriteInt(8);
                FfiConverterString.INSTANCE.Write(variant_value.reason, stream);
                FfiConverterString.INSTANCE.Write(variant_value.context, stream);
                break;
            case VinisFailureInfo.ClientFailureUnknown variant_value:
                stream.WriteInt(9);
                FfiConverterString.INSTANCE.Write(variant_value.reason, stream);
                FfiConverterString.INSTANCE.Write(variant_value.context, stream);
                break;
            case VinisFailureInfo.Other variant_value:
                stream.WriteInt(10);
                FfiConverterString.INSTANCE.Write(variant_value.reason, stream);
                FfiConverterString.INSTANCE.Write(variant_value.context, stream);
                break;
            default:
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeVinisFailureInfo.Write()", value));
        }
    }
}
