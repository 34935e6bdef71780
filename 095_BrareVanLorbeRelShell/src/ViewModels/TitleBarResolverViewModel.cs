using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using BrareVan.LorbeRel.Shell.TitleBar.ViewModels;
using RalsaFen.Controls.Controls.TitleBar;
using BrareVan.UI.Aurora.Controls.Controls.Layout;
using LorbeRel.Application.ViewModels.Shell;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Shared;
using BrareVan.LorbeRel.Common.Extensions;

namespace BrareVan.LorbeRel.Shell.ViewModels;

/// <summary>
/// Conducts exactly one title bar at a time, the new or the old one, chosen by the
/// IsLeapDashboardEnabled feature flag and switched again whenever the flag changes on reload.
/// </summary>
public class TitleBarResolverViewModel(
    OldTitleBarViewModel oldTitleBarViewModel,
    ITitleBarViewModel titleBarViewModel,
    IOptionsMonitor<LorbeRelFeatureConfig> featureConfig,
    IDispatcher dispatcher,
    ILogger<TitleBarResolverViewModel> logger)
    : Conductor<IScreen>.Collection.OneActive, IDisposable
{
    /// <summary>
    /// Holds the flag value last applied, so a reload that leaves the flag unchanged does not
    /// reactivate the same title bar.
    /// </summary>
    private bool _isLeapDashboardEnabled;
    /// <summary>
    /// Subscribed on the first activation (a field initializer can't name an instance method);
    /// the listener is released in Dispose.
    /// </summary>
    private IDisposable? _fcChangeListener;

    /// <summary>
    /// Sets a specific layout for the title bar buttons, if the old TitleBar is being used.
    /// </summary>
    /// <param name="layout">The preferred layout to be used.</param>
    public void SetTitleBarButtonsLayout(TitleBarButtonsLayout layout)
    {
        // Forwarded even while the new title bar is shown, so the old one already has the layout
        // if the flag switches back.
        oldTitleBarViewModel.SetTitleBarButtonsLayout(layout);
    }

    /// <summary>
    /// Sets the variant for the <see cref="Controls.Layout.TopBar"/> component.
    /// </summary>
    /// <param name="variant">The variant.</param>
    /// <remarks>
    /// This only has an effect if the new title bar is being used, as designated by the LEAP_DASHBOARD_ENABLED feature flag.
    /// </remarks>
    public void SetTopBarVariant(TopBarVariant variant)
    {
        titleBarViewModel.SetTopBarVariant(variant);
    }

    /// <inheritdoc />
    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        _fcChangeListener ??= featureConfig.OnChange(OnConfigReload);
        await UpdateTitleBar(cancellationToken);
        await base.OnActivateAsync(cancellationToken);
    }

    private async Task UpdateTitleBar(CancellationToken cancellationToken)
    {
        // Recorded before activation so that OnConfigReload compares against the title bar being
        // shown.
        _isLeapDashboardEnabled = featureConfig.CurrentValue.IsLeapDashboardEnabled;
        IScreen viewModel = _isLeapDashboardEnabled
            ? titleBarViewModel
            : oldTitleBarViewModel;
        // In a OneActive conductor, activating one title bar deactivates the other.
        await ActivateItemAsync(viewModel, cancellationToken);
    }

    private void OnConfigReload(LorbeRelFeatureConfig obj)
    {
        // Reads CurrentValue rather than the argument, matching how UpdateTitleBar reads the flag.
        if (_isLeapDashboardEnabled == featureConfig.CurrentValue.IsLeapDashboardEnabled)
        {
            return;
        }
        // Reload callbacks can run off the UI thread, so activation is marshalled through the
        // dispatcher; failures are logged, not thrown.
        dispatcher.InvokeAsync(() => UpdateTitleBar(CancellationToken.None))
            .SafeIgnore(logger);
    }

    /// <summary>
    /// Dispose of any resources used by this class.
    /// </summary>
    public void Dispose()
    {
        _fcChangeListener?.Dispose();
    }
}
