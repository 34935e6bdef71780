/*
 * Empty marker object that serializes as an empty JSON object.
 */
using System.Text.Json.Serialization;

namespace DraviRel.Telio.Entities.TelioFeatures
{
    public class TelioDirectFeature
    {
    }
}
