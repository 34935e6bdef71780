namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Features.AdAndTrackerBlocker;

public interface IWithRedirect<out T>
{
    T WithRedirect(string redirectUrl);
}
