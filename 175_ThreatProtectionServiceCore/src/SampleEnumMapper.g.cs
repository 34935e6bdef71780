#nullable enable
#pragma warning disable
using System;

namespace ThreatProtectionService.Core;


public static class IpcMapper
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.2.1.0")]
    public static ThreatProtection.Contracts.Ipc.Models.FilterStateDto Map(ThreatProtection.Contracts.Ipc.Enums.ReferrerFilterState referrerFilterState)
    {
        return referrerFilterState switch
        {
            ThreatProtection.Contracts.Ipc.Enums.ReferrerFilterState.Allow => ThreatProtection.Contracts.Ipc.Models.FilterStateDto.Allow,
            ThreatProtection.Contracts.Ipc.Enums.ReferrerFilterState.Block => ThreatProtection.Contracts.Ipc.Models.FilterStateDto.Block,
            ThreatProtection.Contracts.Ipc.Enums.ReferrerFilterState.Ids => ThreatProtection.Contracts.Ipc.Models.FilterStateDto.Ids,
            ThreatProtection.Contracts.Ipc.Enums.ReferrerFilterState.Reputation => ThreatProtection.Contracts.Ipc.Models.FilterStateDto.Reputation,
            _ => throw new ArgumentOutOfRangeException(nameof(referrerFilterState), referrerFilterState, "The value of enum ReferrerFilterState is not supported"),
        };
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.2.1.0")]
    public static ThreatProtection.Contracts.Ipc.Enums.ReferrerFilterState Map(ThreatProtection.Contracts.Ipc.Models.FilterStateDto filterStateDto)
    {
        return filterStateDto switch
        {
            ThreatProtection.Contracts.Ipc.Models.FilterStateDto.Allow => ThreatProtection.Contracts.Ipc.Enums.ReferrerFilterState.Allow,
            ThreatProtection.Contracts.Ipc.Models.FilterStateDto.Block => ThreatProtection.Contracts.Ipc.Enums.ReferrerFilterState.Block,
            ThreatProtection.Contracts.Ipc.Models.FilterStateDto.Ids => ThreatProtection.Contracts.Ipc.Enums.ReferrerFilterState.Ids,
            ThreatProtection.Contracts.Ipc.Models.FilterStateDto.Reputation => ThreatProtection.Contracts.Ipc.Enums.ReferrerFilterState.Reputation,
            _ => throw new ArgumentOutOfRangeException(nameof(filterStateDto), filterStateDto, "The value of enum FilterStateDto is not supported"),
        };
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.2.1.0")]
    public static ThreatProtection.Contracts.Ipc.Models.FileActionDto Map(ThreatProtection.Contracts.FileProtection.FileAction fileAction)
    {
        return fileAction switch
        {
            ThreatProtection.Contracts.FileProtection.FileAction.AllowCleanFile => ThreatProtection.Contracts.Ipc.Models.FileActionDto.AllowCleanFile,
            ThreatProtection.Contracts.FileProtection.FileAction.AllowUnscannable => ThreatProtection.Contracts.Ipc.Models.FileActionDto.AllowUnscannable,
            ThreatProtection.Contracts.FileProtection.FileAction.Block => ThreatProtection.Contracts.Ipc.Models.FileActionDto.Block,
            ThreatProtection.Contracts.FileProtection.FileAction.BlockDisguisedExecutable => ThreatProtection.Contracts.Ipc.Models.FileActionDto.BlockDisguisedExecutable,
            ThreatProtection.Contracts.FileProtection.FileAction.BlockMaliciousFile => ThreatProtection.Contracts.Ipc.Models.FileActionDto.BlockMaliciousFile,
            ThreatProtection.Contracts.FileProtection.FileAction.BlockUnscannable => ThreatProtection.Contracts.Ipc.Models.FileActionDto.BlockUnscannable,
            _ => throw new ArgumentOutOfRangeException(nameof(fileAction), fileAction, "The value of enum FileAction is not supported"),
        };
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.2.1.0")]
    public static ThreatProtection.Contracts.Ipc.Models.ScanOutcomeDto Map(ThreatProtection.Contracts.FileProtection.ScanOutcome scanOutcome)
    {
        return scanOutcome switch
        {
            ThreatProtection.Contracts.FileProtection.ScanOutcome.Completed => ThreatProtection.Contracts.Ipc.Models.ScanOutcomeDto.Completed,
            ThreatProtection.Contracts.FileProtection.ScanOutcome.Failed => ThreatProtection.Contracts.Ipc.Models.ScanOutcomeDto.Failed,
            ThreatProtection.Contracts.FileProtection.ScanOutcome.Cancelled => ThreatProtection.Contracts.Ipc.Models.ScanOutcomeDto.Cancelled,
            _ => throw new ArgumentOutOfRangeException(nameof(scanOutcome), scanOutcome, "The value of enum ScanOutcome is not supported"),
        };
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.2.1.0")]
    public static ThreatProtection.Contracts.Ipc.Models.ThreatTypeDto Map(ThreatProtection.Contracts.FileProtection.ThreatType referrer)
    {
        return referrer switch
        {
            ThreatProtection.Contracts.FileProtection.ThreatType.Clean => ThreatProtection.Contracts.Ipc.Models.ThreatTypeDto.Clean,
            ThreatProtection.Contracts.FileProtection.ThreatType.Malicious => ThreatProtection.Contracts.Ipc.Models.ThreatTypeDto.Malicious,
            ThreatProtection.Contracts.FileProtection.ThreatType.PotentiallyUnwanted => ThreatProtection.Contracts.Ipc.Models.ThreatTypeDto.PotentiallyUnwanted,
            _ => throw new ArgumentOutOfRangeException(nameof(referrer), referrer, "The value of enum ThreatType is not supported"),
        };
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.2.1.0")]
    public static ThreatProtection.Contracts.Ipc.Models.FileActivityTypeDto Map(ThreatProtection.Contracts.FileProtection.FileActivityEventType fileActivityEventType)
    {
        return fileActivityEventType switch
        {
            ThreatProtection.Contracts.FileProtection.FileActivityEventType.None => ThreatProtection.Contracts.Ipc.Models.FileActivityTypeDto.None,
            ThreatProtection.Contracts.FileProtection.FileActivityEventType.Blocked => ThreatProtection.Contracts.Ipc.Models.FileActivityTypeDto.Blocked,
            ThreatProtection.Contracts.FileProtection.FileActivityEventType.CleanAllowed => ThreatProtection.Contracts.Ipc.Models.FileActivityTypeDto.CleanAllowed,
            ThreatProtection.Contracts.FileProtection.FileActivityEventType.ExclusionsCacheAllowed => ThreatProtection.Contracts.Ipc.Models.FileActivityTypeDto.ExclusionsCacheAllowed,
            ThreatProtection.Contracts.FileProtection.FileActivityEventType.UnscannableAllowed => ThreatProtection.Contracts.Ipc.Models.FileActivityTypeDto.UnscannableAllowed,
            ThreatProtection.Contracts.FileProtection.FileActivityEventType.UnscannableBlocked => ThreatProtection.Contracts.Ipc.Models.FileActivityTypeDto.UnscannableBlocked,
            ThreatProtection.Contracts.FileProtection.FileActivityEventType.TempBlocked => ThreatProtection.Contracts.Ipc.Models.FileActivityTypeDto.TempBlocked,
            ThreatProtection.Contracts.FileProtection.FileActivityEventType.CancelScanned => ThreatProtection.Contracts.Ipc.Models.FileActivityTypeDto.CancelScanned,
            ThreatProtection.Contracts.FileProtection.FileActivityEventType.FileScanFailed => ThreatProtection.Contracts.Ipc.Models.FileActivityTypeDto.FileScanFailed,
            _ => throw new ArgumentOutOfRangeException(nameof(fileActivityEventType), fileActivityEventType, "The value of enum FileActivityEventType is not supported"),
        };
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.2.1.0")]
    public static ThreatProtection.Contracts.Ipc.Models.ScanStatusDto Map(ThreatProtection.Contracts.FileProtection.ScanStatus scanStatus)
        => scanStatus;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.2.1.0")]
    public static ThreatProtection.Contracts.Ipc.Models.ScanResultDto[] MapArray(ThreatProtection.Contracts.FileProtection.ScanResult[] scanResults)
    {
        var target = new ThreatProtection.Contracts.Ipc.Models.ScanResultDto[scanResults.Length];

        for (var i = 0; i < scanResults.Length; i++)
        {
            target[i] = MapToScanResultDto(scanResults[i])!;
        }

        return target;
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.2.1.0")]
    public static ThreatProtection.Contracts.Ipc.Models.ScanDetailsDto Map(ThreatProtection.Contracts.FileProtection.ScanDetails scanDetails)
    {
        return new ThreatProtection.Contracts.Ipc.Models.ScanDetailsDto()
        {
            ErrorId = scanDetails.ErrorId,
            MessageId = scanDetails.UserMessageId,
            Message = scanDetails.UserMessage,
        };
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.2.1.0")]
    private static ThreatProtection.Contracts.Ipc.Models.ScanResultDto MapToScanResultDto(ThreatProtection.Contracts.FileProtection.ScanResult source)
    {
        return new ThreatProtection.Contracts.Ipc.Models.ScanResultDto()
        {
            FileName = source.FileName,
            Path = source.Path,
            Status = Map(source.Status),
            Details = Map(source.Details),
        };
    }
}
