/*
 * Converts parameter records, several enums and one error type to and from byte buffers through
 * BigEndianStream, with one converter class per type. Each converter has a shared INSTANCE and
 * three operations: Read decodes a value, AllocationSize reports the byte count for a value, and
 * Write encodes it. Record converters hand each field to another converter in
 * constructor-parameter order, so the field order in the record, Read, AllocationSize and Write
 * must all match or fields will be decoded into the wrong slots. Enum converters store each value
 * as a four-byte int one above the enum's underlying value and reject unknown ints on read.
 */
using System;
using System.Runtime.CompilerServices;
namespace moose.bridalia {
/// <summary>
/// Every field is nullable, so a caller can leave any target criterion unset; each one travels
/// through an optional converter rather than a plain one.
/// </summary>
public record TargetConnectionAdditionalParams(
    /// <summary>
    /// <paramref name="targetProtocol"/> - target protocol 
    /// </summary>
    moose.bridalia.BridaliaVpnConnectionProtocolCurrent? @targetProtocol, 
    /// <summary>
    /// <paramref name="targetServerCity"/> - target server city 
    /// </summary>
    string? @targetServerCity, 
    /// <summary>
    /// <paramref name="targetServerCountry"/> - target server country 
    /// </summary>
    string? @targetServerCountry, 
    /// <summary>
    /// <paramref name="targetServerDomain"/> - target server domain 
    /// </summary>
    string? @targetServerDomain, 
    /// <summary>
    /// <paramref name="targetServerGroup"/> - target server group 
    /// </summary>
    moose.bridalia.BridaliaServerGroup? @targetServerGroup, 
    /// <summary>
    /// <paramref name="targetTechnology"/> - target technology 
    /// </summary>
    moose.bridalia.BridaliaVpnConnectionTechnologyCurrent? @targetTechnology
) {
}

/// <summary>
/// Encodes TargetConnectionAdditionalParams as its six fields in declaration order, with no length
/// prefix or tag of its own.
/// </summary>
class FfiConverterTypeTargetConnectionAdditionalParams: FfiConverterRustBuffer<TargetConnectionAdditionalParams> {
    /// <summary>
    /// Shared instance that other converters and callers use instead of constructing new
    /// converters.
    /// </summary>
    public static FfiConverterTypeTargetConnectionAdditionalParams INSTANCE = new FfiConverterTypeTargetConnectionAdditionalParams();

    /// <summary>
    /// Arguments are evaluated left to right, so the stream is read in the same order Write
    /// produced: protocol, city, country, domain, group, technology.
    /// </summary>
    public override TargetConnectionAdditionalParams Read(BigEndianStream stream) {
        return new TargetConnectionAdditionalParams(
            FfiConverterOptionalTypeBridaliaVpnConnectionProtocolCurrent.INSTANCE.Read(stream),
            FfiConverterOptionalString.INSTANCE.Read(stream),
            FfiConverterOptionalString.INSTANCE.Read(stream),
            FfiConverterOptionalString.INSTANCE.Read(stream),
            FfiConverterOptionalTypeBridaliaServerGroup.INSTANCE.Read(stream),
            FfiConverterOptionalTypeBridaliaVpnConnectionTechnologyCurrent.INSTANCE.Read(stream)
        );
    }

    /// <summary>
    /// Returns the sum of the field sizes reported by the same converters Write uses, so the result
    /// matches what Write emits for this value.
    /// </summary>
    public override int AllocationSize(TargetConnectionAdditionalParams value) {
        return (
            FfiConverterOptionalTypeBridaliaVpnConnectionProtocolCurrent.INSTANCE.AllocationSize(value.@targetProtocol) +
            FfiConverterOptionalString.INSTANCE.AllocationSize(value.@targetServerCity) +
            FfiConverterOptionalString.INSTANCE.AllocationSize(value.@targetServerCountry) +
            FfiConverterOptionalString.INSTANCE.AllocationSize(value.@targetServerDomain) +
            FfiConverterOptionalTypeBridaliaServerGroup.INSTANCE.AllocationSize(value.@targetServerGroup) +
            FfiConverterOptionalTypeBridaliaVpnConnectionTechnologyCurrent.INSTANCE.AllocationSize(value.@targetTechnology)
        );
    }

    /// <summary>
    /// This order must stay in step with Read and the record's constructor; swapping two optional
    /// strings here would silently swap, for example, city and country on the other side.
    /// </summary>
    public override void Write(TargetConnectionAdditionalParams value, BigEndianStream stream) {
            FfiConverterOptionalTypeBridaliaVpnConnectionProtocolCurrent.INSTANCE.Write(value.@targetProtocol, stream);
            FfiConverterOptionalString.INSTANCE.Write(value.@targetServerCity, stream);
            FfiConverterOptionalString.INSTANCE.Write(value.@targetServerCountry, stream);
            FfiConverterOptionalString.INSTANCE.Write(value.@targetServerDomain, stream);
            FfiConverterOptionalTypeBridaliaServerGroup.INSTANCE.Write(value.@targetServerGroup, stream);
            FfiConverterOptionalTypeBridaliaVpnConnectionTechnologyCurrent.INSTANCE.Write(value.@targetTechnology, stream);
    }
}

/// <summary>
/// Three optional server-targeting criteria; null in any slot still goes through the optional
/// converter, so the field count on the wire is fixed at three.
/// </summary>
public record TargetConnectionParams(
    /// <summary>
    /// <paramref name="targetServerListSource"/> - target server list source 
    /// </summary>
    moose.bridalia.BridaliaServerListSource? @targetServerListSource, 
    /// <summary>
    /// <paramref name="targetServerSelectionRule"/> - target server selection rule 
    /// </summary>
    moose.bridalia.BridaliaServerSelectionRule? @targetServerSelectionRule, 
    /// <summary>
    /// <paramref name="targetServerType"/> - target server type 
    /// </summary>
    moose.bridalia.BridaliaServerType? @targetServerType
) {
}

/// <summary>
/// Encodes TargetConnectionParams as list source, selection rule and server type, in that order,
/// each through its optional converter.
/// </summary>
class FfiConverterTypeTargetConnectionParams: FfiConverterRustBuffer<TargetConnectionParams> {
    public static FfiConverterTypeTargetConnectionParams INSTANCE = new FfiConverterTypeTargetConnectionParams();

    /// <summary>
    /// Reads the three optional fields in the same sequence Write emits them.
    /// </summary>
    public override TargetConnectionParams Read(BigEndianStream stream) {
        return new TargetConnectionParams(
            FfiConverterOptionalTypeBridaliaServerListSource.INSTANCE.Read(stream),
            FfiConverterOptionalTypeBridaliaServerSelectionRule.INSTANCE.Read(stream),
            FfiConverterOptionalTypeBridaliaServerType.INSTANCE.Read(stream)
        );
    }

    /// <summary>
    /// Adds the three field sizes, so the total depends on which fields are null and on the sizes
    /// the optional converters report.
    /// </summary>
    public override int AllocationSize(TargetConnectionParams value) {
        return (
            FfiConverterOptionalTypeBridaliaServerListSource.INSTANCE.AllocationSize(value.@targetServerListSource) +
            FfiConverterOptionalTypeBridaliaServerSelectionRule.INSTANCE.AllocationSize(value.@targetServerSelectionRule) +
            FfiConverterOptionalTypeBridaliaServerType.INSTANCE.AllocationSize(value.@targetServerType)
        );
    }

    /// <summary>
    /// Write order is list source, selection rule, server type, matching Read and AllocationSize.
    /// </summary>
    public override void Write(TargetConnectionParams value, BigEndianStream stream) {
            FfiConverterOptionalTypeBridaliaServerListSource.INSTANCE.Write(value.@targetServerListSource, stream);
            FfiConverterOptionalTypeBridaliaServerSelectionRule.INSTANCE.Write(value.@targetServerSelectionRule, stream);
            FfiConverterOptionalTypeBridaliaServerType.INSTANCE.Write(value.@targetServerType, stream);
    }
}

/// <summary>
/// Unlike the target records, all four fields are non-nullable, so they are encoded with the plain
/// string and item-type converters and every field is always present.
/// </summary>
public record UiItemsParams(
    /// <summary>
    /// <paramref name="formReference"/> - Form view element reference, e.g. "profile-settings-page" 
    /// </summary>
    string @formReference, 
    /// <summary>
    /// <paramref name="itemName"/> - User interface element name of type item_type, e.g. "setting-autoconnect-toggle" 
    /// </summary>
    string @itemName, 
    /// <summary>
    /// <paramref name="itemType"/> - User interface element type, e.g. (&lt;see name="checkbox"/&gt;) 
    /// </summary>
    moose.bridalia.BridaliaUserInterfaceItemType @itemType, 
    /// <summary>
    /// <paramref name="itemValue"/> - User interface element value/content, e.g. 1 
    /// </summary>
    string @itemValue
) {
}

/// <summary>
/// Encodes UiItemsParams as form reference, item name, item type and item value in declaration
/// order.
/// </summary>
class FfiConverterTypeUiItemsParams: FfiConverterRustBuffer<UiItemsParams> {
    public static FfiConverterTypeUiItemsParams INSTANCE = new FfiConverterTypeUiItemsParams();

    /// <summary>
    /// The item type sits between the second and fourth strings, so the read order must follow the
    /// record exactly.
    /// </summary>
    public override UiItemsParams Read(BigEndianStream stream) {
        return new UiItemsParams(
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterTypeBridaliaUserInterfaceItemType.INSTANCE.Read(stream),
            FfiConverterString.INSTANCE.Read(stream)
        );
    }

    /// <summary>
    /// Three string sizes plus the four bytes of the item-type enum, as reported by the enum
    /// converter.
    /// </summary>
    public override int AllocationSize(UiItemsParams value) {
        return (
            FfiConverterString.INSTANCE.AllocationSize(value.@formReference) +
            FfiConverterString.INSTANCE.AllocationSize(value.@itemName) +
            FfiConverterTypeBridaliaUserInterfaceItemType.INSTANCE.AllocationSize(value.@itemType) +
            FfiConverterString.INSTANCE.AllocationSize(value.@itemValue)
        );
    }

    public override void Write(UiItemsParams value, BigEndianStream stream) {
            FfiConverterString.INSTANCE.Write(value.@formReference, stream);
            FfiConverterString.INSTANCE.Write(value.@itemName, stream);
            FfiConverterTypeBridaliaUserInterfaceItemType.INSTANCE.Write(value.@itemType, stream);
            FfiConverterString.INSTANCE.Write(value.@itemValue, stream);
    }
}

/// <summary>
/// Enum converter for InitResult; the same pattern repeats below for every other enum in this file.
/// </summary>
class FfiConverterTypeInitResult: FfiConverterRustBuffer<InitResult>
{
    public static FfiConverterTypeInitResult INSTANCE = new FfiConverterTypeInitResult();

    public override InitResult Read(BigEndianStream stream) {
        // The cast happens before the subtraction, so an enum value is reduced by one: wire value
        // 1 becomes underlying value 0 and wire value 3 becomes 2.
        var value = (InitResult)stream.ReadInt() - 1;
        // Enum.IsDefined accepts only values declared on the enum, so a wire value of 0 (giving
        // -1) or any value past the last member falls through to the exception.
        if (Enum.IsDefined(typeof(InitResult), value)) {
            return (InitResult)value;
        }
        throw new InternalException($"invalid enum value '{value}' in FfiConverterTypeInitResult.Read()");
    }

    /// <summary>
    /// Every enum value takes one int, four bytes, whatever the member.
    /// </summary>
    public override int AllocationSize(InitResult value) {
        return 4;
    }

    /// <summary>
    /// Adds one to the underlying value, the inverse of Read: underlying 0 is written as 1.
    /// </summary>
    public override void Write(InitResult value, BigEndianStream stream) {
        stream.WriteInt((int)value + 1);
    }
}
/// <summary>
/// Base of the exceptions produced by the listener error converter.
/// </summary>
public class ListenerException : UniffiException {
    
    /// <summary>
    /// With no access modifier this constructor is private, so only the nested subclasses can
    /// create a ListenerException.
    /// </summary>
    ListenerException(string message): base(message) {
    }
    
    /// <summary>
    /// The only variant, carrying the message text that Read decodes from the stream.
    /// </summary>
    public class InternalException : ListenerException {
        public InternalException(string message): base(message) {
        }
    }

}

/// <summary>
/// Also implements CallStatusErrorHandler, so the same instance can be passed wherever that handler
/// interface is expected.
/// </summary>
class FfiConverterTypeListenerError: FfiConverterRustBuffer<ListenerException>, CallStatusErrorHandler<ListenerException>
{
    public static FfiConverterTypeListenerError INSTANCE = new FfiConverterTypeListenerError();

    /// <summary>
    /// Reads an int tag first; for tag 1 the message string follows immediately in the stream.
    /// </summary>
    public override ListenerException Read(BigEndianStream stream) {
        var value = stream.ReadInt();
        switch (value) {
            // Tag 1 is the only tag mapped, and it yields the nested InternalException with the
            // decoded message.
            case 1: return new ListenerException.InternalException(FfiConverterString.INSTANCE.Read(stream));
        }
        // Any other tag, including 0 or a negative value, ends decoding with an exception instead
        // of returning a value.
        throw new InternalException(System.String.Format("invalid error value '{0}' in FfiConverterTypeListenerError.Read()", value));
   }

    /// <summary>
    /// Four bytes for the tag plus the encoded size of the exception message.
    /// </summary>
    public override int AllocationSize(ListenerException value) {
            return 4 + FfiConverterString.INSTANCE.AllocationSize(value.Message);
    }

    /// <summary>
    /// Writes the int tag 1 for InternalException, the same tag that Read maps back to that type.
    /// </summary>
    public override void Write(ListenerException value, BigEndianStream stream) {
        if (value is ListenerException.InternalException) {
            stream.WriteInt(1);
            return;
        }
        // Any ListenerException that is not the nested InternalException cannot be encoded and
        // raises here.
        throw new InternalException(System.String.Format("invalid error value '{0}' in FfiConverterTypeListenerError.Write()", value));
    }
}

/// <summary>
/// Same one-above-underlying int encoding as InitResult, applied to BridaliaAuthorizationTrigger.
/// </summary>
class FfiConverterTypeBridaliaAuthorizationTrigger: FfiConverterRustBuffer<BridaliaAuthorizationTrigger>
{
    public static FfiConverterTypeBridaliaAuthorizationTrigger INSTANCE = new FfiConverterTypeBridaliaAuthorizationTrigger();

    public override BridaliaAuthorizationTrigger Read(BigEndianStream stream) {
        // Wire value 2 becomes underlying value 1 here; values with no declared member are
        // rejected just below.
        var value = (BridaliaAuthorizationTrigger)stream.ReadInt() - 1;
        if (Enum.IsDefined(typeof(BridaliaAuthorizationTrigger), value)) {
            return (BridaliaAuthorizationTrigger)value;
        }
        throw new InternalException($"invalid enum value '{value}' in FfiConverterTypeBridaliaAuthorizationTrigger.Read()");
    }

    public override int AllocationSize(BridaliaAuthorizationTrigger value) {
        return 4;
    }

    public override void Write(BridaliaAuthorizationTrigger value, BigEndianStream stream) {
        stream.WriteInt((int)value + 1);
    }
}

/// <summary>
/// Stores BridaliaColorTheme as a four-byte int one above its underlying value, rejecting
/// undeclared values on read.
/// </summary>
class FfiConverterTypeBridaliaColorTheme: FfiConverterRustBuffer<BridaliaColorTheme>
{
    public static FfiConverterTypeBridaliaColorTheme INSTANCE = new FfiConverterTypeBridaliaColorTheme();

    public override BridaliaColorTheme Read(BigEndianStream stream) {
        var value = (BridaliaColorTheme)stream.ReadInt() - 1;
        if (Enum.IsDefined(typeof(BridaliaColorTheme), value)) {
            return (BridaliaColorTheme)value;
        }
        throw new InternalException($"invalid enum value '{value}' in FfiConverterTypeBridaliaColorTheme.Read()");
    }

    public override int AllocationSize(BridaliaColorTheme value) {
        return 4;
    }

    public override void Write(BridaliaColorTheme value, BigEndianStream stream) {
        stream.WriteInt((int)value + 1);
    }
}

/// <summary>
/// Stores BridaliaConnectionPreference as an int offset by one; reading 0 or any undeclared value
/// throws.
/// </summary>
class FfiConverterTypeBridaliaConnectionPreference: FfiConverterRustBuffer<BridaliaConnectionPreference>
{
    public static FfiConverterTypeBridaliaConnectionPreference INSTANCE = new FfiConverterTypeBridaliaConnectionPreference();

    public override BridaliaConnectionPreference Read(BigEndianStream stream) {
        var value = (BridaliaConnectionPreference)stream.ReadInt() - 1;
        if (Enum.IsDefined(typeof(BridaliaConnectionPreference), value)) {
            return (BridaliaConnectionPreference)value;
        }
        throw new InternalException($"invalid enum value '{value}' in FfiConverterTypeBridaliaConnectionPreference.Read()");
    }

    public override int AllocationSize(BridaliaConnectionPreference value) {
        return 4;
    }

    public override void Write(BridaliaConnectionPreference value, BigEndianStream stream) {
        stream.WriteInt((int)value + 1);
    }
}

/// <summary>
/// Same offset-by-one int encoding, for BridaliaConsentLevel.
/// </summary>
class FfiConverterTypeBridaliaConsentLevel: FfiConverterRustBuffer<BridaliaConsentLevel>
{
    public static FfiConverterTypeBridaliaConsentLevel INSTANCE = new FfiConverterTypeBridaliaConsentLevel();

    public override BridaliaConsentLevel Read(BigEndianStream stream) {
        var value = (BridaliaConsentLevel)stream.ReadInt() - 1;
        if (Enum.IsDefined(typeof(BridaliaConsentLevel), value)) {
            return (BridaliaConsentLevel)value;
        }
        throw new InternalException($"invalid enum value '{value}' in FfiConverterTypeBridaliaConsentLevel.Read()");
    }

    public override int AllocationSize(BridaliaConsentLevel value) {
        return 4;
    }

    public override void Write(BridaliaConsentLevel value, BigEndianStream stream) {
        stream.WriteInt((int)value + 1);
    }
}

/// <summary>
/// Same offset-by-one int encoding, for BridaliaDeletionStatus; Write does not validate, so any
/// cast int value is written as value plus one.
/// </summary>
class FfiConverterTypeBridaliaDeletionStatus: FfiConverterRustBuffer<BridaliaDeletionStatus>
{
    public static FfiConverterTypeBridaliaDeletionStatus INSTANCE = new FfiConverterTypeBridaliaDeletionStatus();

    public override BridaliaDeletionStatus Read(BigEndianStream stream) {
        var value = (BridaliaDeletionStatus)stream.ReadInt() - 1;
        if (Enum.IsDefined(typeof(BridaliaDeletionStatus), value)) {
            return (BridaliaDeletionStatus)value;
        }
        throw new InternalException($"invalid enum value '{value}' in FfiConverterTypeBridaliaDeletionStatus.Read()");
    }

    public override int AllocationSize(BridaliaDeletionStatus value) {
        return 4;
    }

    public override void Write(BridaliaDeletionStatus value, BigEndianStream stream) {
        stream.WriteInt((int)value + 1);
    }
}

/// <summary>
/// Same offset-by-one int encoding, for BridaliaDeviceType.
/// </summary>
class FfiConverterTypeBridaliaDeviceType: FfiConverterRustBuffer<BridaliaDeviceType>
{
    public static FfiConverterTypeBridaliaDeviceType INSTANCE = new FfiConverterTypeBridaliaDeviceType();

    public override BridaliaDeviceType Read(BigEndianStream stream) {
        var value = (BridaliaDeviceType)stream.ReadInt() - 1;
        if (Enum.IsDefined(typeof(BridaliaDeviceType), value)) {
            return (BridaliaDeviceType)value;
        }
        throw new InternalException($"invalid enum value '{value}' in FfiConverterTypeBridaliaDeviceType.Read()");
    }

    public override int AllocationSize(BridaliaDeviceType value) {
        return 4;
    }

    public override void Write(BridaliaDeviceType value, BigEndianStream stream) {
        stream.WriteInt((int)value + 1);
    }
}

/// <summary>
/// Same offset-by-one int encoding, for BridaliaEventStatus.
/// </summary>
class FfiConverterTypeBridaliaEventStatus: FfiConverterRustBuffer<BridaliaEventStatus>
{
    public static FfiConverterTypeBridaliaEventStatus INSTANCE = new FfiConverterTypeBridaliaEventStatus();

    public override BridaliaEventStatus Read(BigEndianStream stream) {
        var value = (BridaliaEventStatus)stream.ReadInt() - 1;
        if (Enum.IsDefined(typeof(BridaliaEventStatus), value)) {
            return (BridaliaEventStatus)value;
        }
        throw new InternalException($"invalid enum value '{value}' in FfiConverterTypeBridaliaEventStatus.Read()");
    }

    public override int AllocationSize(BridaliaEventStatus value) {
        return 4;
    }

    public override void Write(BridaliaEventStatus value, BigEndianStream stream) {
        stream.WriteInt((int)value + 1);
    }
}

/// <summary>
/// Same offset-by-one int encoding, for BridaliaEventTrigger.
/// </summary>
class FfiConverterTypeBridaliaEventTrigger: FfiConverterRustBuffer<BridaliaEventTrigger>
{
    public static FfiConverterTypeBridaliaEventTrigger INSTANCE = new FfiConverterTypeBridaliaEventTrigger();

    public override BridaliaEventTrigger Read(BigEndianStream stream) {
        var value = (BridaliaEventTrigger)stream.ReadInt() - 1;
        if (Enum.IsDefined(typeof(BridaliaEventTrigger), value)) {
            return (BridaliaEventTrigger)value;
        }
        throw new InternalException($"invalid enum value '{value}' in FfiConverterTypeBridaliaEventTrigger.Read()");
    }

    public override int AllocationSize(BridaliaEventTrigger value) {
        return 4;
    }

    public override void Write(BridaliaEventTrigger value, BigEndianStream stream) {
        stream.WriteInt((int)value + 1);
    }
}
}
