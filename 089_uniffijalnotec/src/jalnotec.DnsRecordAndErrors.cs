using System;
using System.Collections.Generic;

namespace uniffi.jalnotec;

/// <summary>
/// A resolved record, by the kind of the query that produced it.
/// </summary>
internal record DnsRecord {
    public record Ips(IpAddressList addresses): DnsRecord {}
    public record EchConfigs(EchConfig config): DnsRecord {}
    public record Ptr(PtrRecordList records): DnsRecord {}
}

class FfiConverterTypeDnsRecord : FfiConverterRustBuffer<DnsRecord> {
    public static FfiConverterRustBuffer<DnsRecord> INSTANCE = new FfiConverterTypeDnsRecord();

    public override DnsRecord Read(BigEndianStream stream) {
        var value = stream.ReadInt();
        switch (value) {
            case 1: return new DnsRecord.Ips(FfiConverterTypeIpAddressList.INSTANCE.Read(stream));
            case 2: return new DnsRecord.EchConfigs(FfiConverterTypeEchConfig.INSTANCE.Read(stream));
            case 3: return new DnsRecord.Ptr(FfiConverterTypePtrRecordList.INSTANCE.Read(stream));
            default: throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeDnsRecord.Read()", value));
        }
    }

    public override int AllocationSize(DnsRecord value) {
        switch (value) {
            case DnsRecord.Ips variant_value:
                return 4 + FfiConverterTypeIpAddressList.INSTANCE.AllocationSize(variant_value.addresses);
            case DnsRecord.EchConfigs variant_value:
                return 4 + FfiConverterTypeEchConfig.INSTANCE.AllocationSize(variant_value.config);
            case DnsRecord.Ptr variant_value:
                return 4 + FfiConverterTypePtrRecordList.INSTANCE.AllocationSize(variant_value.records);
            default: throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeDnsRecord.AllocationSize()", value));
        }
    }

    public override void Write(DnsRecord value, BigEndianStream stream) {
        switch (value) {
            case DnsRecord.Ips variant_value:
                stream.WriteInt(1);
                FfiConverterTypeIpAddressList.INSTANCE.Write(variant_value.addresses, stream);
                break;
            case DnsRecord.EchConfigs variant_value:
                stream.WriteInt(2);
                FfiConverterTypeEchConfig.INSTANCE.Write(variant_value.config, stream);
                break;
            case DnsRecord.Ptr variant_value:
                stream.WriteInt(3);
                FfiConverterTypePtrRecordList.INSTANCE.Write(variant_value.records, stream);
                break;
            default: throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeDnsRecord.Write()", value));
        }
    }
}

public class JalnoTecException: UniffiException {
    JalnoTecException(string message): base(message) {}

    // Each variant is a nested class
    public class ResolveException: JalnoTecException {
        public ResolveException(string message): base(message) {}
    }
    public class TimedOut: JalnoTecException {
        public TimedOut(string message): base(message) {}
    }
    public class ConnectionClosed: JalnoTecException {
        public ConnectionClosed(string message): base(message) {}
    }
    public class IoException: JalnoTecException {
        public IoException(string message): base(message) {}
    }
    public class HandshakeFailed: JalnoTecException {
        public HandshakeFailed(string message): base(message) {}
    }
    public class EchConfigException: JalnoTecException {
        public EchConfigException(string message): base(message) {}
    }
    public class EchRetryRequired: JalnoTecException {
        // The ECH configs the server sent back for the next attempt.
        internal EchConfig retryConfigs;
        internal EchRetryRequired(EchConfig retryConfigs): base($"@retryConfigs={retryConfigs}") {
            this.retryConfigs = retryConfigs;
        }
    }
}

class FfiConverterTypeJalnoTecError : FfiConverterRustBuffer<JalnoTecException>, CallStatusErrorHandler<JalnoTecException> {
    public static FfiConverterTypeJalnoTecError INSTANCE = new FfiConverterTypeJalnoTecError();

    public override JalnoTecException Read(BigEndianStream stream) {
        var value = stream.ReadInt();
        switch (value) {
            case 1: return new JalnoTecException.ResolveException(FfiConverterString.INSTANCE.Read(stream));
            case 2: return new JalnoTecException.TimedOut(FfiConverterString.INSTANCE.Read(stream));
            case 3: return new JalnoTecException.ConnectionClosed(FfiConverterString.INSTANCE.Read(stream));
            case 4: return new JalnoTecException.IoException(FfiConverterString.INSTANCE.Read(stream));
            case 5: return new JalnoTecException.HandshakeFailed(FfiConverterString.INSTANCE.Read(stream));
            case 6: return new JalnoTecException.EchConfigException(FfiConverterString.INSTANCE.Read(stream));
            case 7: return new JalnoTecException.EchRetryRequired(FfiConverterTypeEchConfig.INSTANCE.Read(stream));
            default:
                throw new InternalException(String.Format("invalid error value '{0}' in FfiConverterTypeJalnoTecError.Read()", value));
        }
    }

    public override int AllocationSize(JalnoTecException value) {
        switch (value) {
            case JalnoTecException.EchRetryRequired variant_value:
                return 4 + FfiConverterTypeEchConfig.INSTANCE.AllocationSize(variant_value.retryConfigs);
            default:
                return 4 + FfiConverterString.INSTANCE.AllocationSize(value.Message);
        }
    }

    public override void Write(JalnoTecException value, BigEndianStream stream) {
        switch (value) {
            case JalnoTecException.ResolveException:
                stream.WriteInt(1);
                FfiConverterString.INSTANCE.Write(value.Message, stream);
                break;
            case JalnoTecException.TimedOut:
                stream.WriteInt(2);
                FfiConverterString.INSTANCE.Write(value.Message, stream);
                break;
            case JalnoTecException.ConnectionClosed:
                stream.WriteInt(3);
                FfiConverterString.INSTANCE.Write(value.Message, stream);
                break;
            case JalnoTecException.IoException:
                stream.WriteInt(4);
                FfiConverterString.INSTANCE.Write(value.Message, stream);
                break;
            case JalnoTecException.HandshakeFailed:
                stream.WriteInt(5);
                FfiConverterString.INSTANCE.Write(value.Message, stream);
                break;
            case JalnoTecException.EchConfigException:
                stream.WriteInt(6);
                FfiConverterString.INSTANCE.Write(value.Message, stream);
                break;
            case JalnoTecException.EchRetryRequired:
                stream.WriteInt(7);
                FfiConverterTypeEchConfig.INSTANCE.Write(((JalnoTecException.EchRetryRequired)value).retryConfigs, stream);
                break;
            default:
                throw new InternalException(String.Format("invalid error value '{0}' in FfiConverterTypeJalnoTecError.Write()", value));
        }
    }
}

