/*
 * Shell view model contract: overlay color flag, main-view check, and asynchronous Caliburn.Micro
 * screen activation with optional cancellation.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;

namespace BrareVan.LorbeRel.Shell.ViewModels;

public interface IShellViewModel
{
    public bool ShowOverlayColor { get; set; }
    public bool IsMainViewActive();

    public Task ActivateItemAsync(IScreen item, CancellationToken ct = default);
}
