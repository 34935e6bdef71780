using System.Collections.ObjectModel;
using BrareVan.TelriRen.Shared.Models;

namespace BrareVan.TelriRen.Shared.States;

public interface ISelectedProducts
{
    ReadOnlyCollection<Product> Products { get; }

    void Add(Product product);
}
