/*
 * Supplies the current user from the CurrentSystemUser value in the threat protection settings
 * instead of querying the machine. The SID is derived from that stored name by translating it
 * through NTAccount.
 */
using System.Management;
using System.Security.Principal;
using ThreatProtectionService.Core.Interfaces.Settings;
using ThreatProtectionService.Infrastructure.Interfaces;
using ThreatProtectionService.Infrastructure.Windows;

namespace ThreatProtectionService.Infrastructure
{
    public class LoggedOnUserFromThreatProtectionSettings : ILoggedOnUser
    {
        private readonly IThreatProtectionSettings _settings;

        public LoggedOnUserFromThreatProtectionSettings(IThreatProtectionSettings settings)
        {
            _settings = settings;
        }

        /// <summary>
        /// NTAccount.Translate throws IdentityNotMappedException when the stored name matches no
        /// account.
        /// </summary>
        public string GetUserSID()
        {
            return new NTAccount(GetUsername())
                .Translate(typeof(SecurityIdentifier))
                .ToString();
        }

        public string GetUsername()
        {
            return _settings.Get().CurrentSystemUser;
        }
    }
}
