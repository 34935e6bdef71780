/*
 * Builds the settings dictionary holding a fingerprint and two heartbeat intervals, with an
 * optional nested qos dictionary.
 */
using System.Collections.Generic;

namespace DraviRel.Telio.Entities.TelioFeatures
{
    public class TelioNurseFeature
    {
        internal static Dictionary<string, object> Build(string fingerprint, Dictionary<string, object>? qosFeature, int initialHeartbeatInterval, int heartbeatInterval)
        {
            var feature = new Dictionary<string, object>
            {
                ["fingerprint"] = fingerprint,
                ["initial_heartbeat_interval"] = initialHeartbeatInterval,
                ["heartbeat_interval"] = heartbeatInterval
            };

            // The qos key is left out entirely when no qos settings are given, rather than written
            // as null.
            if (qosFeature != null)
            {
                feature["qos"] = qosFeature;
            }

            return feature;
        }
    }
}
