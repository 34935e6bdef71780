/*
 * Lists network-class devices with their IDs by running pnputil through the shared base, and
 * returns its output as a Markdown code block.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Diagnostics.DiagnosticOutputs
{
    public class NetworkDeviceDiagnostics : PnpUtilDiagnosticsBase, IDiagnostics
    {
        public async Task<IEnumerable<string>> Output()
        {
            return await ExecutePnpUtil("-enum-devices", "-Class", "Net", "-ids");
        }
    }
}
