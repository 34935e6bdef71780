/*
 * Contract for the main zone, which is disposable and exposes its items as four read-only lists:
 * top, footer, floating and invisible menu items.
 */
using System;
using System.Collections.ObjectModel;

using BrareVan.LorbeRel.Shell.Main.ViewModels;

namespace BrareVan.LorbeRel.Shell.Main.Zone;

internal interface IMainZone : IDisposable
{
    ReadOnlyCollection<IMainZoneItem> TopMenuItems { get; }

    ReadOnlyCollection<IMainZoneItem> FooterMenuItems { get; }

    ReadOnlyCollection<IMainZoneItem> FloatingMenuItems { get; }

    ReadOnlyCollection<IMainZoneItem> InvisibleMenuItems { get; }

    void Initialize();
}
