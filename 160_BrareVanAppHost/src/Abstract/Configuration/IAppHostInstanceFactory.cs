/*
 * Declares how the launcher gets the active hosted app configuration, one shared logger provider,
 * and an application host built for a root path, assembly and entry class.
 */
using BrareVan.AppHost.Core.Abstract.Hosting;
using BrareVan.AppHost.Core.Configuration;
using BrareVan.AppHost.Logging.Abstract;

namespace BrareVan.AppHost.Abstract.Configuration;

internal interface IAppHostInstanceFactory
{
    public HostedAppConfiguration ActiveConfiguration { get; }

    public IApplicationHost CreateApplicationHost(
        string rootPath,
        string applicationAssemblyName,
        string entryClassName);

    public IGenericLoggerProvider GetLoggerFactory();
}
