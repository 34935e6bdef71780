/*
 * Per-key throttling state: a count of suppressed reports, raised atomically by NotReported, and
 * the time of the last forwarded report; Reported zeroes the count and records that time.
 */
using System;
using System.Threading;

namespace BrareVan.LorbeRel.Security.Certificates.Core.Analytics.Throttling;

internal sealed record PdpActivityOccurence
{
    private int _occurrences;

    public DateTimeOffset LastReportedAt { get; private set; }

    public int Occurrences => _occurrences;

    public void NotReported()
    {
        Interlocked.Increment(ref _occurrences);
    }

    public void Reported(in DateTimeOffset timestamp)
    {
        Interlocked.Exchange(ref _occurrences, 0);
        LastReportedAt = timestamp;
    }
}
