namespace LorbeRel.Core.Interfaces.Settings;

public interface IMeshnetDnsHosts : IDnsHosts
{
}
