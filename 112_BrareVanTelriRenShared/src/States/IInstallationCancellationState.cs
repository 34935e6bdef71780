namespace BrareVan.TelriRen.Shared.States;

public interface IInstallationCancellationState
{
    bool IsInstallationCancelled { get; set; }
}
