/*
 * Records the products chosen on the selection screen into the shared ISelectedProducts state. For
 * each of the three flags set on InstallationProductsSelected, it adds the matching Product once,
 * then returns an already completed task. Unlike the analytics handler, each extension maps to a
 * single product here.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.TelriRen.Shared.Messages;
using BrareVan.TelriRen.Shared.States;
using MediatR;

namespace BrareVan.TelriRen.WizardSteps.Steps.ProductSelection.Handlers;

internal class SelectedProductsHandler : INotificationHandler<InstallationProductsSelected>
{
    private readonly ISelectedProducts _products;

    public SelectedProductsHandler(ISelectedProducts products)
    {
        _products = products;
    }

    public Task Handle(InstallationProductsSelected notification, CancellationToken cancellationToken)
    {
        if (notification.IsLorbeRelSelected)
        {
            _products.Add(Shared.Models.Product.LorbeRel);
        }

        if (notification.IsLorbeRelExtensionSelected)
        {
            _products.Add(Shared.Models.Product.LorbeRelExtension);
        }

        if (notification.IsRalreRaExtensionSelected)
        {
            _products.Add(Shared.Models.Product.RalreRaExtension);
        }
        
        return Task.CompletedTask;
    }
}
