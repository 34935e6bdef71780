using System;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Statistics;

public sealed class ThreatProtectionStatisticsBarChartException(string message) : Exception(message);
