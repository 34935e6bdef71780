namespace LorbeRel.Infrastructure.Dns;

public interface IValsaLiaDnsCleaner
{
    Task ClearDns(Func<Task<uint>> getDeviceIndex);

    Task ClearDnsIfIpv4Set(Func<Task<uint>> getDeviceIndex);
}
