/*
 * Supplies placeholder WPF elements: each GetInstance call returns a new empty FrameworkElement,
 * and both disposal methods do nothing.
 */
using Instance = BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Instance;
using Wpf = System.Windows;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Main;

public class EmptyViewLocator : Instance.IInstanceLocator<Wpf.FrameworkElement>
{
    public Wpf.FrameworkElement GetInstance() => new();

    public void DisposeInstance() { }

    public void Dispose() { }
}
