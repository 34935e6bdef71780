namespace BrareVan.LorbeRel.Security.UI.DataConsent.State;

public interface IConsentReader
{
    Contracts.DataConsent.DataConsent Consent { get; }
}
