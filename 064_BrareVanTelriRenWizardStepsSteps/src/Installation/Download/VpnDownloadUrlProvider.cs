/*
 * Builds the ResourceUri for the setup download. The default URL comes from a startup argument
 * when one is given, and otherwise from the fixed domain, subdomain and path. The retry URL takes
 * the next domain from the domain container and reuses the default subdomain and path. Both cases
 * that do not use the argument append a setup file name chosen from the device's architecture and
 * Windows version.
 */
using System;
using System.Runtime.InteropServices;
using BrareVan.TelriRen.Shared.DeviceInformation;
using BrareVan.TelriRen.Shared.Http;
using BrareVan.TelriRen.Shared.LibNudler;
using BrareVan.TelriRen.Shared.Startup;

namespace BrareVan.TelriRen.WizardSteps.Steps.Installation.Download
{
    internal class VpnDownloadUrlProvider : IVpnDownloadUrlProvider
    {
        private const string DefaultSubdomain = "downloads";
        private const string DefaultDomain = "cdn.example";

        private const string DefaultPath = "apps/windows/LorbeRel/latest/";
        private const string DefaultSetupName = "LorbeRelInstall.exe";
        private const string OldVersionX86DownloadName = "LorbeRelSetup_x86.exe";
        private const string OldVersionX64DownloadName = "LorbeRelSetup_x64.exe";
        private const string ArmVersionDownloadName = "arm64/LorbeRelInstall.exe";

        private readonly IStartupArgumentsAccessor _startupArgumentsAccessor;
        private readonly IDomainContainer _container;
        private readonly IDeviceInformationCacheProvider _deviceInformationCacheProvider;

        public VpnDownloadUrlProvider(IStartupArgumentsAccessor startupArgumentsAccessor, 
            IDomainContainer container,
            IDeviceInformationCacheProvider deviceInformationCacheProvider)
        {
            _startupArgumentsAccessor = startupArgumentsAccessor;
            _container = container;
            _deviceInformationCacheProvider = deviceInformationCacheProvider;
        }

        public ResourceUri GetRetryUrl()
        {
            var domain = _container.GetNewDomain();
            // A null domain means the container has nothing left, and null is returned, so callers
            // must check before downloading.
            if (domain == null)
            {
                return null;
            }

            return new ResourceUri(domain) { Subdomain = DefaultSubdomain , Path = DefaultPath + GetArchSpecificSetupName()};
        }

        public ResourceUri GetDefaultDownloadUrl()
        {
            var lorbeRelDownloadUrl = _startupArgumentsAccessor.Arguments.LorbeRelDownloadUrl;
            if (!String.IsNullOrEmpty(lorbeRelDownloadUrl))
            {
                // A full URL recommended for testing and user setups
                var uri = new Uri(lorbeRelDownloadUrl);
                // The argument must be an absolute URL or the Uri constructor throws. Only host,
                // path, scheme and port are copied, so no subdomain is set and any query string is
                // dropped.
                return new ResourceUri(uri.Host) { Path = uri.AbsolutePath, Scheme = uri.Scheme, Port = uri.Port };
            }
            
            return new ResourceUri(DefaultDomain) { Subdomain = DefaultSubdomain, Path =DefaultPath + GetArchSpecificSetupName() };
        }

        /// <summary>
        /// Checks run in order and the first match wins. x86 always gets the old x86 setup. Any
        /// Windows 7 or 8 machine then gets the old x64 setup, ARM64 ones included. ARM64 on later
        /// Windows gets the file under the arm64 folder. An x64 machine on later Windows gets
        /// apps/windows/LorbeRel/latest/LorbeRelInstall.exe.
        /// </summary>
        private string GetArchSpecificSetupName()
        {
            if (IsX86Architecture())
            {
                return OldVersionX86DownloadName;
            }

            if (_deviceInformationCacheProvider.OS.IsWin7OrWin8)
            {
                return OldVersionX64DownloadName;
            }

            if (IsArm64Architecture())
            {
                return ArmVersionDownloadName;
            }

            return DefaultSetupName;
        }

        private bool IsX86Architecture()
        {
            return _deviceInformationCacheProvider.Architecture == Architecture.X86;
        }

        private bool IsArm64Architecture()
        {
            return _deviceInformationCacheProvider.Architecture == Architecture.Arm64;
        }
    }
}
