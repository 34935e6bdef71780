/*
 * Collects settings setup steps against a service collection and a configuration manager through
 * chained calls. Plain sources go into the manager at once. Factory sources that need the built
 * service provider are stored and only turned into sources when AfterBuild runs, which appends
 * them to a given builder in registration order. Configure binds an options type to the whole
 * configuration or to a named section, and can attach a post-configure action.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.Infrastructure.Settings.Configuration
{
    public sealed class MelranexSettingsConfiguration
    {
        public readonly IServiceCollection Services;
        public readonly IConfigurationManager ConfigurationManager;

        /// <summary>
        /// Deferred factories kept in registration order; nothing reads them until AfterBuild.
        /// </summary>
        private readonly List<Func<IConfigurationManager, IServiceProvider, IConfigurationSource>> _configurationSourcesAfter;

        public MelranexSettingsConfiguration(IServiceCollection services, IConfigurationManager manager)
        {
            Services = services;
            ConfigurationManager = manager;
            _configurationSourcesAfter = new List<Func<IConfigurationManager, IServiceProvider, IConfigurationSource>>();
        }

        public MelranexSettingsConfiguration Add(Func<IConfigurationManager, IServiceProvider, IConfigurationSource> configurationSourceFactory)
        {
            _configurationSourcesAfter.Add(configurationSourceFactory);
            return this;
        }

        public MelranexSettingsConfiguration Add(IConfigurationSource source)
        {
            ConfigurationManager.Add(source);
            return this;
        }

        /// <summary>
        /// A null or empty sectionName binds the options to the whole manager, so
        /// Configure&lt;Foo&gt;() reads root keys while Configure&lt;Foo&gt;("Foo") reads only the
        /// keys under the Foo section.
        /// </summary>
        public MelranexSettingsConfiguration Configure<TOptions>(string? sectionName = null, Action<TOptions>? postConfigure = null)
            where TOptions : class
        {
            IConfiguration section = string.IsNullOrEmpty(sectionName)
                                ? ConfigurationManager
                                : ConfigurationManager.GetSection(sectionName);

            Services.Configure<TOptions>(section);
            if (postConfigure is not null)
            {
                Services.PostConfigure(postConfigure);
            }

            return this;
        }

        /// <summary>
        /// Must run once the service provider exists. Each factory is called on every call of this
        /// method, so calling it twice adds every deferred source twice.
        /// </summary>
        internal void AfterBuild(
            IServiceProvider provider,
            IConfigurationBuilder builder)
        {
            foreach (var configurationSource in _configurationSourcesAfter)
            {
                builder.Add(configurationSource(ConfigurationManager, provider));
            }
        }
    }
}
