/*
 * Produces one CRLF-terminated line with the entry assembly's version and the process
 * architecture, such as X64, for the diagnostics output.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using BrareVan.Liberation.Configuration;
using BrareVan.Liberation.Diagnostics.Core;

namespace BrareVan.Liberation.Diagnostics.Diagnostics;

public class InstalledAppVersion : IDiagnostics
{
    public async Task<IEnumerable<string>> Output() => new[]
    {
        $"App version: {SandboxAssembliesCache.EntryAssemblyVersionObject()} ({RuntimeInformation.ProcessArchitecture})\r\n",
    };
}
