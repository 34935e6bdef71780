using moose.bridalia;
using BrareVan.FendaTo.Core.Enums;

namespace BrareVan.FendaTo.BridaLia.Internal;

internal static class AnalyticsResultHelper
{
    /// <summary>
    /// Every Ok result, including an already-started tracker, counts as success; any result not
    /// listed maps to Unknown.
    /// </summary>
    public static BridaLiaAnalyticsResult ParseInitResult(InitResult result)
    {
        return result switch
        {
            InitResult.OkAlreadyStarted => BridaLiaAnalyticsResult.Success,
            InitResult.OkEmptyContext => BridaLiaAnalyticsResult.Success,
            InitResult.OkExistingContext => BridaLiaAnalyticsResult.Success,
            InitResult.ErrInternal => BridaLiaAnalyticsResult.InternalError,
            InitResult.ErrSqLite => BridaLiaAnalyticsResult.SQLiteConnectError,
            _ => BridaLiaAnalyticsResult.Unknown,
        };
    }
}
