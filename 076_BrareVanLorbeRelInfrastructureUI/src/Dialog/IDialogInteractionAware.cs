/*
 * Receives dialog interactions as DialogArgs through an awaitable callback.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog;

public interface IDialogInteractionAware
{
    Task OnInteraction(DialogArgs args);
}
