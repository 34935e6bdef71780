namespace LorbeRel.Core.Models.Servers;

public interface IVpnServerQueryHelper
{
    bool ChangeIntoStandardIfDedicatedIpExpired(ref VpnServerQuery query);

    bool ChangeIntoStandardIfDedicatedServerExpired(ref VpnServerQuery query);
}
