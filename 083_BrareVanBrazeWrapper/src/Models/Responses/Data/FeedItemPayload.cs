/*
 * Declares a feed item payload type with no members of its own.
 */
using BrareVan.BrazeWrapper.Models.Types;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace BrareVan.BrazeWrapper.Models.Responses.Data;
internal class FeedItemPayload
{
}
