/*
 * Records one result state per installation component, exposed read-only.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using BrareVan.TelriRen.Shared.Models;

namespace BrareVan.TelriRen.Shared.States;

public class InstallationResult : IInstallationResult
{
    /// <summary>
    /// Static, so all instances share these entries; the wrapper below is a live view of them, not
    /// a copy.
    /// </summary>
    private static readonly Dictionary<InstallationComponent, InstallationResultState> _finishedInstallations = new();

    public ReadOnlyDictionary<InstallationComponent, InstallationResultState> FinishedInstallations { get; } = new(_finishedInstallations);

    public void Add(InstallationComponent component, InstallationResultState state)
    {
        // A second Add for the same component is ignored and the first state stays.
        if (_finishedInstallations.ContainsKey(component))
        {
            return;
        }

        _finishedInstallations.Add(component, state);
    }
}
