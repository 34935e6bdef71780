/*
 * Runs after application startup to put the meshnet card into the layout's security suite zone. It
 * gets the zone from the layout manager, builds the card view and its view model through the zone
 * content factory with the service provider, and adds the result to the zone.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.ProductHub;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.SecuritySuite;
using BrareVan.LorbeRel.Meshnet.App.Views.Meshnet.SecuritySuite;

namespace BrareVan.LorbeRel.Meshnet.App.Configuration;

internal class SecuritySuiteZoneRegistrator : IAfterStartup
{
    private readonly ILayoutManager _layoutManager;
    private readonly IServiceProvider _serviceProvider;

    public SecuritySuiteZoneRegistrator(
        ILayoutManager layoutManager,
        IServiceProvider serviceProvider)
    {
        _layoutManager = layoutManager;
        _serviceProvider = serviceProvider;
    }

    /// <summary>
    /// Completes synchronously; the Task return only meets the IAfterStartup contract.
    /// </summary>
    public Task OnAfterStartup()
    {
        var securitySuiteZone = _layoutManager.GetSecuritySuiteZone();
        var decoratedMeshnetSecuritySuiteCard = SecuritySuiteZoneContentViewFactory
            .Create<MeshnetSecuritySuiteCardView, MeshnetSecuritySuiteCardViewModel>(
                new SecuritySuiteZoneProperties(6),
                _serviceProvider);

        securitySuiteZone.AddView(decoratedMeshnetSecuritySuiteCard);
        return Task.CompletedTask;
    }
}
