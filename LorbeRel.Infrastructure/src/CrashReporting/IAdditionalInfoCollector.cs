namespace LorbeRel.Infrastructure.CrashReporting;

public interface IAdditionalInfoCollector
{
    Task<Dictionary<string, object>> Collect(Dictionary<string, object>? extraData = null);
}
