using LorbeRel.Core.Interfaces.Errors;

namespace LorbeRel.Infrastructure.CrashReporting;

/// <summary>
/// Joins the mandatory info of every report with the caller's extra data; the caller's keys win.
/// </summary>
public class AdditionalInfoCollector : IAdditionalInfoCollector
{
    private readonly IMandatoryAdditionalInfoProvider _mandatoryInfoProvider;

    public AdditionalInfoCollector(IMandatoryAdditionalInfoProvider mandatoryInfoProvider) =>
        _mandatoryInfoProvider = mandatoryInfoProvider;

    public async Task<Dictionary<string, object>> Collect(Dictionary<string, object>? extraData = null)
    {
        var info = new Dictionary<string, object>(await _mandatoryInfoProvider.GetAdditionalInfo());
        foreach (var (key, value) in extraData ?? [])
        {
            info[key] = value;
        }

        return info;
    }
}
