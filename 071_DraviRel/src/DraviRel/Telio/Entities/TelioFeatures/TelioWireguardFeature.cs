/*
 * Wraps the given keepalive settings under a persistent_keepalive key; a null input is stored as
 * it is.
 */
using System.Collections.Generic;

namespace DraviRel.Telio.Entities.TelioFeatures
{
    public class TelioWireguardFeature
    {
        internal static Dictionary<string, object> Build(Dictionary<string, object>? wireguardFeature) =>
            new Dictionary<string, object>
            {
                ["persistent_keepalive"] = wireguardFeature!
            };
    }
}
