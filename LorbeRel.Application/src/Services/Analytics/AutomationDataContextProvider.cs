using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.FendaTo.BridaLia.Models;
using Microsoft.Extensions.Configuration;

namespace LorbeRel.Application.Services.Analytics;

/// <summary>
/// The test-automation context attached to analytics events: the "AutomationData" section
/// (InstanceId, EventId, TestId, Namespace) that an automated run sets; none in an ordinary run.
/// </summary>
public class AutomationDataContextProvider : IAutomationDataContextProvider
{
    private readonly IConfiguration _configuration;

    public AutomationDataContextProvider(IConfiguration configuration)
    {
        _configuration = configuration;
    }

    public AutomationDataContext? GetAutomationDataContext()
    {
        var section = _configuration.GetSection("AutomationData");
        return string.IsNullOrEmpty(section["TestId"])
            ? null
            : new AutomationDataContext(section["InstanceId"] ?? string.Empty, section["EventId"] ?? string.Empty,
                section["TestId"]!, section["Namespace"] ?? string.Empty);
    }
}
