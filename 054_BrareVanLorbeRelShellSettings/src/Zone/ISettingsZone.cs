/*
 * Contract exposing a read-only collection of group container view models and an Initialize step.
 */
using System.Collections.Generic;
using BrareVan.LorbeRel.Shell.Settings.ViewModels;

namespace BrareVan.LorbeRel.Shell.Settings.Zone;

internal interface ISettingsZone
{
    IReadOnlyCollection<GroupContainerViewModel> Items { get; }

    void Initialize();
}
