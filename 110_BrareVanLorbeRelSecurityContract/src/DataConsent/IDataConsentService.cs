/*
 * Contract exposing the current data consent and asynchronously storing new privacy preferences.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Security.Contracts.DataConsent
{
    public interface IDataConsentService
    {
        DataConsent Consent { get; }

        Task Store(PrivacyPreferences privacyPreferences);
    }
}
