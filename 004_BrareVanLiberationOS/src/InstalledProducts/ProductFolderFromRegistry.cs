namespace BrareVan.Liberation.OS.InstalledProducts;

using BrareVan.Liberation.OS.WindowsRegistry;
using System.Linq;

public class ProductFolderFromRegistry : IProductFolderFromRegistry
{
    private readonly IRegistryManager _registryManager;
    private readonly string _installedProductsRegistryKey;
    private readonly string _productInstallLocationKey;

    public ProductFolderFromRegistry(IRegistryManager registryManager, string installedProductsRegistryKey, string productInstallLocationKey)
    {
        _registryManager = registryManager;
        _installedProductsRegistryKey = installedProductsRegistryKey;
        _productInstallLocationKey = productInstallLocationKey;
    }

    public string GetProductInstallPath(string productName)
    {
        var productKey = _installedProductsRegistryKey + @"\" + productName;
        // A missing value, or one that is not a string, yields the empty string, and RefreshPath
        // skips empty paths.
        var folderPath = _registryManager.GetLocalMachineRegistryValue(productKey, _productInstallLocationKey) as string;

        if (folderPath != null)
        {
            return DropVersionIfExtra(folderPath);
        }

        return "";
    }

    public string[] GetInstalledProducts() => _registryManager.GetLocalMachineSubKeys(_installedProductsRegistryKey);

    /*
        * Caller is trying to launch process from folder like:
        * C:\Program Files (x86)\Vendor\Product\10.3.927.0
        * However, in the registry, the installation folder points only
        * to folder with the product` name e.g. C:\Program Files (x86)\Vendor\Product
        * while the actual version is stored in subfolder.
        * To check whether current call is actually from the product dir, check if last folder is
        * really a version (X.Y.ZZZ) and, if yes, then remove version part of the path.
        * Should we find that last folder is not a version then the path is kept as it is.
        */
    public static string DropVersionIfExtra(string fullPath)
    {
        var folders = fullPath.Split('\\');

        // Version.TryParse needs two to four numeric parts, so a folder named "10" is not treated
        // as a version.
        return System.Version.TryParse(folders.Last(), out _)
            ? AddFinalBackslashIfNecessary(string.Join("\\", folders.Take(folders.Length - 1)))
            : AddFinalBackslashIfNecessary(fullPath);
    }

    private static string AddFinalBackslashIfNecessary(string fullPath)
    {
        if (string.IsNullOrEmpty(fullPath))
        {
            return "";
        }
        return fullPath[fullPath.Length - 1] == '\\' ? fullPath : $"{fullPath}\\";
    }
}
