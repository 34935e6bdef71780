namespace LorbeRel.Core.Interfaces.Settings;

public interface ICyberSecDnsHosts : IDnsHosts
{
}
