/*
 * Converts telio enums, tagged-union records and error types to and from the big-endian byte
 * stream used to exchange values with native code. Each converter exposes a shared static INSTANCE
 * and three matching operations: Read decodes a value, AllocationSize returns the number of bytes
 * Write produces for that value, and Write encodes it. Plain enums travel as one 4-byte integer
 * that is one higher than the C# enum value. Records and exceptions travel as a 4-byte variant tag
 * counted from 1, followed by payload fields that other converters encode. An unknown tag, an
 * undefined enum value or an unmatched variant raises InternalException.
 */
namespace uniffi.telio;

using System;
using System.Linq;
using System.Runtime.InteropServices;
#pragma warning disable 168
/// <summary>
/// Encodes ErrorCode with the plus-one enum scheme: a member whose numeric value is 0 is written as
/// 1, and reading 1 gives back 0.
/// </summary>
internal class FfiConverterTypeErrorCode: FfiConverterRustBuffer<ErrorCode> {
    public static FfiConverterTypeErrorCode INSTANCE = new FfiConverterTypeErrorCode();

    public override ErrorCode Read(BigEndianStream stream) {
        // Subtracting 1 reverses the shift that Write applies, so a wire value of 3 becomes enum
        // value 2.
        var value = stream.ReadInt() - 1;
        // Rejects any integer that is not a declared member, so an out-of-range value from the
        // other side raises InternalException instead of being cast to an unnamed enum value; a
        // wire value of 0 becomes -1 and fails here unless -1 is declared.
        if (!Enum.IsDefined(typeof(ErrorCode), value)) {
            throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeErrorCode.Read()", value));
        }
        return (ErrorCode)value;
    }

    public override int AllocationSize(ErrorCode value) {
        // The size is the same for every member because Write emits exactly one 4-byte integer.
        return 4;
    }

    public override void Write(ErrorCode value, BigEndianStream stream) {
        stream.WriteInt((int)value + 1);
    }
}

/// <summary>
/// Uses the same plus-one, 4-byte integer encoding for ErrorLevel, including the IsDefined check
/// when reading.
/// </summary>
internal class FfiConverterTypeErrorLevel: FfiConverterRustBuffer<ErrorLevel> {
    public static FfiConverterTypeErrorLevel INSTANCE = new FfiConverterTypeErrorLevel();

    public override ErrorLevel Read(BigEndianStream stream) {
        var value = stream.ReadInt() - 1;
        if (!Enum.IsDefined(typeof(ErrorLevel), value)) {
            throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeErrorLevel.Read()", value));
        }
        return (ErrorLevel)value;
    }

    public override int AllocationSize(ErrorLevel value) {
        return 4;
    }

    public override void Write(ErrorLevel value, BigEndianStream stream) {
        stream.WriteInt((int)value + 1);
    }
}

/**
 * Construct an `Event` defining the type of event to receive from TELIO
 */
internal record Event {




    /// <summary>
    /// Carries a Server payload and is encoded with tag 1 by FfiConverterTypeEvent.
    /// </summary>
    public record Relay(
        Server

         body) : Event
     {
    }

    /// <summary>
    /// Carries a TelioNode payload and is encoded with tag 2.
    /// </summary>
    public record Node(
        /**
         * Peer state
         */
        TelioNode

         body) : Event
     {
    }

    /// <summary>
    /// Carries an ErrorEvent payload and is encoded with tag 3.
    /// </summary>
    public record Error(
        ErrorEvent

         body) : Event
     {
    }
}

/// <summary>
/// Encodes the Event union as a 4-byte tag followed by the body of the chosen variant, which the
/// Server, TelioNode or ErrorEvent converter handles; INSTANCE is typed as the base converter
/// class.
/// </summary>
internal class FfiConverterTypeEvent: FfiConverterRustBuffer<Event> {
    public static FfiConverterRustBuffer<Event> INSTANCE = new FfiConverterTypeEvent();

    public override Event Read(BigEndianStream stream) {
        // Unlike plain enums, the tag is used as written with no minus-one shift, so valid values
        // are exactly 1, 2 and 3.
        var value = stream.ReadInt();
        switch (value) {
            // The body is read directly after the tag, so the stream must hold the variant's
            // fields right after its tag.
            case 1: return new Event.Relay(
                FfiConverterTypeServer.INSTANCE.Read(stream)
                );
            case 2: return new Event.Node(
                FfiConverterTypeTelioNode.INSTANCE.Read(stream)
                );
            case 3: return new Event.Error(
                FfiConverterTypeErrorEvent.INSTANCE.Read(stream)
                );
            default:
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeEvent.Read()", value));
        }
    }

    /// <summary>
    /// The total is the 4-byte tag plus the body's own size; for example, a Relay whose Server
    /// needs 20 bytes reports 24.
    /// </summary>
    public override int AllocationSize(Event value) {
        switch (value) {
            case Event.Relay variant_value: {
                // Tag + fields
                return 4
                    + FfiConverterTypeServer.INSTANCE.AllocationSize(variant_value.body);
            }
            case Event.Node variant_value: {
                // Tag + fields
                return 4
                    + FfiConverterTypeTelioNode.INSTANCE.AllocationSize(variant_value.body);
            }
            case Event.Error variant_value: {
                // Tag + fields
                return 4
                    + FfiConverterTypeErrorEvent.INSTANCE.AllocationSize(variant_value.body);
            }
            // Reached for null or for any Event subtype other than the three variants, so each new
            // variant needs a case here and in Read and Write.
            default:
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeEvent.AllocationSize()", value));
        }
    }

    /// <summary>
    /// Writes the tag first and then the body; the tag numbers must stay in step with the cases in
    /// Read, or decoding will pick the wrong variant.
    /// </summary>
    public override void Write(Event value, BigEndianStream stream) {
        switch (value) {
            case Event.Relay variant_value: {
                stream.WriteInt(1);
                FfiConverterTypeServer.INSTANCE.Write(variant_value.body, stream);
                break;
            }
            case Event.Node variant_value: {
                stream.WriteInt(2);
                FfiConverterTypeTelioNode.INSTANCE.Write(variant_value.body, stream);
                break;
            }
            case Event.Error variant_value: {
                stream.WriteInt(3);
                FfiConverterTypeErrorEvent.INSTANCE.Write(variant_value.body, stream);
                break;
            }
            default:
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeEvent.Write()", value));
        }
    }
}

/// <summary>
/// Uses the plus-one, 4-byte enum encoding for IpProtocol.
/// </summary>
internal class FfiConverterTypeIpProtocol: FfiConverterRustBuffer<IpProtocol> {
    public static FfiConverterTypeIpProtocol INSTANCE = new FfiConverterTypeIpProtocol();

    public override IpProtocol Read(BigEndianStream stream) {
        // Rejects undefined values after the minus-one shift, as in the other enum converters.
        var value = stream.ReadInt() - 1;
        if (!Enum.IsDefined(typeof(IpProtocol), value)) {
            throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeIpProtocol.Read()", value));
        }
        return (IpProtocol)value;
    }

    public override int AllocationSize(IpProtocol value) {
        return 4;
    }

    public override void Write(IpProtocol value, BigEndianStream stream) {
        stream.WriteInt((int)value + 1);
    }
}

/// <summary>
/// Uses the plus-one, 4-byte enum encoding for LinkState.
/// </summary>
internal class FfiConverterTypeLinkState: FfiConverterRustBuffer<LinkState> {
    public static FfiConverterTypeLinkState INSTANCE = new FfiConverterTypeLinkState();

    public override LinkState Read(BigEndianStream stream) {
        var value = stream.ReadInt() - 1;
        if (!Enum.IsDefined(typeof(LinkState), value)) {
            throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeLinkState.Read()", value));
        }
        return (LinkState)value;
    }

    public override int AllocationSize(LinkState value) {
        return 4;
    }

    public override void Write(LinkState value, BigEndianStream stream) {
        stream.WriteInt((int)value + 1);
    }
}

/// <summary>
/// Uses the plus-one, 4-byte enum encoding for NatType.
/// </summary>
internal class FfiConverterTypeNatType: FfiConverterRustBuffer<NatType> {
    public static FfiConverterTypeNatType INSTANCE = new FfiConverterTypeNatType();

    public override NatType Read(BigEndianStream stream) {
        var value = stream.ReadInt() - 1;
        if (!Enum.IsDefined(typeof(NatType), value)) {
            throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeNatType.Read()", value));
        }
        return (NatType)value;
    }

    public override int AllocationSize(NatType value) {
        return 4;
    }

    public override void Write(NatType value, BigEndianStream stream) {
        stream.WriteInt((int)value + 1);
    }
}

/// <summary>
/// Uses the plus-one, 4-byte enum encoding for NodeState.
/// </summary>
internal class FfiConverterTypeNodeState: FfiConverterRustBuffer<NodeState> {
    public static FfiConverterTypeNodeState INSTANCE = new FfiConverterTypeNodeState();

    public override NodeState Read(BigEndianStream stream) {
        var value = stream.ReadInt() - 1;
        if (!Enum.IsDefined(typeof(NodeState), value)) {
            throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeNodeState.Read()", value));
        }
        return (NodeState)value;
    }

    public override int AllocationSize(NodeState value) {
        return 4;
    }

    public override void Write(NodeState value, BigEndianStream stream) {
        stream.WriteInt((int)value + 1);
    }
}

/// <summary>
/// Uses the plus-one, 4-byte enum encoding for PathType.
/// </summary>
internal class FfiConverterTypePathType: FfiConverterRustBuffer<PathType> {
    public static FfiConverterTypePathType INSTANCE = new FfiConverterTypePathType();

    public override PathType Read(BigEndianStream stream) {
        var value = stream.ReadInt() - 1;
        if (!Enum.IsDefined(typeof(PathType), value)) {
            throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypePathType.Read()", value));
        }
        return (PathType)value;
    }

    public override int AllocationSize(PathType value) {
        return 4;
    }

    public override void Write(PathType value, BigEndianStream stream) {
        stream.WriteInt((int)value + 1);
    }
}

/// <summary>
/// Uses the plus-one, 4-byte enum encoding for RelayState.
/// </summary>
internal class FfiConverterTypeRelayState: FfiConverterRustBuffer<RelayState> {
    public static FfiConverterTypeRelayState INSTANCE = new FfiConverterTypeRelayState();

    public override RelayState Read(BigEndianStream stream) {
        var value = stream.ReadInt() - 1;
        if (!Enum.IsDefined(typeof(RelayState), value)) {
            throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeRelayState.Read()", value));
        }
        return (RelayState)value;
    }

    public override int AllocationSize(RelayState value) {
        return 4;
    }

    public override void Write(RelayState value, BigEndianStream stream) {
        stream.WriteInt((int)value + 1);
    }
}

/// <summary>
/// Uses the plus-one, 4-byte enum encoding for RttType.
/// </summary>
internal class FfiConverterTypeRttType: FfiConverterRustBuffer<RttType> {
    public static FfiConverterTypeRttType INSTANCE = new FfiConverterTypeRttType();

    public override RttType Read(BigEndianStream stream) {
        var value = stream.ReadInt() - 1;
        if (!Enum.IsDefined(typeof(RttType), value)) {
            throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeRttType.Read()", value));
        }
        return (RttType)value;
    }

    public override int AllocationSize(RttType value) {
        return 4;
    }

    public override void Write(RttType value, BigEndianStream stream) {
        stream.WriteInt((int)value + 1);
    }
}

/// <summary>
/// Uses the plus-one, 4-byte enum encoding for TelioAdapterType.
/// </summary>
internal class FfiConverterTypeTelioAdapterType: FfiConverterRustBuffer<TelioAdapterType> {
    public static FfiConverterTypeTelioAdapterType INSTANCE = new FfiConverterTypeTelioAdapterType();

    public override TelioAdapterType Read(BigEndianStream stream) {
        var value = stream.ReadInt() - 1;
        if (!Enum.IsDefined(typeof(TelioAdapterType), value)) {
            throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeTelioAdapterType.Read()", value));
        }
        return (TelioAdapterType)value;
    }

    public override int AllocationSize(TelioAdapterType value) {
        return 4;
    }

    public override void Write(TelioAdapterType value, BigEndianStream stream) {
        stream.WriteInt((int)value + 1);
    }
}

// Error definition for uniffi.telio.TelioException, extends UniffiException
internal class TelioException: UniffiException
{   
    /// <summary>
    /// Both constructors are private, so only the nested variant classes can derive from
    /// TelioException, which keeps the set of cases that FfiConverterTypeTelioError handles closed.
    /// </summary>
    private TelioException()
        : base() {}

    private TelioException(string Message)
        : base(Message) {}

    public class UnknownException: TelioException
    {
        /// <summary>
        /// Holds the raw text so that Write can encode it again; the exception message adds a
        /// prefix and cannot be used for that.
        /// </summary>
        public string inner;
        public UnknownException(string inner) : base("@inner=" + inner)
  { this.inner = inner; }
    }

    public class InvalidKey: TelioException
    {
        /// <summary>
        /// Carries no payload; on the wire it is only its tag.
        /// </summary>
        public InvalidKey() : base() {}
    }

    public class BadConfig: TelioException
    {
        public BadConfig() : base() {}
    }

    public class LockException: TelioException
    {
        public LockException() : base() {}
    }

    public class InvalidString: TelioException
    {
        public InvalidString() : base() {}
    }

    public class AlreadyStarted: TelioException
    {
        public AlreadyStarted() : base() {}
    }

    public class NotStarted: TelioException
    {
        public NotStarted() : base() {}
    }
}
        
/// <summary>
/// Encodes TelioException as a 4-byte tag from 1 to 7 plus any payload, and also implements
/// CallStatusErrorHandler so the same instance can act as that handler.
/// </summary>
internal class FfiConverterTypeTelioError : FfiConverterRustBuffer<TelioException>, CallStatusErrorHandler<TelioException> {
    public static FfiConverterTypeTelioError INSTANCE = new FfiConverterTypeTelioError();
    
    /// <summary>
    /// Only tag 1 reads more data, a string for UnknownException; tags 2 to 7 create variants that
    /// carry no fields.
    /// </summary>
    public override TelioException Read(BigEndianStream stream) {
        var value = stream.ReadInt();
        switch (value) {
            case 1: return new TelioException.UnknownException(FfiConverterString.INSTANCE.Read(stream));
            case 2: return new TelioException.InvalidKey();
            case 3: return new TelioException.BadConfig();
            case 4: return new TelioException.LockException();
            case 5: return new TelioException.InvalidString();
            case 6: return new TelioException.AlreadyStarted();
            case 7: return new TelioException.NotStarted();
            // An unknown tag raises InternalException rather than a TelioException, so callers can
            // tell a decoding failure apart from an error case.
            default: throw new InternalException(String.Format("invalid error value '{0}' in FfiConverterTypeTelioError.Read()", value));
        }
    }

    /// <summary>
    /// UnknownException needs the 4-byte tag plus the string's encoded size, while every other
    /// variant is only the tag; for example, a string needing 10 bytes gives 14.
    /// </summary>
    public override int AllocationSize(TelioException value) {
        switch (value) {
                case TelioException.UnknownException variant_value: return 4
                    + FfiConverterString.INSTANCE.AllocationSize(variant_value.inner);
                case TelioException.InvalidKey variant_value: return 4;
                case TelioException.BadConfig variant_value: return 4;
                case TelioException.LockException variant_value: return 4;
                case TelioException.InvalidString variant_value: return 4;
                case TelioException.AlreadyStarted variant_value: return 4;
                case TelioException.NotStarted variant_value: return 4;
                // Reached for null or for a TelioException subtype that has no case here.
                default: throw new InternalException(String.Format("invalid error value '{0}' in FfiConverterTypeTelioError.AllocationSize()", value));
        }
    }

    /// <summary>
    /// The tag numbers must match the cases in Read; only UnknownException writes a payload after
    /// its tag.
    /// </summary>
    public override void Write(TelioException value, BigEndianStream stream) {
        switch (value) {
                case TelioException.UnknownException variant_value:
                    stream.WriteInt(1);
                    // Writes the stored inner text and not the prefixed message, so Read builds
                    // the same inner value again.
                    FfiConverterString.INSTANCE.Write(variant_value.inner, stream);
                    break;
                case TelioException.InvalidKey variant_value:
                    stream.WriteInt(2);
                    break;
                case TelioException.BadConfig variant_value:
                    stream.WriteInt(3);
                    break;
                case TelioException.LockException variant_value:
                    stream.WriteInt(4);
                    break;
                case TelioException.InvalidString variant_value:
                    stream.WriteInt(5);
                    break;
                case TelioException.AlreadyStarted variant_value:
                    stream.WriteInt(6);
                    break;
                case TelioException.NotStarted variant_value:
                    stream.WriteInt(7);
                    break;
                default: throw new InternalException(String.Format("invalid error value '{0}' in FfiConverterTypeTelioError.Write()", value));
        }
    }
}
/// <summary>
/// Uses the plus-one, 4-byte enum encoding for TelioLogLevel.
/// </summary>
internal class FfiConverterTypeTelioLogLevel: FfiConverterRustBuffer<TelioLogLevel> {
    public static FfiConverterTypeTelioLogLevel INSTANCE = new FfiConverterTypeTelioLogLevel();

    public override TelioLogLevel Read(BigEndianStream stream) {
        var value = stream.ReadInt() - 1;
        if (!Enum.IsDefined(typeof(TelioLogLevel), value)) {
            throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeTelioLogLevel.Read()", value));
        }
        return (TelioLogLevel)value;
    }

    public override int AllocationSize(TelioLogLevel value) {
        return 4;
    }

    public override void Write(TelioLogLevel value, BigEndianStream stream) {
        stream.WriteInt((int)value + 1);
    }
}

/// <summary>
/// Uses the plus-one, 4-byte enum encoding for VpnConnectionError.
/// </summary>
internal class FfiConverterTypeVpnConnectionError: FfiConverterRustBuffer<VpnConnectionError> {
    public static FfiConverterTypeVpnConnectionError INSTANCE = new FfiConverterTypeVpnConnectionError();

    public override VpnConnectionError Read(BigEndianStream stream) {
        // A wire value of 1 maps to enum value 0, following the shift used by every plain enum
        // converter here.
        var value = stream.ReadInt() - 1;
        if (!Enum.IsDefined(typeof(VpnConnectionError), value)) {
            throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeVpnConnectionError.Read()", value));
        }
        return (VpnConnectionError)value;
    }

    public override int AllocationSize(VpnConnectionError value) {
        return 4;
    }

    public override void Write(VpnConnectionError value, BigEndianStream stream) {
        stream.WriteInt((int)value + 1);
    }
}

/**
 * Command parameter for `telio_wg_op_` API
 */
internal record WgCmd {




    /**
     * Command for getting wireguard config
     */
    public record Get : WgCmd
     {
    }

    /**
     * Command for setting wireguard config
     */
    public record Set(
        /**
         * Wireguard config
         */
        WgDevice

         device) : WgCmd
     {
    }
}

/// <summary>
/// Encodes the WgCmd union as a 4-byte tag, 1 for Get and 2 for Set, with Set followed by its
/// WgDevice encoded by FfiConverterTypeWgDevice.
/// </summary>
internal class FfiConverterTypeWgCmd: FfiConverterRustBuffer<WgCmd> {
    public static FfiConverterRustBuffer<WgCmd> INSTANCE = new FfiConverterTypeWgCmd();

    public override WgCmd Read(BigEndianStream stream) {
        var value = stream.ReadInt();
        switch (value) {
            // Get has no fields, so nothing more is read after its tag.
            case 1: return new WgCmd.Get();
            // The WgDevice payload is read directly after tag 2.
            case 2: return new WgCmd.Set(
                FfiConverterTypeWgDevice.INSTANCE.Read(stream)
                );
            default:
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeWgCmd.Read()", value));
        }
    }

    public override int AllocationSize(WgCmd value) {
        switch (value) {
            // Get takes only its 4-byte tag.
            case WgCmd.Get _: return 4;
            // Set takes the 4-byte tag plus the device's encoded size.
            case WgCmd.Set variant_value: {
                // Tag + fields
                return 4
                    + FfiConverterTypeWgDevice.INSTANCE.AllocationSize(variant_value.device);
            }
            // Reached for null or for a WgCmd subtype other than Get and Set.
            default:
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeWgCmd.AllocationSize()", value));
        }
    }

    /// <summary>
    /// Writes the same tags that Read expects; a mismatch would make Read decode a Set as a Get or
    /// fail.
    /// </summary>
    public override void Write(WgCmd value, BigEndianStream stream) {
        switch (value) {
            case WgCmd.Get _: {
                stream.WriteInt(1);
                break;
            }
            case WgCmd.Set variant_value: {
                stream.WriteInt(2);
                FfiConverterTypeWgDevice.INSTANCE.Write(variant_value.device, stream);
                break;
            }
            default:
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeWgCmd.Write()", value));
        }
    }
}
