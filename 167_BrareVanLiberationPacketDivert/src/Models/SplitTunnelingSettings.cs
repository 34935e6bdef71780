/*
 * Bundles a split tunneling request: the mode, the affected apps, local and optional VPN
 * addresses, whitelisted apps and optional weights. Every property stays settable after
 * construction.
 */
using BrareVan.Liberation.OS.Processing;
using System.Collections.Generic;

namespace BrareVan.Liberation.PacketDivert.Models
{
    public class SplitTunnelingSettings
    {
        /// <summary>
        /// Only mode, app list and local addresses are required. VPN addresses, whitelist and both
        /// weights default to null.
        /// </summary>
        public SplitTunnelingSettings(
            SplitTunnelingMode splitTunnelingMode,
            IEnumerable<AppInfo> appList,
            IpAddressConfiguration localIpAddressConfiguration,
            IpAddressConfiguration vpnIpAddressConfiguration = null,
            IEnumerable<AppInfo> whitelistedAppList = null,
            byte? mainRuleWeight = default,
            short? sublayerWeight = default)
        {
            this.SplitTunnelingMode = splitTunnelingMode;
            this.AppList = appList;
            this.VpnIpAddressConfiguration = vpnIpAddressConfiguration;
            this.LocalIpAddressConfiguration = localIpAddressConfiguration;
            this.MainRuleWeight = mainRuleWeight;
            this.SublayerWeight = sublayerWeight;
            this.WhitelistedApps = whitelistedAppList;
        }

        public IpAddressConfiguration VpnIpAddressConfiguration { get; set; }

        public IpAddressConfiguration LocalIpAddressConfiguration { get; set; }

        public IEnumerable<AppInfo> AppList { get; set; }

        public SplitTunnelingMode SplitTunnelingMode { get; set; }

        /// <summary>
        /// The byte range 0 to 255 matches INDivertControl.GroupSetWeight, and the short sublayer
        /// weight matches SublayerSetWeight.
        /// </summary>
        public byte? MainRuleWeight { get; set; }

        public short? SublayerWeight { get; set; }

        public IEnumerable<AppInfo> WhitelistedApps { get; set; }
    }
}
