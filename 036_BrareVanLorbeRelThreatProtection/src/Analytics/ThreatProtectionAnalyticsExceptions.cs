using System;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Analytics;

public sealed class ThreatProtectionAnalyticsCurrentStateException(string message, Exception innerException)
    : Exception(message, innerException);

public sealed class ThreatProtectionAnalyticsMetadataException(string message, Exception innerException)
    : Exception(message, innerException);

public sealed class ThreatProtectionUserSettingsAnalyticsException(string message, Exception innerException)
    : Exception(message, innerException);

public sealed class ThreatProtectionUserSettingsAnalyticsMetadataException(string message, Exception innerException)
    : Exception(message, innerException);
