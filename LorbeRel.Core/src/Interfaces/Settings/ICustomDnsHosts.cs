namespace LorbeRel.Core.Interfaces.Settings;

public interface ICustomDnsHosts : IDnsHosts
{
}
