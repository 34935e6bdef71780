using System.Threading.Tasks;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Pause;

public interface IProPausedToastNotifier
{
    Task Show();

    Task Close();
}
