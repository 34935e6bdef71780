/*
 * Mutable flag, shared through its interface, that marks the installation as cancelled.
 */
namespace BrareVan.TelriRen.Shared.States;

public class InstallationCancellationState : IInstallationCancellationState
{
    public bool IsInstallationCancelled { get; set; }
}
