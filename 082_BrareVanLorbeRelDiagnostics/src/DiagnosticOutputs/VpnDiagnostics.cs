using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Diagnostics.DiagnosticOutputs;

/// <summary>
/// The VPN insights endpoint's answer as it is; a non-success status throws and the section shows
/// the failure.
/// </summary>
public class VpnDiagnostics(HttpClient httpClient, string vpnInfoEndpoint) : IDiagnostics
{
    public async Task<IEnumerable<string>> Output()
    {
        var response = await httpClient.GetAsync(vpnInfoEndpoint);
        response.EnsureSuccessStatusCode();
        return [(await response.Content.ReadAsStringAsync()).ToMarkdownJsonBlock()];
    }
}
