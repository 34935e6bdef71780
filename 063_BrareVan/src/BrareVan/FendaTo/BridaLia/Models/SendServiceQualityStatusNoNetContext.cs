/*
 * Groups the arguments of a no-network service quality report; the detection type and the
 * detection method may be absent.
 */
using moose.bridalia;

namespace BrareVan.FendaTo.BridaLia.Models;

public record struct SendServiceQualityStatusNoNetContext(
    BridaliaNoNetStatus Status,
    BridaliaNoNetDetectionType? DetectionType,
    BridaliaNoNetDetectionMethod? DetectionMethod,
    int ExceptionCode,
    int EventDuration,
    int NetworkSignalStrength
);
