namespace LorbeRel.Core.Interfaces.Settings;

public interface IBlockedDomainSettings
{
    Task<string[]> GetBlockedDomains();
}
