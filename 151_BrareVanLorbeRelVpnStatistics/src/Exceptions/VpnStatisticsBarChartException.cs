namespace BrareVan.LorbeRel.Vpn.Statistics.Exceptions;

using System;

/// <summary>
/// Exception thrown when error related to VPN statistics bar chart calculation occurs.
/// </summary>
public sealed class VpnStatisticsBarChartException : Exception
{
    /// <summary>
    /// Initializes a new instance of the <see cref="VpnStatisticsBarChartException"/> class.
    /// </summary>
    /// <param name="message">Exception message.</param>
    public VpnStatisticsBarChartException(string message)
        : base(message)
    {
    }
}
