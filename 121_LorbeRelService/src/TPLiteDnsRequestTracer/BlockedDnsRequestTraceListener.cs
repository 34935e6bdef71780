/*
 * Runs an ETW real-time session on the Windows DNS client provider and sends the matching response
 * events to a parser, which writes domain names into one unbounded channel. A background processor
 * drains that channel using a lookup client built from the given name server addresses. Pipe
 * commands or direct calls start and stop the listener, and a semaphore serializes Start and Stop.
 * Stop tears down by cancelling: the token's registered callback unhooks the handler and disposes
 * the source and session. Command and query handlers are registered in the constructor and removed
 * in Dispose, which then stops.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using DnsClient;
using Microsoft.Diagnostics.Tracing;
using Microsoft.Diagnostics.Tracing.Parsers;
using Microsoft.Diagnostics.Tracing.Session;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Infrastructure.Logging.Extensions;
using LorbeRel.Service.Contracts.TPLiteDnsRequestTracer;
using LorbeRel.Service.Contracts.TPLiteDnsRequestTracer.TpLiteBlockedDnsRequestTracing;
using LorbeRel.Service.TPLiteDnsRequestTracer.Exceptions;

namespace LorbeRel.Service.TPLiteDnsRequestTracer;

public sealed class BlockedDnsRequestTraceListener : IBlockedDnsRequestTraceListener, IDisposable
{
    private const string MicrosoftWindowsDnsClientEventTracer = "MicrosoftWindowsDNSClientEventTracer";
    private const string MicrosoftWindowsDnsClientEventSource = "Microsoft-Windows-DNS-Client";
    /// <summary>
    /// Only events with this name from the DNS client provider reach the parser's Handle callback.
    /// </summary>
    private const string DnsResponseReceivedEventName = "EventID(3011)";

    private readonly ILogger<BlockedDnsRequestTraceListener> _logger;
    private readonly IBlockedDomainProcessor _blockedDnsDomainProcessor;
    private readonly DynamicTraceEventDataParser _traceEventParser;

    /// <summary>
    /// Created once and shared with the parser for the listener's whole life, so each later Start
    /// reads from the same channel rather than a fresh one.
    /// </summary>
    private readonly Channel<DomainName> _blockedDomains;
    private readonly ICommandTarget _command;
    private readonly IQueryTarget _queryTarget;
    /// <summary>
    /// Binary semaphore, so only one Start or Stop body runs at a time.
    /// </summary>
    private readonly SemaphoreSlim _semaphore = new(initialCount: 1, maxCount: 1);

    private TraceEventSession? _currentTraceEventSession;
    private ETWTraceEventSource? _traceEventSource;
    private CancellationTokenSource? _cts;
    private bool _isRunning;

    public BlockedDnsRequestTraceListener(ILogger<BlockedDnsRequestTraceListener> logger,
        IBlockedDomainProcessor blockedDnsDomainProcessor,
        ICommandTarget command,
        IQueryTarget queryTarget)
    {
        _logger = logger;
        _blockedDnsDomainProcessor = blockedDnsDomainProcessor;
        _command = command;
        _queryTarget = queryTarget;

        // Handlers are live as soon as the constructor runs, so commands can arrive before any
        // direct Start call.
        _command.Add<StartListener>(StartFromCommand);
        _command.Add<StopListener>(StopFromCommand);
        _queryTarget.Add<IsListenerRunning, TpLiteBlockedDnsRequestListenerStatus>(IsRunning);

        _blockedDomains = Channel.CreateUnbounded<DomainName>();
        _traceEventParser = new DynamicTraceEventDataParser(_blockedDomains);
    }

    private Task StartFromCommand(StartListener command, CancellationToken ct)
    {
        Start(command.DnsAddresses);
        return Task.CompletedTask;
    }

    private Task StopFromCommand(StopListener command, CancellationToken ct)
    {
        Stop();
        return Task.CompletedTask;
    }

    private Task<TpLiteBlockedDnsRequestListenerStatus> IsRunning(IsListenerRunning query, CancellationToken ct)
    {
        return Task.FromResult(new TpLiteBlockedDnsRequestListenerStatus(this._isRunning));
    }

    public void Start(string[] dnsAddresses)
    {
        _semaphore.Wait();
        try
        {
            // A second Start while running is a no-op, and its addresses are ignored.
            if (_isRunning)
            {
                return;
            }

            // Throws when no address parses, before any session exists; the catch below logs it
            // and _isRunning stays false.
            var lookupClient = CreateLookupClient(dnsAddresses);

            _cts = new CancellationTokenSource();
            // Stop's Cancel runs this callback, which unhooks the parser, disposes the source and
            // then the session, and nulls both so the next Start builds new ones.
            _cts.Token.Register(() =>
            {
                if (_traceEventSource is not null)
                {
                    _traceEventSource.Dynamic.All -= _traceEventParser.Handle;
                }

                _traceEventSource?.Dispose();
                _currentTraceEventSession?.Dispose();

                _currentTraceEventSession = null;
                _traceEventSource = null;
            });
            _currentTraceEventSession = new TraceEventSession(MicrosoftWindowsDnsClientEventTracer);
            _currentTraceEventSession.EnableProvider(MicrosoftWindowsDnsClientEventSource);

            _traceEventSource = new ETWTraceEventSource(MicrosoftWindowsDnsClientEventTracer, TraceEventSourceType.Session);
            _traceEventSource.Dynamic.AddCallbackForProviderEvent(MicrosoftWindowsDnsClientEventSource,
                DnsResponseReceivedEventName, _traceEventParser.Handle);
            
            // Set before the background tasks are launched and not reset if one of them later
            // fails.
            _isRunning = true;

            // Not awaited; the processor reads the channel until this token is cancelled and logs
            // its own errors.
            Task.Run(() => _blockedDnsDomainProcessor.Process(lookupClient, _blockedDomains, _cts!.Token));
            // Process blocks this pool thread, delivering events until the cancel callback
            // disposes the source.
            Task.Run(() => _traceEventSource.Process());
        }
        catch (Exception ex)
        {
            // Failures are logged, not rethrown, so StartFromCommand always completes successfully
            // and callers must query IsRunning to learn the outcome.
            _logger.LogErrorReport(ex, "Failed to start BlockedDnsRequestTraceListener.");
        }
        finally
        {
            _semaphore.Release();
        }
    }

    public void Stop()
    {
        _semaphore.Wait();
        try
        {
            // Cancel runs the registered teardown callback; with no prior Start, _cts is null and
            // only the flag changes.
            _cts?.Cancel();
            _cts?.Dispose();
            _cts = null;

            _isRunning = false;
        }
        finally
        {
            _semaphore.Release();
        }
    }

    public bool IsRunning()
    {
        return _isRunning;
    }

    private LookupClient CreateLookupClient(string[] dnsAddresses)
    {
        NameServer[] nameServers = ParseNameServers(dnsAddresses);
        if (nameServers.Length <= 0)
        {
            throw new ThreatProtectionLiteTracingException("Failed to create DNS lookup client. Could not parse any valid IP addresses.");
        }

        return new LookupClient(nameServers);
    }

    private NameServer[] ParseNameServers(string[] addresses)
    {
        var parsedNameServers = new List<NameServer>();
        try
        {
            foreach (var address in addresses)
            {
                // Entries that are not IP addresses are skipped without logging.
                if (IPAddress.TryParse(address, out var ip))
                {
                    parsedNameServers.Add(new NameServer(ip));
                }
            }
        }
        catch(Exception e)
        {
            // A null array makes the foreach throw; it is logged here, and the empty result then
            // makes CreateLookupClient throw.
            _logger.LogError(e, "Error while parsing IP addresses.");
        }
        
        return parsedNameServers.ToArray();
    }

    public void Dispose()
    {
        // Handlers are removed before stopping so no further command can restart the listener.
        _command.Remove<StartListener>();
        _command.Remove<StopListener>();
        _queryTarget.Remove<IsListenerRunning,TpLiteBlockedDnsRequestListenerStatus>();

        Stop();
        _semaphore.Dispose();
    }
}
