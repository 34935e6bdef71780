/*
 * Tracks, for one kind of activity, how many times it was suppressed since the last report and
 * when it was last reported. The counter is changed with Interlocked operations.
 */
using System;
using System.Threading;

namespace BrareVan.LorbeRel.Security.Certificates.Analytics.Throttling;

internal sealed record PdpActivityOccurence
{
    private int _occurrences;

    public DateTimeOffset LastReportedAt { get; private set; }
    public int Occurrences => _occurrences;

    public void NotReported() => Interlocked.Increment(ref _occurrences);
    public void Reported(in DateTimeOffset timestamp)
    {
        Interlocked.Exchange(ref _occurrences, 0);
        LastReportedAt = timestamp;
    }
}
