/*
 * Lists the analytics event kinds; their implicit numeric values count up from 0 in declaration
 * order.
 */
namespace BrareVan.LorbeRel.Connection.Providers.CalroRio.Implementation;

public enum LiberationVpnAnalyticsEventType
{
    ConnectionStepReached,
    TelioStart,
    ApplyDns,
    ApplyIps,
    TelioDependenciesLoad,
    MagicDns,
    SuccessfullyRetriedSettingUpAdapter
}
