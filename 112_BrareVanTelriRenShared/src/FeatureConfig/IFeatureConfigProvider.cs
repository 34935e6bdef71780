using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.TelriRen.Shared.FeatureConfig;

public interface IFeatureConfigProvider
{
    Task<int> GetMinChromeVersionLorbeRelExt(CancellationToken ct = default);
    Task<int> GetMinFirefoxVersionLorbeRelExt(CancellationToken ct = default);
    Task<int> GetMinEdgeVersionLorbeRelExt(CancellationToken ct = default);
    Task<int> GetMinChromeVersionRalreRaExt(CancellationToken ct = default);
    Task<int> GetMinFirefoxVersionRalreRaExt(CancellationToken ct = default);
    Task<int> GetMinEdgeVersionRalreRaExt(CancellationToken ct = default);
    Task<bool> GetIsLocalizationEnabled(CancellationToken ct = default);
    Task<string> GetUsRegulationDataConsentCountries(CancellationToken ct = default);
    Task<string> GetPrivacyPolicyUrl(CancellationToken ct = default);
    Task<string> GetSmartBearPrivacyPolicyUrl(CancellationToken ct = default);
    Task<string> GetTermsOfServiceUrl(CancellationToken ct = default);
    Task<bool> GetDataConsentPopupEnabled(CancellationToken ct = default);
}
