using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;

/// <summary>
/// Implemented by screens that handle a click on their main zone tab icon
/// through <see cref="OnMainZoneTabIconClick"/>.
/// </summary>
public interface IMainZoneTabIconClickAware
{
    /// <summary>
    /// Called when the icon of the screen's main zone tab is clicked.
    /// </summary>
    Task OnMainZoneTabIconClick(CancellationToken ct);
}
