/*
 * Activates the Window behind a Caliburn.Micro view model, optionally setting its WindowState
 * first; if the attached view is not a Window, both methods do nothing.
 */
using System.Windows;
using Caliburn.Micro;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Extensions;

public static class CaliburnExtensions
{
    public static void Focus(this ViewAware viewAware)
    {
        if (viewAware.GetView() is not Window window)
        {
            return;
        }

        window.Activate();
    }

    public static void Focus(this ViewAware viewAware, WindowState preferredState)
    {
        if (viewAware.GetView() is not Window window)
        {
            return;
        }

        window.WindowState = preferredState;
        window.Activate();
    }
}
