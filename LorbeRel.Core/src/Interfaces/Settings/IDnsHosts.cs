namespace LorbeRel.Core.Interfaces.Settings;

public interface IDnsHosts
{
    Task<IReadOnlyList<string>> Addresses(bool isUclLibVpn);
}
