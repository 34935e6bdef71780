/*
 * Runs the installer for each selected product in sequence, then advances the wizard and announces
 * completion. Each installer gets a fresh Progress<int> whose callback turns the installer's 0 to
 * 100 value into an overall percentage and publishes it as InstallationProgressed. After each
 * product, the finished base grows by 100, so the overall value keeps rising across the product
 * list. An unknown product throws and stops the loop before the wizard step changes.
 */
using System;
using System.Threading.Tasks;
using MediatR;
using BrareVan.TelriRen.Shared.Extensions;
using BrareVan.TelriRen.Shared.Models;
using BrareVan.TelriRen.Shared.Requests;
using BrareVan.TelriRen.Shared.States;
using BrareVan.TelriRen.WizardSteps.Steps.Installation.Apps;
using BrareVan.TelriRen.WizardSteps.Steps.Installation.Extensions.Installers;

namespace BrareVan.TelriRen.WizardSteps.Steps.Installation.InstallationHandling;

internal class ProductInstaller : IProductInstaller
{
    private readonly ISelectedProducts _selectedProducts;
    private readonly ILorbeRelInstaller _lorbeRelInstaller;
    private readonly IRalreRaExtensionInstaller _ralreRaExtensionInstaller;
    private readonly ILorbeRelExtensionInstaller _lorbeRelExtensionInstaller;
    private readonly IMediator _mediator;

    public ProductInstaller(
        ISelectedProducts selectedProducts,
        ILorbeRelInstaller lorbeRelInstaller,
        IRalreRaExtensionInstaller ralreRaExtensionInstaller,
        ILorbeRelExtensionInstaller lorbeRelExtensionInstaller,
        IMediator mediator)
    {
        _selectedProducts = selectedProducts;
        _lorbeRelInstaller = lorbeRelInstaller;
        _ralreRaExtensionInstaller = ralreRaExtensionInstaller;
        _lorbeRelExtensionInstaller = lorbeRelExtensionInstaller;
        _mediator = mediator;
    }

    public async Task Start()
    {
        await InstallSelected();
    }

    private async Task InstallSelected()
    {
        int totalProgress = 0;
        int numberOfProductsInstalled = 0;

        // Products are installed in the order the collection yields them. Each installer is
        // awaited before the next one starts.
        foreach (var product in _selectedProducts.Products)
        {
            switch (product)
            {
                case Product.LorbeRel:
                    await _lorbeRelInstaller.InstallAsync(GetProgress(totalProgress));
                    break;
                case Product.ChromiumExtension:
                    await _lorbeRelExtensionInstaller.InstallAsync(GetProgress(totalProgress));
                    break;
                case Product.FirefoxExtension:
                    await _ralreRaExtensionInstaller.InstallAsync(GetProgress(totalProgress));
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            numberOfProductsInstalled++;
            // The base given to the next product's progress is 100 per finished product, for
            // example 200 after two products.
            totalProgress = numberOfProductsInstalled * 100;
        }

        // The finished notification is published only after the step-change request returns. Its
        // task is passed to SafeIgnore rather than awaited.
        await _mediator.Send(new ChangeWizardStep()).ConfigureAwait(false);
        _mediator.Publish(new InstallationFinished()).SafeIgnore();
    }

    private Progress<int> GetProgress(int totalProgress)
    {
        var progress = new Progress<int>();
        int lastProgress = 0;

        progress.ProgressChanged += async (_, value) =>
        {
            // Repeated values are skipped, so a duplicate report does not publish again.
            if (lastProgress == value)
            {
                return;
            }
            lastProgress = value;

            // For example, with three products, the second one at 50 gives (100 + 50) / 3 = 50
            // percent overall. Integer division truncates the result.
            int cumulative = (totalProgress + value) / _selectedProducts.Products.Count;

            await _mediator.Publish(new InstallationProgressed(cumulative));
        };
        return progress;
    }
}
