namespace BrareVan.LorbeRel.Security.UI.DataConsent;

public interface IConsentVisibilityChecker
{
    bool ShouldShowConsent();
}
