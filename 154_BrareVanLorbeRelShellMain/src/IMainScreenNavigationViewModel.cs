/*
 * A Caliburn.Micro screen that also exposes a replaceable Func<bool> callback.
 */
using System;

namespace BrareVan.LorbeRel.Shell.Main;

public interface IMainScreenNavigationViewModel : Caliburn.Micro.IScreen
{
    Func<bool> CanShowMainScreenNotifications { get; set; }
}
