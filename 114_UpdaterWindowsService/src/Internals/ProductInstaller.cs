/*
 * Installs a product through the setup launcher and deletes the product's setup file afterwards,
 * whatever the outcome. Exceptions from the launcher are logged and reported as false instead of
 * propagating.
 */
using System;
using System.Threading.Tasks;
using Melranex.Logging;
using Melranex.Logging.Abstractions;
using UpdaterWindowsService.Data;
using UpdaterWindowsService.Interfaces.Internals;
using UpdaterWindowsService.Interfaces.Internals.IO;

namespace UpdaterWindowsService.Internals;

public class ProductInstaller : IProductInstaller
{
    private static readonly ILog _logger = LogProvider.GetCurrentClassLogger();

    private readonly ISetupLauncher _setupLauncher;
    private readonly IFileIO _fileIo;

    public ProductInstaller(ISetupLauncher setupLauncher, IFileIO fileIo)
    {
        _setupLauncher = setupLauncher;
        _fileIo = fileIo;
    }

    public async Task<bool> Install(ProductToInstall product)
    {
        try
        {
            return await _setupLauncher.LaunchSetup(product);
        }
        catch (Exception ex)
        {
            _logger.Error("Could not install product {productName}", ex, product.Name);
            return false;
        }
        finally
        {
            // This runs after success, failure or an exception, so another attempt needs a fresh
            // setup file. An exception thrown by Delete itself escapes this method.
            _fileIo.Delete(product.SetupPath);
        }
    }
}
