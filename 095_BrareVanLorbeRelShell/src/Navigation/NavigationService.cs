/*
 * Navigates the shell to a screen given by view name or by instance. A name is first turned into a
 * Screen by the instance creator. Every path then reaches one private method, which activates the
 * screen in the shell's conductor and hands any argument over through
 * ArgumentInitializationHelper. Calls without an argument pass null, which the helper skips.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Shell.Navigation.ViewModel;
using BrareVan.LorbeRel.Shell.ViewModels;
using LorbeRel.Application.UIServices.Navigation;

namespace BrareVan.LorbeRel.Shell.Navigation;
internal sealed class NavigationService : INavigationService
{
    /// <summary>
    /// Typed as object, so the overloads without an argument bind to the generic private method
    /// with T = object; the null value makes the helper skip argument delivery.
    /// </summary>
    private const object? EmptyArg = null;

    private readonly IViewModelInstanceCreator _viewModelInstanceCreator;
    private readonly Func<IShellViewModel> _coreViewContainerAccessor;
    private readonly ILogger<NavigationService> _logger;

    public NavigationService(
        IViewModelInstanceCreator viewModelInstanceCreator,
        Func<IShellViewModel> coreViewContainerAccessor,
        ILogger<NavigationService> logger)
    {
        _viewModelInstanceCreator = viewModelInstanceCreator;
        _coreViewContainerAccessor = coreViewContainerAccessor;
        _logger = logger;
    }

    public Task NavigateTo(string viewName)
    {
        return NavigateTo(viewName, EmptyArg);
    }

    public async Task NavigateTo<T>(string viewName, T arg)
    {
        Screen screenInstance = _viewModelInstanceCreator.CreateInstance(viewName);
        await NavigateTo(screenInstance, arg);
    }

    public async Task NavigateTo(object viewModelInstance)
    {
        if (viewModelInstance is not Screen screen)
        {
            if (viewModelInstance == null)
            {
                throw new ArgumentNullException(nameof(viewModelInstance));
            }

            throw new ArgumentException($"Cannot use type {viewModelInstance.GetType()} for navigation");
        }
        await NavigateTo(screen, EmptyArg);
    }

    private async Task NavigateTo<T>(Screen screenInstance, T args)
    {
        if (screenInstance == null)
        {
            throw new ArgumentNullException(nameof(screenInstance));
        }

        if (_coreViewContainerAccessor == null)
        {
            throw new ArgumentNullException("coreViewContainerAccessor");
        }

        // The helper must subscribe to Activated before ActivateItemAsync raises it, so it is
        // created first and awaited only after activation.
        Task argumentsInitializationTask = ArgumentInitializationHelper.Create(screenInstance, args, _logger);
        await _coreViewContainerAccessor()
            .ActivateItemAsync(screenInstance);
        await argumentsInitializationTask;
    }
}
