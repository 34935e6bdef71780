/*
 * Runs the registered analytics context sources against one shared context and collects failures
 * for each source instead of throwing them. Initialize calls Set on every IAnalyticsContext.
 * OnUserChanged calls OnLogin or OnLogout on every IUserAnalyticsContext. Refresh calls Set on a
 * single source type. Each call resolves its sources from a new DI scope that is disposed when the
 * call ends. All sources receive the same injected IBridaLiaContext.
 */
using BrareVan.FendaTo.BridaLia.Extensions;
using BrareVan.FendaTo.BridaLia.Interfaces;
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.FendaTo.BridaLia;

internal sealed class AppAnalyticsContextInitializer(
    IServiceProvider serviceProvider,
    IBridaLiaContext context) : IAppAnalyticsContextInitializer
{
    private readonly IServiceProvider _serviceProvider = serviceProvider;
    private readonly IBridaLiaContext _context = context;

    public Task<IReadOnlyCollection<AnalyticsContextException>> Initialize()
    {
        return RunAll<IAnalyticsContext>((source, context) => source.Set(context));
    }

    public Task<IReadOnlyCollection<AnalyticsContextException>> OnUserChanged(bool isLoggedIn)
    {
        return RunAll<IUserAnalyticsContext>((source, context) =>
            isLoggedIn
                ? source.OnLogin(context)
                : source.OnLogout(context));
    }

    /// <summary>
    /// Returns null on success. A missing registration comes back as an exception result rather
    /// than being thrown.
    /// </summary>
    public async Task<AnalyticsContextException?> Refresh<T>()
        where T : IAnalyticsContext
    {
        using var scope = _serviceProvider.CreateScope();
        var source = scope.ServiceProvider.GetService<T>();
        if (source is null)
        {
            return new AnalyticsContextException(
                typeof(T).TryGetName(),
                new InvalidOperationException(
                    $"No registered {nameof(IAnalyticsContext)} of type '{typeof(T).TryGetName()}'."));
        }

        try
        {
            await source.Set(_context);
        }
        catch (Exception exception)
        {
            return new AnalyticsContextException(source.GetType().TryGetName(), exception);
        }

        return null;
    }

    /// <summary>
    /// Sources run one at a time in resolution order, and a failure is recorded while the loop
    /// continues. An empty result therefore means every source succeeded or none was registered.
    /// </summary>
    private async Task<IReadOnlyCollection<AnalyticsContextException>> RunAll<T>(
        Func<T, IBridaLiaContext, Task> action)
    {
        using var scope = _serviceProvider.CreateScope();
        List<AnalyticsContextException> exceptions = [];
        var sources = scope.ServiceProvider.GetServices<T>();
        foreach (var source in sources)
        {
            try
            {
                await action(source, _context);
            }
            catch (Exception exception)
            {
                exceptions.Add(new AnalyticsContextException(source.GetType().TryGetName(), exception));
            }
        }

        return exceptions;
    }
}
