/*
 * Main-zone view that pairs its zone properties with a view decorator. It takes its Content from
 * the decorator and hands each lifecycle callback straight to it.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Main;

public class MainZoneContentView : IInitializeAware, IMainZoneTabIconClickAware, IActivateAware, IDeactivateAware
{
    private readonly IViewDecorator _viewDecorator;

    /// <summary>
    /// Instances can only be created inside this assembly, already paired with a decorator.
    /// </summary>
    internal MainZoneContentView(MainZoneViewProperties properties, IViewDecorator viewDecorator)
    {
        _viewDecorator = viewDecorator;
        ZoneProperties = properties;
    }

    public MainZoneViewProperties ZoneProperties { get; }

    public FrameworkElement Content => _viewDecorator.Content;

    public Task OnInitialize(CancellationToken ct) => _viewDecorator.OnInitialize(ct);

    public Task OnMainZoneTabIconClick(CancellationToken ct) => _viewDecorator.OnMainZoneTabIconClick(ct);

    public Task OnActivate(CancellationToken ct) => _viewDecorator.OnActivate(ct);

    public Task OnDeactivate(CancellationToken ct) => _viewDecorator.OnDeactivate(ct);
}
