namespace LorbeRel.Service.Contracts.TPLiteDnsRequestTracer.TpLiteBlockedDnsRequestTracing;

public sealed record StartListener(string[] DnsAddresses);

public sealed record StopListener;

public sealed record IsListenerRunning;

public sealed record TpLiteBlockedDnsRequestListenerStatus(bool IsRunning);
