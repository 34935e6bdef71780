using Microsoft.Extensions.DependencyInjection;
using BrareVan.FendaTo.AlriTra.ServiceCollection;

namespace BrareVan.FendaTo.AlriTra.Configuration;

/// <summary>
/// Provides configuration functionality for fendato
/// </summary>
public class FendaToConfigurationBuilder
{
    /// <summary>
    /// The builder only holds the collection; each call to it registers something more.
    /// </summary>
    public FendaToConfigurationBuilder(IServiceCollection services)
    {
        Services = services;
    }

    internal IServiceCollection Services { get; }

    /// <summary>
    /// Configures the Fendato options using a specified section.
    /// </summary>
    /// <param name="section">The section to bind the configuration from.</param>
    /// <returns>The current <see cref="FendaToConfigurationBuilder"/> instance for chaining.</returns>
    public FendaToConfigurationBuilder ConfigureFrom(string section)
    {
        // Binds FendatoOptions from the named configuration section each time it is called, so
        // calling it twice adds a second binding.
        Services.AddOptions<FendatoOptions>().BindConfiguration(section);
        return this;
    }
}
