/*
 * Wraps another INavigationService, logging each navigation request at debug level before
 * forwarding the call unchanged and returning its task.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using LorbeRel.Application.UIServices.Navigation;

namespace BrareVan.LorbeRel.Shell.Navigation.Logging;

internal class LoggingNavigationService(
    INavigationService decorated,
    ILogger<LoggingNavigationService> logger)
    : INavigationService
{
    public Task NavigateTo(string viewName)
    {
        logger.LogDebug("Navigating to {Name}", viewName);
        return decorated.NavigateTo(viewName);
    }

    public Task NavigateTo<T>(string viewName, T arg)
    {
        logger.LogDebug("Navigating to {Name}, with {@Args}", viewName, arg);
        return decorated.NavigateTo<T>(viewName, arg);
    }

    public Task NavigateTo(object viewModelInstance)
    {
        // A null instance makes GetType throw NullReferenceException here, before the wrapped
        // service is called.
        logger.LogDebug("Navigating to {Name}", viewModelInstance.GetType()?.Name);
        return decorated.NavigateTo(viewModelInstance);
    }
}
