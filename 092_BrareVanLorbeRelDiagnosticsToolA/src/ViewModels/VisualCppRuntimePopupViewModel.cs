/*
 * Popup offering to install the Visual C++ runtime or to download it manually. The link text is
 * the installer address for this machine's architecture. The install command awaits the installer,
 * which swallows its own errors, and then always closes the popup. The click handler opens the
 * address through the unelevated launcher.
 */
using CommunityToolkit.Mvvm.Input;
using BrareVan.LorbeRel.DiagnosticsTool.Application.Services;

namespace BrareVan.LorbeRel.DiagnosticsTool.Application.ViewModels;

public class VisualCppRuntimePopupViewModel : Caliburn.Micro.Screen
{
    private readonly IVisualCppRuntimeInstaller _visualCppRuntimeInstaller;

    public IAsyncRelayCommand InstallCommand { get; }

    public IAsyncRelayCommand CloseCommand { get; }

    public string LinkToRuntimeUrlText { get; set; }

    public VisualCppRuntimePopupViewModel(IVisualCppRuntimeInstaller visualCppRuntimeInstaller)
    {
        _visualCppRuntimeInstaller = visualCppRuntimeInstaller;
        LinkToRuntimeUrlText = _visualCppRuntimeInstaller.GetUrlToDownload();

        InstallCommand = new AsyncRelayCommand(async () =>
        {
            // TryInstallRuntime catches its failures internally, so the close below runs even when
            // the download or launch fails.
            await _visualCppRuntimeInstaller.TryInstallRuntime();
            await TryCloseAsync(true);
        });

        CloseCommand = new AsyncRelayCommand(() => TryCloseAsync(true));
    }
    
    public void OnVisualCppRuntimeClicked()
    {
        _visualCppRuntimeInstaller.DownloadVisualCppRuntime();
    }
}
