/*
 * Serves the entry assembly's version over gRPC by reading it from the sandbox assemblies cache
 * provider.
 */
using System.Threading.Tasks;
using BrareVan.Communication.Pipes;
using BrareVan.Liberation.Configuration;
using LorbeRel.ServiceProxy.ServiceInfo;
using System;

namespace LorbeRel.Service.ServiceInfo
{
    public class ServiceVersionInformationGrpc : IServe<IServiceVersionInformationGrpc>, IServiceVersionInformationGrpc
    {
        private readonly ISandboxAssembliesCacheProvider _sandboxAssembliesCacheProvider;

        public ServiceVersionInformationGrpc(ISandboxAssembliesCacheProvider sandboxAssembliesCacheProvider)
        {
            _sandboxAssembliesCacheProvider = sandboxAssembliesCacheProvider;
        }

        /// <summary>
        /// The value is fetched synchronously and wrapped in a completed task, so the await adds no
        /// real asynchronous work.
        /// </summary>
        public async Task<Version> GetVersion()
        {
            return await Task.FromResult(_sandboxAssembliesCacheProvider.EntryAssemblyVersionObject());
        }
    }
}
