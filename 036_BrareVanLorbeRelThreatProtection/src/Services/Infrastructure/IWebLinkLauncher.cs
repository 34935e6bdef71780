using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure;

public interface IWebLinkLauncher
{
    Task OpenThreatProtectionProCheckoutUcpUrl(CancellationToken ct);
}
