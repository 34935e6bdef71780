using System.Collections.ObjectModel;
using BrareVan.TelriRen.Shared.Models;

namespace BrareVan.TelriRen.Shared.States;

public interface IInstallationResult
{
    ReadOnlyDictionary<InstallationComponent, InstallationResultState> FinishedInstallations { get; }

    void Add(InstallationComponent component, InstallationResultState state);
}
