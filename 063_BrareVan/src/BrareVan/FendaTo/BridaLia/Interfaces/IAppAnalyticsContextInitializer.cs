/*
 * Fills analytics context at startup, on login changes and per context type. Problems come back as
 * AnalyticsContextException values: a collection from the first two methods, and a single one from
 * Refresh for the IAnalyticsContext type T.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BrareVan.FendaTo.BridaLia.Enums.ExceptionCodes;

namespace BrareVan.FendaTo.BridaLia.Interfaces;

public interface IAppAnalyticsContextInitializer
{
    public Task<IReadOnlyCollection<AnalyticsContextException>> Initialize();
    public Task<IReadOnlyCollection<AnalyticsContextException>> OnUserChanged(bool isLoggedIn);
    public Task<AnalyticsContextException> Refresh<T>() where T: IAnalyticsContext;
}
