/*
 * Contract for shell-launching a path, with or without arguments, normally or unelevated.
 */
namespace BrareVan.LorbeRel.DiagnosticsTool.Application.Services;

public interface IProcessLauncher
{
    void ShellExecute(string path);

    void ShellExecute(string path, string args);

    void ShellExecuteUnElevated(string path);

    void ShellExecuteUnElevated(string path, string args);
}
