using System.Net.Http.Json;
using LorbeRel.Core.Models.IP;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

namespace LorbeRel.Infrastructure.IP;

/// <summary>
/// Asks the IP insights API (its address from the "Api:IpInsightsUrl" setting) for the country of this
/// machine's public address; without that setting no lookup is made.
/// </summary>
public class ApiExternalIpProvider(IConfiguration configuration, ILogger<ApiExternalIpProvider> logger) : IIpProvider
{
    private static readonly HttpClient _httpClient = new();

    public async Task<IpInfo?> GetIspInformation(CancellationToken cancellationToken)
    {
        var url = configuration["Api:IpInsightsUrl"];
        if (string.IsNullOrEmpty(url))
            return null;

        try
        {
            return await _httpClient.GetFromJsonAsync<IpInfo>(url, cancellationToken);
        }
        catch (Exception e) when (e is HttpRequestException or System.Text.Json.JsonException)
        {
            logger.LogWarning(e, "IP insights lookup failed.");
            return null;
        }
    }
}
