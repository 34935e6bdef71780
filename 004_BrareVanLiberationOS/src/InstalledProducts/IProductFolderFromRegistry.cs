/*
 * Contract listing installed product names and resolving a product's install path.
 */
namespace BrareVan.Liberation.OS.InstalledProducts;

public interface IProductFolderFromRegistry
{
    string GetProductInstallPath(string productName);
    string[] GetInstalledProducts();
}
