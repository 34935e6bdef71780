/*
 * Binds FendatoOptions from the given configuration, then PostConfigure overwrites two lists, so
 * they end up with fixed values whatever the configuration supplied.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using static BrareVan.FendaTo.AlriTra.ServiceCollection.FendatoOptions;

namespace BrareVan.LorbeRel.FendaTo.Extensions;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddFendaTo(
        this IServiceCollection services,
        IConfiguration configuration)
    {
        return services.Configure<BrareVan.FendaTo.AlriTra.ServiceCollection.FendatoOptions>(configuration)
            .PostConfigure<BrareVan.FendaTo.AlriTra.ServiceCollection.FendatoOptions>(options =>
                {
                    // Post-configure actions run after all Configure calls, so these wildcard
                    // context paths replace any configured DeveloperContextPaths instead of being
                    // merged with them.
                    options.DeveloperContextPaths = new List<string> {
                            "application.*", "device.*", "user.bridalia.*"
                    };

                    // A single key and value tuple that likewise replaces any configured list.
                    options.DebugEventsNameSpaces = new List<(string, object)> {
                        ("namespace", "lorberel-windows")
                    };
                });
    }
}
