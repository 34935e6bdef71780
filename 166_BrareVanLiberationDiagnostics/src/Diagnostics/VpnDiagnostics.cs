/*
 * Fetches the given endpoint with a GET and returns the whole response body as one output line; a
 * non-success status makes EnsureSuccessStatusCode throw HttpRequestException to the caller.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace BrareVan.Liberation.Diagnostics.Diagnostics;

public class VpnDiagnostics : IDiagnostics
{
    private readonly HttpClient httpClient;
    private readonly string vpnInfoEndpoint;

    public VpnDiagnostics(HttpClient httpClient, string vpnInfoEndpoint)
    {
        this.httpClient = httpClient;
        this.vpnInfoEndpoint = vpnInfoEndpoint;
    }

    public async Task<IEnumerable<string>> Output()
    {
        var response = await httpClient.GetAsync(vpnInfoEndpoint);
        response.EnsureSuccessStatusCode();
        var content = await response.Content.ReadAsStringAsync();

        return new string[] { content };
    }
}
