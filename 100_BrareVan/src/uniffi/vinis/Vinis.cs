/*
 * Converts three record types to and from a big-endian byte stream. Each field is written in
 * declaration order through the converter for its type, and read back in that same order to
 * rebuild the record. Each converter exposes a shared INSTANCE. AllocationSize adds up the field
 * sizes so a caller can size a buffer before Write fills it. Read, AllocationSize and Write must
 * name the same fields in the same order, because the stream carries no field names and any
 * reordering in one of them misaligns every later field.
 */
using System.Collections.Generic;

#pragma warning disable 8625

namespace uniffi.vinis {
internal class FfiConverterTypeCacheEntry: FfiConverterRustBuffer<CacheEntry> {
    public static FfiConverterTypeCacheEntry INSTANCE = new FfiConverterTypeCacheEntry();

    public override CacheEntry Read(BigEndianStream stream) {
        // Constructor arguments are evaluated left to right, so the responses list is read first,
        // then missingDomains, then the complete flag, matching the order Write uses.
        return new CacheEntry(
            FfiConverterSequenceTypePdpResponse.INSTANCE.Read(stream),
            FfiConverterSequenceString.INSTANCE.Read(stream),
            FfiConverterBoolean.INSTANCE.Read(stream)
        );
    }

    public override int AllocationSize(CacheEntry value) {
        return (
            FfiConverterSequenceTypePdpResponse.INSTANCE.AllocationSize(value.responses) +
            FfiConverterSequenceString.INSTANCE.AllocationSize(value.missingDomains) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.complete)
        );
    }

    public override void Write(CacheEntry value, BigEndianStream stream) {
        FfiConverterSequenceTypePdpResponse.INSTANCE.Write(value.responses, stream);
        FfiConverterSequenceString.INSTANCE.Write(value.missingDomains, stream);
        FfiConverterBoolean.INSTANCE.Write(value.complete, stream);
    }
}


/// <summary>
/// The order of the constructor parameters is the order the converter reads them, so adding or
/// moving a field means changing the record and all three converter methods together.
/// </summary>
record MelranexAgent (
    string app, 
    string platform, 
    string appVersion, 
    string osVersion, 
    string deviceInfo, 
    string additionalInfo, 
    string userAgent
) {}

internal class FfiConverterTypeMelranexAgent: FfiConverterRustBuffer<MelranexAgent> {
    public static FfiConverterTypeMelranexAgent INSTANCE = new FfiConverterTypeMelranexAgent();

    public override MelranexAgent Read(BigEndianStream stream) {
        // All seven fields go through the same string converter, so only position tells them
        // apart; swapping two Write calls would silently swap values such as platform and
        // appVersion for the reader.
        return new MelranexAgent(
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterString.INSTANCE.Read(stream)
        );
    }

    public override int AllocationSize(MelranexAgent value) {
        return (
            FfiConverterString.INSTANCE.AllocationSize(value.app) +
            FfiConverterString.INSTANCE.AllocationSize(value.platform) +
            FfiConverterString.INSTANCE.AllocationSize(value.appVersion) +
            FfiConverterString.INSTANCE.AllocationSize(value.osVersion) +
            FfiConverterString.INSTANCE.AllocationSize(value.deviceInfo) +
            FfiConverterString.INSTANCE.AllocationSize(value.additionalInfo) +
            FfiConverterString.INSTANCE.AllocationSize(value.userAgent)
        );
    }

    public override void Write(MelranexAgent value, BigEndianStream stream) {
        FfiConverterString.INSTANCE.Write(value.app, stream);
        FfiConverterString.INSTANCE.Write(value.platform, stream);
        FfiConverterString.INSTANCE.Write(value.appVersion, stream);
        FfiConverterString.INSTANCE.Write(value.osVersion, stream);
        FfiConverterString.INSTANCE.Write(value.deviceInfo, stream);
        FfiConverterString.INSTANCE.Write(value.additionalInfo, stream);
        FfiConverterString.INSTANCE.Write(value.userAgent, stream);
    }
}


/// <summary>
/// The two string lists are independent; nothing here requires domains and fingerprints to have
/// equal length.
/// </summary>
record PdpPin (
    List<string> domains, 
    List<string> fingerprints
) {}

internal class FfiConverterTypePdpPin: FfiConverterRustBuffer<PdpPin> {
    public static FfiConverterTypePdpPin INSTANCE = new FfiConverterTypePdpPin();

    public override PdpPin Read(BigEndianStream stream) {
        return new PdpPin(
            FfiConverterSequenceString.INSTANCE.Read(stream),
            FfiConverterSequenceString.INSTANCE.Read(stream)
        );
    }

    public override int AllocationSize(PdpPin value) {
        return (
            FfiConverterSequenceString.INSTANCE.AllocationSize(value.domains) +
            FfiConverterSequenceString.INSTANCE.AllocationSize(value.fingerprints)
        );
    }

    /// <summary>
    /// domains is written before fingerprints, the same order Read consumes them.
    /// </summary>
    public override void Write(PdpPin value, BigEndianStream stream) {
        FfiConverterSequenceString.INSTANCE.Write(value.domains, stream);
        FfiConverterSequenceString.INSTANCE.Write(value.fingerprints, stream);
    }
}


}
