using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.LegacyConnection.Common.VPN;

// The second half of DisconnectedVpnManager, as in the newer copy (123).
public partial class DisconnectedVpnManager
{
    public Task Connect(VpnConnection connection, CancellationToken ct)
    {
        throw new NotImplementedException();
    }

    public Task DeInitialize()
    {
        throw new NotImplementedException();
    }
}
