using System.Collections.Generic;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.Dns
{

internal sealed class WindowsNativeDnsResolver : IWindowsNativeDnsResolver
{
    [DllImport("dnsapi.dll", EntryPoint = "DnsFlushResolverCacheEntry_A")]
    private static extern int DnsFlushResolverCacheEntry(string hostName);

    public async Task<IReadOnlyCollection<IPAddress>> Resolve(string host, CancellationToken token)
    {
        // Clears the cached entry before the lookup, so the lookup below goes to the resolver for
        // fresh addresses. Run on the thread pool because the native call blocks. dnsapi exists on
        // Windows only; elsewhere the lookup goes straight to the system resolver.
        if (OperatingSystem.IsWindows())
            await Task.Run(() => DnsFlushResolverCacheEntry(host), token).ConfigureAwait(false);
        // The token is not passed here; once the flush finishes, the lookup itself cannot be
        // cancelled.
        return (await System.Net.Dns.GetHostEntryAsync(host).ConfigureAwait(false)).AddressList;
    }
}
}
