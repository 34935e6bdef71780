using LorbeRel.Core.Interfaces.Affiliates;
using Microsoft.Extensions.Configuration;

namespace LorbeRel.Application.Services.Affiliates;

/// <summary> The build's affiliate flags, from the "Affiliates" configuration section. </summary>
public class AffiliatesRepository : IAffiliatesRepository
{
    public AffiliatesRepository(IConfiguration configuration)
    {
        IsMeshnetBuild = configuration.GetValue<bool>("Affiliates:IsMeshnetBuild");
    }

    public bool IsMeshnetBuild { get; }
}
