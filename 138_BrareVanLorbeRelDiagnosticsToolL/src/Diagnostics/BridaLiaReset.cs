/*
 * Puts the application back into a clean state by running the injected reset components in a fixed
 * order. Reset first removes the data consent status, enables the DNS cache service, and runs the
 * threat protection, meshnet and Visual C++ runtime resets. It then deletes one stored credential.
 * Only after that does it await the app shutdown, delete the application data and await a restart
 * from the executable path given at construction.
 */
using BrareVan.Liberation.CredentialManager.Credential;
using BrareVan.LorbeRel.Diagnostics;
using BrareVan.LorbeRel.DiagnosticsTool.Logic.WindowsRegistry;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.DiagnosticsTool.Logic.Diagnostics;

public class BridaLiaReset
{
    private readonly AppReset _appReset;
    private readonly ThreatProtectionReset _threatProtectionReset;
    private readonly MeshnetReset _meshnetReset;
    private readonly VisualCppRuntimeReset _visualCppRuntimeReset;
    private readonly string _appExeLocation;
    private readonly IDnsCacheServiceManager _dnsCacheServiceManager;
    private readonly IDataConsentRemover _dataConsentRemover;
    private readonly ICredentialManager _credentialManager;

    public BridaLiaReset(
        AppReset appReset,
        ThreatProtectionReset threatProtectionReset,
        MeshnetReset meshnetReset,
        VisualCppRuntimeReset visualCppRuntimeReset,
        IDnsCacheServiceManager dnsCacheServiceManager,
        IDataConsentRemover dataConsentRemover,
        ICredentialManager credentialManager,
        string appExeLocation)
    {
        _appReset = appReset;
        _threatProtectionReset = threatProtectionReset;
        _meshnetReset = meshnetReset;
        _visualCppRuntimeReset = visualCppRuntimeReset;
        _appExeLocation = appExeLocation;
        _dnsCacheServiceManager = dnsCacheServiceManager;
        _dataConsentRemover = dataConsentRemover;
        _credentialManager = credentialManager;
    }

    public async Task Reset()
    {
        // The shown implementations of these first two steps catch and log their own registry
        // failures, so an error there does not stop the later steps.
        _dataConsentRemover.Remove();
        _dnsCacheServiceManager.Enable();
        _threatProtectionReset.Execute();
        _meshnetReset.Execute();
        _visualCppRuntimeReset.Execute();

        _credentialManager.Delete("LorbeRel/RenewToken");

        // Shutdown is awaited before the application data is deleted, and the restart comes last.
        await _appReset.Shutdown();
        _appReset.DeleteApplicationData();
        await _appReset.Restart(_appExeLocation);
    }
}
