/*
 * Keeps the chosen products in insertion order; duplicates are allowed and callers get a read-only
 * view.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using BrareVan.TelriRen.Shared.Models;

namespace BrareVan.TelriRen.Shared.States;

public class SelectedProducts : ISelectedProducts
{
    private readonly List<Product> _products = new();

    public ReadOnlyCollection<Product> Products => _products.AsReadOnly();

    public void Add(Product product) => _products.Add(product);
}
