/*
 * Contract with three parameterless window operations: constrain, clear constraints and set the
 * default size.
 */
namespace BrareVan.LorbeRel.Shell.Abstractions;

public interface IShellWindowController
{
    void ConstrainWindow();

    void ClearConstraints();

    void SetDefaultWindowSize();
}
