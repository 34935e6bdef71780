/*
 * Shared dialog types: an event handler delegate that returns an awaitable Task, button
 * identifiers, a close option key, and the popup and modal display kinds.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog;

public delegate Task AsyncEventHandler<in TEventArgs>(object sender, TEventArgs e)
    where TEventArgs : EventArgs;

public enum ButtonIndex
{
    Yes,
    No,
    Cancel
}

public enum ButtonOptionKeys
{
    Close
}

public enum DialogType
{
    Popup,
    Modal
}
