using System.Collections.Generic;
using BrareVan.LorbeRel.NetworkConfiguration.Utilities;

namespace DraviRel.Telio.Entities.TelioFeatures
{
    /// <summary>
    /// Collects engine features as a key-to-object map, which BuildJsonConfig serializes into one
    /// JSON object. Adding the same feature twice replaces the earlier value.
    /// </summary>
    public class TelioFeaturesBuilder
    {
        private readonly SettingsBuilder _features = SettingsBuilder.New();

        /// <summary>
        /// Add lana event/analytics
        /// </summary>
        /// <param name="isProd">Which event server is used (testing or production)</param>
        public TelioFeaturesBuilder AddLana(string eventPath, bool isProd)
        {
            _features.AddValue("lana", new TelioLanaFeature(eventPath, isProd));
            return this;
        }

        /// <summary>
        /// Specifies NURSE feature.
        /// </summary>
        /// <param name="qosFeature">Quality of service features</param>
        public TelioFeaturesBuilder AddNurse(string fingerprint, Dictionary<string, object>? qosFeature, int initialHeartbeatInterval, int heartbeatInterval)
        {
            // A null qosFeature leaves out the "qos" key instead of sending null.
            _features.AddValue("nurse", TelioNurseFeature.Build(fingerprint, qosFeature, initialHeartbeatInterval, heartbeatInterval));
            return this;
        }

        /// <summary>
        /// Specifies LinkDetection feature.
        /// </summary>
        /// <param name="rttSeconds">RTT interval when in upgrading/active mode</param>
        public TelioFeaturesBuilder AddLinkDetection(int? rttSeconds)
        {
            // With rttSeconds null the feature is still added, as an empty object.
            var linkDetectionFeature = new Dictionary<string, int>();
            if (rttSeconds.HasValue)
            {
                linkDetectionFeature["rtt_seconds"] = rttSeconds.Value;
            }

            _features.AddValue("link_detection", linkDetectionFeature);
            return this;
        }

        /// <summary>
        /// Specifies NURSE Qos feature.
        /// </summary>
        /// <param name="rttInterval">The RTT interval in seconds when passive</param>
        /// <param name="rttTries">The number of RTT tries for a single cycle, it is ADDED to connections count</param>
        /// <param name="rttTypes">List of types of RTT tests to probe for</param>
        /// <param name="buckets">Size of time buckets when measuring received messages</param>
        public static Dictionary<string, object>? BuildQosFeature(int? rttInterval = null, int? rttTries = null, string[]? rttTypes = null,
            int? buckets = null)
        {
            // Only non-null arguments become keys, and all nulls give an empty dictionary. For
            // example, rttInterval 10 and rttTries 3 give {"rtt_interval":10,"rtt_tries":3}.
            return SettingsBuilder.New()
                .Add("rtt_interval", rttInterval)
                .Add("rtt_tries", rttTries)
                .Add("rtt_types", rttTypes)
                .Add("buckets", buckets)
                .Values;
        }

        /// <summary>
        /// Specifies Paths feature.
        /// </summary>
        /// <param name="udpHolePuchEnabled">Sets priority of udp-hole-punching to the highest</param>
        public TelioFeaturesBuilder AddPaths(bool udpHolePuchEnabled)
        {
            // true gives the priority list ["udp-hole-punch"], and false gives ["relay"].
            _features.AddValue("paths", new TelioPathsFeature(udpHolePuchEnabled));
            return this;
        }

        /// <summary>
        /// Specifies Direct feature.
        /// </summary>
        public TelioFeaturesBuilder AddDirect()
        {
            // The feature is serialized with no fields.
            _features.AddValue("direct", new TelioDirectFeature());
            return this;
        }

        public string BuildJsonConfig()
        {
            return _features.Values.ToJson();
        }
        public override string ToString() => BuildJsonConfig();

        /// <summary>
        /// Build wireguard feature with flexibly set keep alive interval values.
        /// </summary>
        public static Dictionary<string, object>? BuildWireguardFeature(
            int? proxying = null,
            int? direct = null,
            int? stun = null,
            int? vpn = null)
        {
            // Only non-null intervals become keys. For example, BuildWireguardFeature(direct: 5)
            // gives {"direct":5}.
            return SettingsBuilder.New()
                .Add("proxying", proxying)
                .Add("direct", direct)
                .Add("stun", stun)
                .Add("vpn", vpn)
                .Values;
        }

        /// <summary>
        /// Include wireguard feature.
        /// </summary>
        /// <param name="wireguardFeature">Feature initialized by BuildWireguardFeature</param>
        public TelioFeaturesBuilder AddWireguard(Dictionary<string, object>? wireguardFeature)
        {
            // Pass the result of BuildWireguardFeature; it is nested under "persistent_keepalive".
            _features.AddValue("wireguard", TelioWireguardFeature.Build(wireguardFeature));
            return this;
        }

        /// <summary>
        /// Customize DERP settings.
        /// </summary>
        /// <param name="tcpKeepalive">TCP keep alive configuration.</param>
        /// <param name="derpKeepalive">DERP keep alive configuration.</param>
        /// <param name="enablePooling">Enables polling of the DERP connection.</param>
        public TelioFeaturesBuilder AddDerp(int tcpKeepalive, int derpKeepalive, bool enablePooling)
        {
            // The enablePooling argument is written out as "enable_polling".
            _features.AddValue("derp", new TelioDerpFeature(tcpKeepalive, derpKeepalive, enablePooling));
            return this;
        }
    }
}
