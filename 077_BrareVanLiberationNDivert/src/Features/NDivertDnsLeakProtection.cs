using System.Net;
using BrareVan.Drivers.NDivert.Models;
using BrareVan.Drivers.NDivert.Wrapper;
using BrareVan.Liberation.NDivert.Actions;
using BrareVan.Liberation.NDivert.DriverManagement;
using BrareVan.Liberation.NDivert.Features.Interfaces;

namespace BrareVan.Liberation.NDivert.Features;

internal class NDivertDnsLeakProtection(INDivertWrapper nDivertWrapper, IActionBuilder actionBuilder) : INDivertDnsLeakProtection
{
    private readonly INDivertWrapper _nDivertWrapper = nDivertWrapper;
    private readonly IActionBuilder _actionBuilder = actionBuilder;

    [Obsolete("Unused, to be removed.")]
    public void Enable(IpAddressConfiguration[] tunnelAddresses, IPAddress[] permittedDnsServers) =>
        Apply(h => _nDivertWrapper.DnsLeakProtectionEnable(h, tunnelAddresses, permittedDnsServers));

    public void Enable(long[] tunnelLuids, IPAddress[] permittedDnsServers) =>
        Apply(h => _nDivertWrapper.DnsLeakProtectionEnable(h, tunnelLuids, permittedDnsServers));

    public void Enable(long[] tunnelLuids, IPAddress[] permittedDnsServers, IPAddress[] permittedNonDnsServers) =>
        Apply(h => _nDivertWrapper.DnsLeakProtectionEnable(h, tunnelLuids, permittedDnsServers, permittedNonDnsServers));

    public void Enable(string[] tunnelAdapterNames, IPAddress[] permittedDnsServers) =>
        Enable(_nDivertWrapper.GetLocallyUniqueIds(tunnelAdapterNames), permittedDnsServers);

    public void Enable(string[] tunnelAdapterNames, IPAddress[] permittedDnsServers, IPAddress[] permittedNonDnsServers) =>
        Enable(_nDivertWrapper.GetLocallyUniqueIds(tunnelAdapterNames), permittedDnsServers, permittedNonDnsServers);

    public void Disable() =>
        _actionBuilder.CreateTransaction().AddWithLogging(_nDivertWrapper.DnsLeakProtectionDisable).Execute();

    public bool IsEnabled() =>
        _actionBuilder.CreateAction().Execute<bool>(_nDivertWrapper.IsDnsLeakProtectionEnabled);

    // Protection already on is replaced inside the same transaction.
    private void Apply(Action<DriverSafeHandle> enable) =>
        _actionBuilder.CreateTransaction()
            .AddWhen(_nDivertWrapper.IsDnsLeakProtectionEnabled, _nDivertWrapper.DnsLeakProtectionDisable)
            .AddWithLogging(enable)
            .Execute();
}
