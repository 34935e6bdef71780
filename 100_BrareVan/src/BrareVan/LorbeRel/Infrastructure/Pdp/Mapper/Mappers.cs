using System;
using System.Collections.Generic;
using System.Linq;
using uniffi.vinis;

namespace BrareVan.LorbeRel.Infrastructure.Pdp.Mapper;

internal static class PinSourceMapper
{
    // The library's enum mirrors the public one member for member.
    public static PinSource Map(uniffi.vinis.PinSource source) => (PinSource)(int)source;
}

internal static class WarningMapper
{
    public static IReadOnlyCollection<Warning> Map(List<VinisFailureInfo> warnings) => warnings.Select(Map).ToList();

    private static Warning Map(VinisFailureInfo info) => info switch
    {
        VinisFailureInfo.CacheFailureUnavailable f => new Warning { Reason = f.reason, Code = f.code, Context = f.context },
        VinisFailureInfo.CacheFailureUnknown f => new Warning { Reason = f.reason, Code = 0, Context = f.context },
        VinisFailureInfo.CacheFailureInvalidData f => new Warning { Reason = f.reason, Code = 0, Context = f.context },
        VinisFailureInfo.ClientFailureHttp f => new Warning { Reason = $"HTTP code: {f.code}", Code = (int)f.code, Context = f.context },
        VinisFailureInfo.ClientFailureNetwork f => new Warning { Reason = f.reason, Code = f.code, Context = f.context },
        VinisFailureInfo.ClientFailureUnknownHost f => new Warning { Reason = f.reason, Code = f.code, Context = f.context },
        VinisFailureInfo.ClientFailureSecurity f => new Warning { Reason = f.reason, Code = f.code, Context = f.context },
        VinisFailureInfo.ClientFailureBadResponse f => new Warning { Reason = f.reason, Code = 0, Context = f.context },
        VinisFailureInfo.ClientFailureUnknown f => new Warning { Reason = f.reason, Code = 0, Context = f.context },
        VinisFailureInfo.Other f => new Warning { Reason = f.reason, Code = 0, Context = f.context },
        _ => new Warning { Reason = info.ToString(), Code = 0 },
    };
}

internal static class ErrorMapper
{
    public static DomainPins MapFromException(Exception exception) => new(exception switch
    {
        VinisFailure.CacheFailureUnavailable e => Error(e.reason, e.code, DomainPinError.CacheUnavailable),
        VinisFailure.CacheFailureUnknown e => Error(e.reason, 0, DomainPinError.CacheUnknown),
        VinisFailure.CacheFailureInvalidData e => Error(e.reason, 0, DomainPinError.CacheInvalidData),
        VinisFailure.ClientFailureHttp e => Error(e.Message, (int)e.code, DomainPinError.Http),
        VinisFailure.ClientFailureNetwork e => Error(e.reason, e.code, DomainPinError.Network),
        VinisFailure.ClientFailureUnknownHost e => Error(e.reason, e.code, DomainPinError.UnknownHost),
        VinisFailure.ClientFailureSecurity e => Error(e.reason, e.code, DomainPinError.Security),
        VinisFailure.ClientFailureBadResponse e => Error(e.reason, 0, DomainPinError.BadResponse),
        VinisFailure.ClientFailureUnknown e => Error(e.reason, 0, DomainPinError.UnknownClientError),
        VinisFailure e => Error(e.Message, 0, DomainPinError.Other),
        _ => Error(exception.Message, 0, DomainPinError.Unknown),
    });

    private static Error Error(string message, int code, DomainPinError type) => new() { Message = message, Code = code, Type = type };
}
