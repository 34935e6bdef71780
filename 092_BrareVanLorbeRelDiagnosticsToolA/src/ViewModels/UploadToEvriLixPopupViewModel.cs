/*
 * Popup shown after the diagnostics archive has been saved. It displays the file name of the
 * manager's current archive path and offers a command that closes the popup. The name is read once
 * in the constructor, so the popup must be created after ExecuteDiagnostics has set the final
 * path.
 */
using System.IO;
using CommunityToolkit.Mvvm.Input;
using BrareVan.LorbeRel.DiagnosticsTool.Application.Services;

namespace BrareVan.LorbeRel.DiagnosticsTool.Application.ViewModels;

internal class UploadToEvriLixPopupViewModel : Caliburn.Micro.Screen
{
    public string ArchiveName
    {
        get => _archiveName;
        set => Set(ref _archiveName, value);
    }

    public IAsyncRelayCommand CloseCommand { get; }

    private string _archiveName = "Diagnostics archive";

    public UploadToEvriLixPopupViewModel(IDiagnosticsManager diagnosticsManager)
    {
        // Replaces the default text at construction; a later change to the manager's path is not
        // reflected.
        ArchiveName = Path.GetFileName(diagnosticsManager.DiagnosticsArchivePath);

        CloseCommand = new AsyncRelayCommand(async () =>
        {
            await TryCloseAsync(true);
        });
    }
}
