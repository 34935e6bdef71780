// Stand-in for the vendor's native `jalnotec` library (encrypted DNS and TLS/ECH sockets) behind
// 068's INativeJalnoTec seam, used when the native library can't be loaded. Lookups go through the
// system resolver and connections are plain TLS (system certificate validation, no ECH).
// Compiled into BrareVan.LorbeRel.JalnoTec (068) as a linked file, since the seam is internal.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using uniffi.jalnotec;

namespace BrareVan.LorbeRel.JalnoTec.Internal;

internal sealed class SystemJalnoTec : INativeJalnoTec
{
    private LogCallback? _log;

    public void Init()
    {
    }

    public string GetVersion() => "system-dns-tls";

    public void SetLogCallback(LogLevel maxLevel, LogCallback callback) => _log = callback;

    public IJalnoTecSocket Connect(ConnectConfig connectConfig)
    {
        try
        {
            return new SystemJalnoTecSocket(connectConfig);
        }
        catch (Exception e) when (e is SocketException or IOException or System.Security.Authentication.AuthenticationException)
        {
            _log?.Log(LogLevel.Warning, $"connect to {connectConfig.hostname} failed: {e.Message}");
            throw e is SocketException { SocketErrorCode: SocketError.TimedOut }
                ? new JalnoTecException.TimedOut(e.Message)
                : e is System.Security.Authentication.AuthenticationException
                    ? new JalnoTecException.HandshakeFailed(e.Message)
                    : new JalnoTecException.IoException(e.Message);
        }
    }

    public IJalnoTecResolve CreateResolver(Settings settings) => new SystemJalnoTecResolve();

    private sealed class SystemJalnoTecResolve : IJalnoTecResolve
    {
        public void FlushDnsCache()
        {
        }

        // The system resolver has no HTTPS records, so no ECH configs are offered.
        public EchConfig ResolveEchConfigs(string hostname, DnsProviderConfig dnsProvider) => null!;

        public EchConfig ResolveEchConfigsWithList(string hostname) => null!;

        public IpAddressList ResolveIps(string hostname, DnsProviderConfig dnsProvider) => ResolveIpsWithList(hostname);

        public IpAddressList ResolveIpsWithList(string hostname)
        {
            try
            {
                return new IpAddressList(Dns.GetHostAddresses(hostname).Select(a => new IpAddress(a.ToString())).ToList());
            }
            catch (SocketException e)
            {
                throw new JalnoTecException.ResolveException(e.Message);
            }
        }

        public PtrRecordList ResolvePtr(string ipAddress, DnsProviderConfig dnsProvider) => ResolvePtrWithList(ipAddress);

        public PtrRecordList ResolvePtrWithList(string ipAddress)
        {
            try
            {
                return new PtrRecordList([new PtrRecord(Dns.GetHostEntry(IPAddress.Parse(ipAddress)).HostName)]);
            }
            catch (SocketException e)
            {
                throw new JalnoTecException.ResolveException(e.Message);
            }
        }

        public ResolvedDnsRecord ResolveWithListDetailed(DnsQuery query)
        {
            DnsRecord record = query switch
            {
                DnsQuery.Ips q => new DnsRecord.Ips(ResolveIpsWithList(q.hostname)),
                DnsQuery.Ptr q => new DnsRecord.Ptr(ResolvePtrWithList(q.ipAddress)),
                DnsQuery.EchConfigs q => new DnsRecord.EchConfigs(new EchConfig([])),
                _ => throw new ArgumentOutOfRangeException(nameof(query)),
            };
            return new ResolvedDnsRecord(record, new ResolutionInfo(new DnsProviderConfig("system", "", null!), ResolutionSource.Network));
        }
    }

    private sealed class SystemJalnoTecSocket : IJalnoTecSocket, IDisposable
    {
        private readonly TcpClient _client;
        private readonly SslStream _stream;

        public SystemJalnoTecSocket(ConnectConfig config)
        {
            _client = new TcpClient();
            var connect = _client.ConnectAsync(IPAddress.Parse(config.address.value), config.port);
            if (config.timeout is { } ms && !connect.Wait(TimeSpan.FromMilliseconds(ms)))
            {
                _client.Dispose();
                throw new SocketException((int)SocketError.TimedOut);
            }

            connect.GetAwaiter().GetResult();
            _stream = new SslStream(_client.GetStream());
            _stream.AuthenticateAsClient(new SslClientAuthenticationOptions
            {
                TargetHost = config.hostname,
                ApplicationProtocols = config.alpnProtocols.Select(p => new SslApplicationProtocol(p)).ToList(),
            });
        }

        public string GetAlpnProtocol() => _stream.NegotiatedApplicationProtocol.ToString();

        public JalnoTecSessionInfo GetSessionInfo() => new(
            GetAlpnProtocol(),
            _stream.SslProtocol.ToString(),
            null,
            _stream.RemoteCertificate is { } certificate ? [certificate.GetRawCertData()] : [],
            EchStatus.NotOffered);

        public bool IsAlive() => _client.Connected;

        public byte[] Read(uint maxLen)
        {
            var buffer = new byte[maxLen];
            var read = _stream.Read(buffer, 0, buffer.Length);
            return buffer[..read];
        }

        public void SetReadTimeoutMs(ulong? ms) => _stream.ReadTimeout = ms is { } v ? (int)Math.Min(v, int.MaxValue) : System.Threading.Timeout.Infinite;

        public void SetTcpKeepalive(ulong intervalSecs) => _client.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, true);

        public void SetWriteTimeoutMs(ulong? ms) => _stream.WriteTimeout = ms is { } v ? (int)Math.Min(v, int.MaxValue) : System.Threading.Timeout.Infinite;

        public void Shutdown() => _client.Client.Shutdown(SocketShutdown.Both);

        public uint Write(byte[] data)
        {
            _stream.Write(data);
            return (uint)data.Length;
        }

        public void Dispose()
        {
            _stream.Dispose();
            _client.Dispose();
        }
    }
}
