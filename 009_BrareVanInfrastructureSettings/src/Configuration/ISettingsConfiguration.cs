/*
 * Declares a chainable contract for registering settings migrations by id through factory
 * delegates, and for producing a configuration source from a configuration manager.
 */
using System;

using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.Infrastructure.Settings.Migrations;

namespace BrareVan.Infrastructure.Settings.Configuration
{
    public interface ISettingsConfiguration
    {
        ISettingsConfiguration AddMigration(Guid id, Func<IMigration> func);
        IConfigurationSource Build(IConfigurationManager builder);
    }
}
