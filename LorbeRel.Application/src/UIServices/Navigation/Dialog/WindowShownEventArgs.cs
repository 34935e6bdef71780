using System;

namespace LorbeRel.Application.UIServices.Navigation.Dialog;

/// <summary>
/// Raised when a window opens or closes over the shell; ShouldShowOverlay says whether the shell dims.
/// </summary>
public class WindowShownEventArgs(bool shouldShowOverlay) : EventArgs
{
    public bool ShouldShowOverlay { get; } = shouldShowOverlay;
}
