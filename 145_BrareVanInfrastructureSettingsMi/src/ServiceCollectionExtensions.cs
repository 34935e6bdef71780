/*
 * Registers an XML file as a configuration source for migration; a missing file is not an error,
 * and the file is not reloaded when it changes.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Configuration.Xml;
using BrareVan.Infrastructure.Settings.Sqlite.Migrations;

namespace BrareVan.Infrastructure.Settings.Migration.Xml.Extensions;

public static class ServiceCollectionExtensions
{
    public static MigrationConfigurationBuilder FromXml(this MigrationConfigurationBuilder builder, string path)
    {
        var fileSource = Build(path);
        return builder.AddConfigurationSourceMigration(fileSource);
    }

    private static XmlConfigurationSource Build(string path)
    {
        // With Optional set, a missing file loads as no settings instead of failing.
        var fileSource = new XmlConfigurationSource
        {
            ReloadOnChange = false,
            Optional = true,
            Path = path
        };

        // A rooted path gets a physical file provider for its folder, and Path becomes just the
        // file name.
        fileSource.ResolveFileProvider();
        return fileSource;
    }
}
