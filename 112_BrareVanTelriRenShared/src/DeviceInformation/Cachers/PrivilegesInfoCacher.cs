/*
 * Checks whether the current Windows identity belongs to the built-in Administrators role, logs
 * the result and returns it.
 */
using System.Security.Principal;
using Microsoft.Extensions.Logging;
using BrareVan.TelriRen.Shared.DeviceInformation.Interfaces.Cachers;

namespace BrareVan.TelriRen.Shared.DeviceInformation.Cachers
{
    public class PrivilegesInfoCacher : IPrivilegesInfoCacher
    {
        private readonly ILogger<PrivilegesInfoCacher> _logger;

        public PrivilegesInfoCacher(ILogger<PrivilegesInfoCacher> logger)
        {
            _logger = logger;
        }

        public bool PopulateCache()
        {
            _logger.LogInformation("Executing admin rights check");
            
            // using disposes the identity when the method returns; the principal only wraps it for
            // the role query.
            using var windowsIdentity = WindowsIdentity.GetCurrent();
            var windowsPrincipal = new WindowsPrincipal(windowsIdentity);
            var userIsAdmin = windowsPrincipal.IsInRole(WindowsBuiltInRole.Administrator);

            _logger.LogInformation("User is admin set to {IsElevated}", userIsAdmin);

            return userIsAdmin;
        }
    }
}
