/*
 * Lists the drivers in the Windows driver store by running pnputil with /enum-drivers through the
 * base class helper.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Diagnostics.Internal.Abstract;

namespace BrareVan.LorbeRel.Diagnostics.DiagnosticOutputs;

public class DriverStoreDiagnostics : PnpUtilDiagnosticsBase, IDiagnostics
{
    public async Task<IEnumerable<string>> Output() =>
        await ExecutePnpUtil("/enum-drivers");
}
