/*
 * Zones are keyed containers of views; the generic form adds views with typed properties, or a T
 * directly.
 */
using System.Windows;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions;

public interface IZone
{
    string Key { get; }
    void RemoveView(FrameworkElement view);
}

public interface IZone<in T> : IZone
    where T : class
{
    void AddView(FrameworkElement view, T viewProperties);
    void AddView(T view);
}
