/*
 * Starts external programs for the tool, either through the operating system shell or without
 * elevation by means of a system utility. The single-argument overloads pass an empty argument
 * string.
 */
using BrareVan.Liberation.OS;
using System.Diagnostics;

namespace BrareVan.LorbeRel.DiagnosticsTool.Application.Services;

internal class ProcessLauncher : IProcessLauncher
{
    public void ShellExecute(string path)
    {
        ShellExecute(path, string.Empty);
    }

    public void ShellExecute(string path, string args)
    {
        // Disposing only releases this process handle; the started program keeps running and is
        // not awaited.
        using var process = new Process();
        // Shell execution lets the operating system pick the handler, so the path may be a
        // document or a web address as well as an executable.
        process.StartInfo.UseShellExecute = true;
        process.StartInfo.FileName = path;
        process.StartInfo.Arguments = args;
        process.Start();
    }

    public void ShellExecuteUnElevated(string path)
    {
        ShellExecuteUnElevated(path, string.Empty);
    }

    public void ShellExecuteUnElevated(string path, string args)
    {
        SystemUtility.ExecuteProcessUnElevated(path, args);
    }
}
