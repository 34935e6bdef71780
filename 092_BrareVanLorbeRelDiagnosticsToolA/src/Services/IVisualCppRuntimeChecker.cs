/*
 * Contract that decides, with no inputs, whether a popup should be shown.
 */
namespace BrareVan.LorbeRel.DiagnosticsTool.Application.Services;

public interface IVisualCppRuntimeChecker
{
    bool ShouldShowPopup();
}
