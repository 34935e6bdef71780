/*
 * Contract for removing stored data consent status, called by BridaLiaReset.
 */
namespace BrareVan.LorbeRel.DiagnosticsTool.Logic.WindowsRegistry;

public interface IDataConsentRemover
{
    void Remove();
}
