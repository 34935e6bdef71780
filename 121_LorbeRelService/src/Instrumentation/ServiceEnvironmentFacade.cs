/*
 * Resolves environment variables from the registry data of every Windows user rather than from the
 * service's own environment. It gathers all user SIDs, asks the registry facade for the variable
 * across them, logs the query at debug level and returns the result unchanged.
 */
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Interfaces.WindowsRegistry;
using LorbeRel.Infrastructure.Instrumentation;
using LorbeRel.Infrastructure.WindowsRegistry;

namespace LorbeRel.Service.Instrumentation
{
    public class ServiceEnvironmentFacade : EnvironmentFacade
    {
        private readonly ILogger _log;

        private readonly IRegistryFacade _registryFacade;

        private readonly IWindowsUserRepository _windowsUserRepository;

        public ServiceEnvironmentFacade(IWindowsUserRepository windowsUserRepository,
            IRegistryFacade registryFacade,
            ILogger<ServiceEnvironmentFacade> logger) : base(logger)
        {
            _windowsUserRepository = windowsUserRepository;
            _registryFacade = registryFacade;
            _log = logger;
        }

        public override string GetVariable(string variableName)
        {
            var sids = _windowsUserRepository.GetAllWindowsUsersSIDs();
            var res = _registryFacade.GetEnvironmentVariableForUsers(variableName, sids);
            _log.LogDebug("Querying environment variable for users [{users}]: {key} = {value}",
                sids, variableName, res);
            return res;
        }
    }
}
