/*
 * Immutable message; ShellViewModel maps Enable to showing or hiding its overlay.
 */
namespace BrareVan.LorbeRel.DiagnosticsTool.Application.ViewModels;

public sealed class DimScreenMessage
{
    public DimScreenMessage(bool enable)
    {
        Enable = enable;
    }

    public bool Enable { get; }
}
