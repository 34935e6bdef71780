/*
 * Serves as the ETW callback. It keeps only events whose ResponseStatus payload parses to
 * NxDomainResponseStatus and whose QueryName is non-empty, then writes that name into the shared
 * channel.
 */
using System.Threading.Channels;
using Microsoft.Diagnostics.Tracing;

namespace LorbeRel.Service.TPLiteDnsRequestTracer;

public sealed class DynamicTraceEventDataParser
{
    private const int NxDomainResponseStatus = 9003;
    private readonly Channel<DomainName> _blockedDomains;

    public DynamicTraceEventDataParser(Channel<DomainName> blockedDomains)
    {
        _blockedDomains = blockedDomains;
    }

    public void Handle(TraceEvent data)
    {
        // A missing or non-numeric status payload means the event is ignored.
        if (!int.TryParse(data.PayloadByName("ResponseStatus")?.ToString(), out var responseStatus))
        {
            return;
        }

        if (responseStatus != NxDomainResponseStatus)
        {
            return;
        }

        string queryName = data.PayloadByName("QueryName")?.ToString() ?? "";
        if (string.IsNullOrEmpty(queryName))
        {
            return;
        }

        // On an unbounded channel, TryWrite fails only if the writer has been completed; its
        // result is ignored.
        _blockedDomains.Writer.TryWrite(new DomainName(queryName));
    }
}
